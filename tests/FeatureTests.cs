/*
 * Drives the app the way a user would, one scenario per test, and checks the outcome in three
 * places: what app.Shows reports on screen, static state of the scene scripts such as
 * ApplicationManagerGUI.recipes, and the records kept by Host and App.Server (drawn items, opened
 * URLs, quit requests and server calls). Each test builds its own App in a using declaration, so
 * it is disposed when the test method ends. Api calls made before Launch set up server-side
 * favorites, which the startup then stores on the device. Steps passed to Do run in the order
 * given, and most taps are followed by a wait so that downloads finish before anything is
 * asserted.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test a feature of the app, run as a user runs it: the example's scenes, taps, keys and typed text.
public class FeatureTests
{
	/// <summary>
	/// Checks each text in turn, so a failure names the first one missing; with no texts passed it
	/// succeeds.
	/// </summary>
	static void AssertShows(App app, params string[] shown)
	{
		foreach (string text in shown)
			Assert.True(app.Shows(text), "not on screen: " + text);
	}

	[Fact]
	public void Startup_stores_backgrounds_and_favorites_behind_the_box_then_opens_the_menu()
	{
		using App app = new App();
		// Marks recipe 7 as a favorite on the server before launch, so the startup has exactly one
		// favorite to store and Favorites() can later return its title.
		app.Api("function=add_favorite&id=7");
		app.Launch();
		// The waiting message is checked before the wait step, while storing is still under way.
		AssertShows(app, "Retetele favorite se stocheaza pe device.\n Va rugam asteptati.");
		app.Do("wait");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(new[] { "Sarmale in foi de varza" }, app.Favorites());
		// The first start is expected to leave exactly two background folders on the device.
		Assert.Equal(2, Directory.GetDirectories(Path.Combine(app.Data, "Backgrounds")).Length);
	}

	[Fact]
	public void Home_shows_the_logo_buttons_ad_and_recommendations_and_the_ad_opens_its_url()
	{
		using App app = new App();
		app.Launch().Do("wait");
		AssertShows(app, "logoTexture", "Mii de retete pentru tine!", "Caută", "Rețetele tale favorite", "Cărți de bucate",
			"Descopera cartile de bucate Quavirel!", "addBtnLeftStyle", "addBtnRightStyle", "Astazi iti recomandam:", "Papanasi cu dulceata");
		// Checked through Host.Drawn rather than screen text: some 64x64 texture must be drawn
		// narrower than the whole screen.
		Assert.Contains(Host.Drawn, d => d.texture == "64x64" && d.rect.width < Screen.width);
		app.Do("tap Descopera cartile de bucate Quavirel!");
		// The tap must open exactly one URL, in a one-element array.
		Assert.Equal(new[] { "https://quavirel.ro/carti" }, Host.OpenedUrls);
		app.Do("tap addBtnRightStyle");
		AssertShows(app, "Aboneaza-te la newsletter pentru retete noi");
	}

	[Fact]
	public void Scrolling_to_the_end_loads_the_next_page_and_nothing_past_the_last()
	{
		using App app = new App();
		app.Launch().Do("wait");
		// Fifteen swipes of 30 frames each, every one followed by a wait, scroll well past the
		// first page. The assertions then pin the end of the list at 13 recipes: page 2 is
		// requested for this device and page 3 never is.
		for (int i = 0; i < 15; i++)
			app.Do("swipe 240 780 240 170", "frames 30", "wait");
		AssertShows(app, "Mancare de fasole");
		Assert.Equal(13, ApplicationManagerGUI.recipes.Count);
		Assert.Contains(App.Server.Calls, c => c.Contains("page=2") && c.Contains(app.Device));
		Assert.DoesNotContain(App.Server.Calls, c => c.Contains("page=3") && c.Contains(app.Device));
	}

	[Fact]
	public void Search_lists_matches_of_three_letters_or_more_and_says_when_none_exists()
	{
		using App app = new App();
		// Two letters are below the three-letter threshold, so the list keeps the ten recipes it
		// already held.
		app.Launch().Do("wait", "tap Caută", "type ci", "wait");
		Assert.Equal(10, ApplicationManagerGUI.recipes.Count);
		app.Do("type ciorba", "wait");
		// Assert.Equal compares sequences in order, so the titles must arrive in exactly this
		// order.
		Assert.Equal(new[] { "Ciorba de perisoare", "Ciorba radauteana", "Ciorba de burta" }, ApplicationManagerGUI.recipes.Select(r => r.title));
		AssertShows(app, "Ciorba de perisoare");
		// A query with no match shows a not-found message instead of a list.
		app.Do("type supa de peste", "wait");
		AssertShows(app, "Reteta cautata nu exista");
	}

	[Fact]
	public void Favorites_are_listed_online()
	{
		using App app = new App();
		app.Api("function=add_favorite&id=4");
		app.Launch().Do("wait", "tap Rețetele tale favorite", "wait");
		AssertShows(app, "Retetele tale favorite", "Papanasi cu dulceata");
		// Only the single favorite added through the API is listed.
		Assert.Single(ApplicationManagerGUI.recipes);
	}

	[Fact]
	public void Details_show_the_recipe_after_the_loading_picture_and_the_slider_sets_the_font()
	{
		using App app = new App();
		app.Launch().Do("wait", "tap Caută", "type ciorba de", "wait", "tap Ciorba de perisoare");
		// Right after the tap, before any wait, only the loading picture is expected.
		AssertShows(app, "loadingTexture");
		app.Do("wait");
		// Strings containing \n must match the on-screen text including its line break.
		AssertShows(app, "Ciorba de perisoare", "Supe si ciorbe (toate retetele)", "ratingTextures_9", "25 voturi", "Dificultate:\nMedie",
			"Timp de preparare:\n90 min", "Ana Popescu\n(toate retetele)");
		Assert.Contains(Host.Drawn, d => d.kind == "box" && d.texture == "64x64");
		// Swiping up 400 pixels and letting 60 frames pass scrolls down to the ingredients and the
		// steps.
		app.Do("swipe 240 700 240 300", "frames 60");
		AssertShows(app, "500 g carne tocata", "Se formeaza perisoarele.\nSe fierb legumele si se adauga borsul.");
		// Tapping at 400,180 brings up the font slider, whose drawn value is expected to read 45.
		app.Do("tap 400 180");
		Assert.Contains(Host.Drawn, d => d.kind == "slider" && d.text == "45");
		// After Escape closes the slider, QuickTaps at 252,288 and at 240,500 must both leave the
		// details open, so the vote count is still shown after each one.
		app.Do("key Escape").QuickTap(252, 288).Do("wait");
		AssertShows(app, "25 voturi");
		app.QuickTap(240, 500);
		AssertShows(app, "25 voturi");
	}

	[Fact]
	public void Images_tab_steps_through_the_pictures()
	{
		using App app = new App();
		// Open searches for its first argument and taps the second. The tab label carries the
		// picture count.
		app.Launch().Do("wait").Open("ciorba de", "Ciorba de perisoare").Do("tap Imagini(3)");
		AssertShows(app, "1/3");
		app.Do("tap btnRightStyle");
		AssertShows(app, "2/3");
		// Two left steps from picture 2 go to 1 and then wrap to 3, so the counter is cyclic.
		app.Do("tap btnLeftStyle", "tap btnLeftStyle");
		AssertShows(app, "3/3");
		// Keeps the first picture of this recipe so it can be checked after another recipe is
		// opened.
		Texture2D shown = DetailsImagesGUI.recipePictures[0];
		app.Do("key Escape", "tap caută", "type papanasi", "wait", "tap Papanasi cu dulceata", "wait");
		// Uses == rather than Assert.Null because a destroyed Unity object compares equal to null.
		// Opening a second recipe must destroy the first recipe's pictures.
		Assert.True(shown == null);
	}

	[Fact]
	public void Comments_tab_shows_name_date_text_and_avatar_or_initial()
	{
		using App app = new App();
		app.Launch().Do("wait").Open("ciorba de", "Ciorba de perisoare").Do("tap Comentarii(2)", "wait");
		AssertShows(app, "Ioana, 2024-03-01", "Foarte buna, exact ca la bunica!", "Dan, 2024-03-05", "Am pus si leustean.");
		// A comment with an avatar draws its 64x64 picture with no text.
		Assert.Contains(Host.Drawn, d => d.kind == "box" && d.text == string.Empty && d.texture == "64x64");
		// A comment without an avatar draws a 1x1 texture labelled with the first letter of the
		// name.
		Assert.Contains(Host.Drawn, d => d.kind == "box" && d.text == "D" && d.texture == "1x1");
		// A QuickTap inside the comments tab must not leave the tab.
		app.QuickTap(240, 400);
		AssertShows(app, "Ioana, 2024-03-01");
	}

	[Fact]
	public void Tabs_follow_taps_and_swipes_and_back_escape_and_a_right_swipe_close_the_details()
	{
		using App app = new App();
		app.Launch().Do("wait").Open("ciorba de", "Ciorba de perisoare");
		app.Do("tap Comentarii(2)");
		AssertShows(app, "Ioana, 2024-03-01");
		// A left swipe from the recipe tab opens images; a second left swipe reaches comments.
		app.Do("tap Reteta", "swipe 400 500 80 500");
		AssertShows(app, "1/3");
		app.Do("swipe 400 500 80 500");
		AssertShows(app, "Ioana, 2024-03-01");
		// Two right swipes return to the recipe tab; one more right swipe on that first tab closes
		// the panel.
		app.Do("swipe 80 500 400 500", "swipe 80 500 400 500");
		AssertShows(app, "25 voturi");
		app.Do("swipe 80 500 400 500");
		Assert.Null(GameObject.Find("details_panel"));
		// The back button and Escape each close the panel as well; afterwards the list underneath
		// still shows the recipe.
		app.Do("tap Ciorba de perisoare", "wait", "tap backBtnStyle");
		Assert.Null(GameObject.Find("details_panel"));
		app.Do("tap Ciorba de perisoare", "wait", "key Escape");
		Assert.Null(GameObject.Find("details_panel"));
		AssertShows(app, "Ciorba de perisoare");
	}

	[Fact]
	public void Adding_and_removing_a_favorite_shows_its_message_and_the_device_copy_follows()
	{
		using App app = new App();
		app.Launch().Do("wait").Open("sarmale", "Sarmale in foi de varza").Do("tap addToFavoriteTexture");
		AssertShows(app, "Ai adaugat la Favorite!");
		app.Do("wait");
		Assert.Equal(new[] { "Sarmale in foi de varza" }, app.Favorites());
		// The server copy is checked too: is_favorite reads 1 after adding and 0 after removing.
		Assert.Contains("\"is_favorite\":1", app.Api("function=is_favorite&id=7"));
		app.Do("tap removeFromFavoriteTexture");
		AssertShows(app, "Ai sters de la Favorite!");
		app.Do("wait");
		Assert.Empty(app.Favorites());
		Assert.Contains("\"is_favorite\":0", app.Api("function=is_favorite&id=7"));
	}

	[Fact]
	public void The_author_tap_lists_the_authors_recipes()
	{
		using App app = new App();
		// The escaped backslash means Do receives a backslash followed by n, not a line break.
		app.Launch().Do("wait").Open("sarmale", "Sarmale in foi de varza").Do("tap Ana Popescu\\n(toate retetele)", "wait");
		AssertShows(app, "Retete preparate de\nAna Popescu", "Ciorba de perisoare");
		Assert.Null(GameObject.Find("details_panel"));
		// The details panel is closed and the list holds only this author's recipes, in this id
		// order.
		Assert.Equal(new[] { "1", "4", "7", "10" }, ApplicationManagerGUI.recipes.Select(r => r.recipe_id));
	}

	[Fact]
	public void The_category_tap_lists_the_categorys_recipes()
	{
		using App app = new App();
		app.Launch().Do("wait").Open("sarmale", "Sarmale in foi de varza").Do("tap Feluri principale (toate retetele)", "wait");
		AssertShows(app, "Feluri principale", "Sarmale in foi de varza");
		// The list holds only this category's ids, 7 to 11, in order.
		Assert.Equal(new[] { "7", "8", "9", "10", "11" }, ApplicationManagerGUI.recipes.Select(r => r.recipe_id));
	}

	[Fact]
	public void Books_are_listed_and_a_book_opens_its_download_link()
	{
		using App app = new App();
		app.Launch().Do("wait", "tap Cărți de bucate", "wait");
		// Books are read back through the same recipes list that recipes use.
		Assert.Equal(new[] { "Bucataria romaneasca", "Deserturi de casa", "Meniuri de post" }, ApplicationManagerGUI.recipes.Select(r => r.title));
		app.Do("tap Bucataria romaneasca", "wait");
		AssertShows(app, "Bucataria romaneasca", "Descarca cartea!");
		app.Do("tap Descarca cartea!");
		Assert.Equal(new[] { "https://quavirel.ro/carti/bucataria-romaneasca.pdf" }, Host.OpenedUrls);
	}

	[Fact]
	public void About_shows_its_title_and_no_list()
	{
		using App app = new App();
		app.Launch().Do("wait", "tap Cărți de bucate", "wait", "tap despre");
		AssertShows(app, "Despre aplicatia Quavirel");
		// Opening the about page leaves the shared list empty.
		Assert.Empty(ApplicationManagerGUI.recipes);
	}

	[Fact]
	public void The_navigation_bar_switches_between_the_pages()
	{
		using App app = new App();
		// The favorite is added before launch so the favorites page has one entry to show when the
		// bar switches to it.
		app.Api("function=add_favorite&id=2");
		app.Launch().Do("wait", "tap Cărți de bucate", "wait", "tap favorite", "wait");
		AssertShows(app, "Favoritele tale", "Supa de pui cu taitei");
		app.Do("tap cărți", "wait");
		AssertShows(app, "Carti de bucate", "Deserturi de casa");
		app.Do("tap caută", "type clatite", "wait");
		AssertShows(app, "Clatite cu gem");
		app.Do("tap home", "wait");
		AssertShows(app, "Caută", "Astazi iti recomandam:", "Papanasi cu dulceata");
	}

	[Fact]
	public void Escape_on_home_asks_before_quitting()
	{
		using App app = new App();
		app.Launch().Do("wait", "key Escape");
		// The question text starts with a newline.
		AssertShows(app, "\nEsti sigur ca vrei sa iesi din aplicatie?");
		app.Do("tap nu");
		Assert.False(app.Shows("\nEsti sigur ca vrei sa iesi din aplicatie?"));
		// Answering no hides the dialog without requesting a quit; only the later yes does.
		Assert.False(Host.QuitRequested);
		app.Do("key Escape", "tap da");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void Without_connection_the_menu_says_so_and_favorites_open_the_offline_scene()
	{
		using App app = new App();
		app.Api("function=add_favorite&id=2");
		app.Launch().Do("wait");
		// The online launch stores favorite 2 on the device; the second launch then runs offline.
		app.Launch(offline: true).Do("wait");
		Assert.Equal("Menu", Application.loadedLevelName);
		AssertShows(app, "Nu aveți acces la Internet, Îl puteți activa pentru accesarea carților de bucate. Rețetele favorite funcționează si offline.");
		app.Do("tap Rețetele tale favorite");
		Assert.Equal("OfflineScene", Application.loadedLevelName);
		app.Do("key Escape", "frames 1");
		// The stored favorites folder is deleted while the menu is shown, so the offline scene
		// must open with an empty list rather than fail.
		Directory.Delete(Path.Combine(app.Data, "Favorite_Recipes"), true);
		app.Do("tap Rețetele tale favorite", "frames 1");
		Assert.Empty(OffModeAppManagerGUI.recipes);
	}

	[Fact]
	public void The_offline_scene_shows_the_stored_favorites_with_details_images_and_comments()
	{
		using App app = new App();
		app.Api("function=add_favorite&id=1");
		app.Launch().Do("wait");
		app.Launch(offline: true).Do("wait", "tap Rețetele tale favorite");
		AssertShows(app, "Retetele tale favorite", "Ciorba de perisoare");
		app.Do("tap Ciorba de perisoare");
		AssertShows(app, "Supe si ciorbe", "25 voturi", "Ana Popescu", "ratingTextures_9");
		Assert.Contains(Host.Drawn, d => d.kind == "box" && d.texture == "64x64");
		app.Do("tap Imagini(3)", "tap btnRightStyle");
		AssertShows(app, "2/3");
		app.Do("tap Comentarii(2)");
		AssertShows(app, "Ioana, 2024-03-01", "Am pus si leustean.");
		app.Do("tap backBtnStyle");
		AssertShows(app, "Ciorba de perisoare", "Retetele tale favorite");
		// The same QuickTap positions as in the online details must also leave the offline details
		// and comments open.
		app.QuickTap(252, 288);
		AssertShows(app, "25 voturi");
		app.QuickTap(240, 500);
		AssertShows(app, "25 voturi");
		app.Do("tap Comentarii(2)").QuickTap(240, 400);
		AssertShows(app, "Ioana, 2024-03-01");
		app.Do("tap backBtnStyle");
		// Escape from the offline list returns to Menu after one frame.
		app.Do("key Escape", "frames 1");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void Startup_without_connection_uses_a_stored_background_and_reaches_the_menu()
	{
		using App app = new App();
		// A first start made offline has nothing to store, so the waiting message never appears.
		app.Launch(offline: true).Do("wait");
		Assert.False(app.Shows("Retetele favorite se stocheaza pe device.\n Va rugam asteptati."));
		app.Launch().Do("wait");
		// Once the online launch has stored backgrounds, an offline launch stays in Start until
		// the wait and then reaches Menu, drawing a 64x64 stored background first.
		app.Launch(offline: true);
		Assert.Equal("Start", Application.loadedLevelName);
		app.Do("wait");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal("64x64", Host.Drawn[0].texture);
		// An unreachable API address must still lead to Menu.
		app.Launch(api: "http://localhost:1/?q=").Do("wait");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void The_public_downloads_fill_what_they_promise()
	{
		using App app = new App();
		app.Launch(offline: true);
		// The test component only hosts coroutines. Two frames are enough for the connection check
		// to finish offline and set internet to 0.
		MonoBehaviour runner = new GameObject("runner").AddComponent<test>();
		runner.StartCoroutine(CheckInternetConnection.Check_Internet_Connection());
		app.Do("frames 2");
		Assert.Equal(0, CheckInternetConnection.internet);

		app.Launch();
		runner = new GameObject("runner").AddComponent<test>();
		// Each object is built by hand, and its download coroutine fills the field that the
		// assertions below read.
		Recipe recipe = new Recipe("4", "Papanasi cu dulceata", "0");
		Book book = new Book("Bucataria romaneasca", string.Empty, App.Server.Url + "images/book_1.png", string.Empty);
		Comment withAvatar = new Comment("Ioana", "2024-03-01", "Foarte buna", App.Server.Url + "images/comment_ioana.png", null);
		Comment withoutAvatar = new Comment("Dan", "2024-03-05", "Am pus si leustean.", string.Empty, null);
		runner.StartCoroutine(recipe.Download_Rating());
		runner.StartCoroutine(book.Download_Picture());
		runner.StartCoroutine(withAvatar.Download_Avatar(Color.black));
		runner.StartCoroutine(withoutAvatar.Download_Avatar(Color.black));
		app.Do("wait");
		Assert.Equal("4.9", recipe.rating);
		Assert.Equal(64, book.picture.width);
		Assert.False(withAvatar.avatarURLisNull);
		Assert.Equal(64, withAvatar.avatar.width);
		// With an empty avatar URL the flag is set, and the avatar is a generated texture whose
		// first pixel is the colour passed in.
		Assert.True(withoutAvatar.avatarURLisNull);
		Assert.Equal(Color.black, withoutAvatar.avatar.GetPixel(0, 0));
	}
}
