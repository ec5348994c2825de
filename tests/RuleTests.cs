/*
 * Checks the limits the features depend on: the twenty-favorite cap on the device, the guard
 * against deleting outside the favorites folder, the internet flag after a failed and then a good
 * download, the rating picture thresholds, re-downloading backgrounds by version, and the singular
 * vote form with its default picture. Like the feature tests, each test builds its own App and
 * reads static fields of the scene scripts directly.
 */
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The rules, branches and error paths the features rest on.
public class RuleTests
{
	[Fact]
	public void Past_twenty_favorites_on_the_device_the_oldest_is_dropped()
	{
		using App app = new App();
		app.Api("function=add_favorite&id=1");
		app.Launch().Do("wait");
		string favorites = Path.Combine(app.Data, "Favorite_Recipes");
		// The sleeps keep creation times apart. The device copy of favorite 1, made first, is
		// therefore the oldest of twenty and is the one dropped when a twenty-first is added.
		Thread.Sleep(20);
		for (int i = 1; i < 20; i++)
		{
			Directory.CreateDirectory(Path.Combine(favorites, "stored" + i));
			Thread.Sleep(20);
		}
		app.Open("sarmale", "Sarmale in foi de varza").Do("tap addToFavoriteTexture", "wait");
		string[] stored = Directory.GetDirectories(favorites).Select(Path.GetFileName).ToArray();
		Assert.Equal(20, stored.Length);
		Assert.DoesNotContain("1", stored);
		Assert.Contains("stored1", stored);
		Assert.Contains("7", stored);
	}

	[Fact]
	public void Delete_recipe_refuses_a_path_outside_the_favorites_folder()
	{
		using App app = new App();
		app.Launch().Do("wait");
		// A relative path to a sibling folder and the parent folder itself must both be refused,
		// so both folders survive.
		RecipesInOfflineMode.Delete_Recipe("../Backgrounds");
		RecipesInOfflineMode.Delete_Recipe("..");
		Assert.True(Directory.Exists(Path.Combine(app.Data, "Backgrounds")));
		Assert.True(Directory.Exists(Path.Combine(app.Data, "Favorite_Recipes")));
	}

	[Fact]
	public void A_failed_download_turns_the_internet_flag_off_and_a_good_one_back_on()
	{
		using App app = new App();
		app.Launch().Do("wait");
		// Points downloads at an unreachable address so the next list load fails.
		DownloadRecipes.URL = "http://localhost:1/?q=";
		app.Do("tap Cărți de bucate", "wait");
		Assert.False(ApplicationManagerGUI.internet);
		DownloadRecipes.URL = App.Server.Url + "?q=";
		app.Do("tap cărți", "wait");
		Assert.True(ApplicationManagerGUI.internet);
	}

	[Fact]
	public void The_rating_picture_follows_the_half_star_thresholds()
	{
		using App app = new App();
		app.Launch().Do("wait").Open("ciorba de", "Ciorba de perisoare");
		// Each half star adds one picture index: 0.4 gives 0, 0.5 and 0.99 give 1, 4.49 gives 8,
		// 4.5 gives 9 and 5 gives 10.
		float[] notes = { 0.4f, 0.5f, 0.99f, 1f, 2.5f, 4.49f, 4.5f, 5f };
		int[] pictures = { 0, 1, 1, 2, 5, 8, 9, 10 };
		for (int i = 0; i < notes.Length; i++)
		{
			DetailsPanelScriptText.ratingNote = notes[i];
			app.Do("frames 1");
			Assert.Equal("ratingTextures_" + pictures[i], DetailsPanelScriptText.ratingTexture.name);
		}
	}

	[Fact]
	public void A_background_with_a_newer_version_is_downloaded_again()
	{
		using App app = new App();
		app.Launch().Do("wait");
		string older = Path.Combine(app.Data, "Backgrounds", "bg_0"), current = Path.Combine(app.Data, "Backgrounds", "bg_1");
		// Version 0 marks bg_0 as out of date, so the next launch downloads it again, rewriting
		// version.txt to 1 and replacing src.txt, whose first byte is checked against 0x89; bg_1
		// keeps its content.
		File.WriteAllText(Path.Combine(older, "version.txt"), "0");
		File.WriteAllText(Path.Combine(older, "src.txt"), "old");
		File.WriteAllText(Path.Combine(current, "src.txt"), "kept");
		app.Launch().Do("wait");
		Assert.Equal("1", File.ReadAllText(Path.Combine(older, "version.txt")));
		Assert.Equal(0x89, File.ReadAllBytes(Path.Combine(older, "src.txt"))[0]);
		Assert.Equal("kept", File.ReadAllText(Path.Combine(current, "src.txt")));
	}

	[Fact]
	public void One_vote_is_singular_and_a_stored_recipe_without_pictures_shows_the_default_one()
	{
		using App app = new App();
		app.Api("function=add_favorite&id=3");
		app.Launch().Do("wait").Open("radauteana", "Ciorba radauteana");
		// A single vote shows the singular form online, and again from the offline copy.
		Assert.True(app.Shows("1 vot"));
		app.Launch(offline: true).Do("wait", "tap Rețetele tale favorite", "tap Ciorba radauteana");
		Assert.True(app.Shows("1 vot"));
		app.Do("tap Imagini(0)");
		Assert.True(app.Shows("defaultPicture"));
	}
}
