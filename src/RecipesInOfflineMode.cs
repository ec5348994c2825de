/*
 * Keeps the user's favorite recipes on the device so they can be shown offline. Start either reads
 * them from the Favorite_Recipes folder under persistentDataPath or, if the folder or the
 * FAV_CREATED pref is missing, downloads them. Download_All_Favorites_Recipes and
 * Add_Recipe_To_Favorite fill the static recipes list from the server, then hand it to
 * Set_All_Recipes_To_Directory. That method writes one folder per recipe and finally sets
 * FAV_CREATED, loading and favCreated. Get_Favorites_From_Device reads that layout back, and the
 * static flags let other scripts watch progress or ask for a new favorite to be stored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;

public class RecipesInOfflineMode : MonoBehaviour
{
	
	#region DESIGN
	
	/// <summary>
	/// Used in place of any stored image whose file holds the literal text "null", which is what
	/// gets written when a download fails.
	/// </summary>
	public Texture2D defaultRecipeImage, defaultAvatarImage;
	
	/// <summary>
	/// Fractions of the screen size for the loading box, so 0.25 on a 1280-wide screen gives 320
	/// pixels.
	/// </summary>
	public float left, top, width, height;
	public GUIStyle boxStyleLoading;
	
	#endregion
	
	#region DATA->LOGIC
	
	/// <summary>
	/// Shared by every download coroutine and passed whole to Set_All_Recipes_To_Directory, so each
	/// save rewrites every recipe still in this list.
	/// </summary>
	static public List<Recipe> recipes = new List<Recipe>();
	
	/// <summary>
	/// loading drives the OnGUI box, favCreated becomes true once a save finishes, and
	/// addRecipeToFav is a request flag that OnGUI consumes.
	/// </summary>
	static public bool loading = false;
	static public bool favCreated = false;
	static public bool addRecipeToFav = false;
	
	#endregion
	
	void Start()
	{
		string pathFav = Get_Device_File_Path()+"Favorite_Recipes";
		DirectoryInfo info = new DirectoryInfo(pathFav);
		
		// FAV_CREATED stays "FALSE" until a full save completes, so an interrupted download is
		// retried on the next start even if the folder exists.
		if (!info.Exists || PlayerPrefs.GetString("FAV_CREATED","FALSE")=="FALSE")
		{
			PlayerPrefs.SetString("FAV_CREATED","FALSE");
			
			loading = true;
			StartCoroutine(Download_All_Favorites_Recipes());
		}
		else
			favCreated = true;
		
		// The offline scene always reads what is already on disk, even while a fresh download is
		// still running.
		if (Application.loadedLevelName == "OfflineScene")
			OffModeAppManagerGUI.recipes = Get_Favorites_From_Device();
	}
	
	
	void OnGUI()
	{
		if(loading)
		{
			boxStyleLoading = GUI.skin.GetStyle("Box");
			// The font scales with screen size using integer division: 1280+720 gives 2000/60 =
			// 33.
			boxStyleLoading.fontSize = (Screen.width+Screen.height)/60;
			boxStyleLoading.alignment = TextAnchor.MiddleCenter;
			boxStyleLoading.wordWrap = true;
			
			GUIContent aux = new GUIContent();
			aux.text = "Retetele favorite se stocheaza pe device.\n Va rugam asteptati.";
			float textHeight = boxStyleLoading.CalcHeight(aux,Screen.width*width);
			GUI.Box(new Rect(Screen.width*left,Screen.height*top,Screen.width*width,Screen.height*height),aux.text,boxStyleLoading);
		}

		
		if (addRecipeToFav)
		{
			// The flag is cleared before the coroutine starts, so one request stores one recipe.
			addRecipeToFav = false;
			StartCoroutine(Add_Recipe_To_Favorite());
		}	
	}
	
	static public string Get_Device_File_Path()
	{
		return Application.persistentDataPath+"/";
	}
	
	void Delete_All_Recipes()
	{
		// Whichever branch runs, an empty Favorite_Recipes folder exists afterwards.
		string path = Get_Device_File_Path()+"Favorite_Recipes";
		
		DirectoryInfo info = new DirectoryInfo(path);
		
		if (!info.Exists)
			info.Create ();
		else
		{
			Directory.Delete(path,true);
			Directory.CreateDirectory(path);
		}
	}
	
	static public void Delete_Recipe(string recipe_id)
	{
		string path = Get_Device_File_Path()+"Favorite_Recipes/"+recipe_id;
		
		// The id comes from outside this class, so paths that resolve outside the favorites
		// folder, or to the folder itself, are ignored instead of deleted.
		if (!Is_Inside_Folder(Get_Device_File_Path()+"Favorite_Recipes", path))
			return;
		
		DirectoryInfo info = new DirectoryInfo(path);
		
		if (info.Exists)
			info.Delete (true);
	}
	
	private static bool Is_Inside_Folder(string folder, string path)
	{
		// Both paths are fully resolved and end with exactly one separator, so "Favorite_RecipesX"
		// is not taken as inside "Favorite_Recipes", and "../x" resolves outside and is rejected.
		string baseFull = Path.GetFullPath(folder).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
		string full = Path.GetFullPath(path).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
		// Equality is rejected so that an empty id cannot point at the favorites folder itself.
		return full.StartsWith(baseFull, System.StringComparison.Ordinal) && full != baseFull;
	}
	
	static public int Get_Total_Number_Of_Recipe()
	{
		string path = Get_Device_File_Path()+"Favorite_Recipes";
		// Each recipe is one subfolder. Directory.GetDirectories throws if the favorites folder
		// does not exist.
		string[] directories = Directory.GetDirectories(path);
		
		return directories.Length;
	}
	
	static public void Delete_First_Recipe_Created()
	{
		string path = Get_Device_File_Path()+"Favorite_Recipes";
		string[] directories = Directory.GetDirectories(path);
		
		if(directories.Length > 0)
		{
			DirectoryInfo first = new DirectoryInfo(directories[0]);
			
			// Linear scan for the earliest CreationTime; on ties the earlier entry in the listing
			// wins.
			for(int i=1;i<directories.Length;i++)
			{
				DirectoryInfo aux = new DirectoryInfo(directories[i]);
				if(aux.CreationTime < first.CreationTime)
					first = aux;
			}
			print(first.FullName);
			first.Delete(true);
			// The folder name is the recipe id, so this also drops the recipe from the list and
			// the next save does not write it back.
			recipes.RemoveAll(recipe => recipe.recipe_id == first.Name);
		}
	}
	
	
	IEnumerator Add_Recipe_To_Favorite()
	{
		// Caps storage at 20 recipes: at 20 or more, the oldest folder goes before a new one is
		// added.
		if(Get_Total_Number_Of_Recipe()>=20)
			Delete_First_Recipe_Created();
		string adress = DownloadRecipes.URL + WWW.EscapeURL(MenuEngine.Encrypt("function=favorites_list&page=1&device_id="+SystemInfo.deviceUniqueIdentifier+"&version="+MenuEngine.VERSION,MenuEngine.KEY));
		
		WWW www= new WWW(adress);
		yield return www;
		
		
		JSONNode json = JSON.Parse(www.text);
		
		// Only entry [0] of page 1 of the favorites list is taken, and it is appended to the
		// shared list.
		recipes.Add(new Recipe(json["recipes"][0]["recipe_id"],json["recipes"][0]["title"],json["recipes"][0]["rating"],json["recipes"][0]["thumbnail"],json["recipes"][0]["author"],json["recipes"][0]["author_avatar"],json["recipes"][0]["author_id"],json["recipes"][0]["ranking_title"],json["recipes"][0]["recipe_complexity"],json["recipes"][0]["preparation_minutes"]));
		
		Recipe recipe = recipes[recipes.Count-1];
		
		adress = DownloadRecipes.URL + WWW.EscapeURL(MenuEngine.Encrypt("function=recipe&id="+recipe.recipe_id+"&device_id="+SystemInfo.deviceUniqueIdentifier+"&version="+MenuEngine.VERSION,MenuEngine.KEY));
		www.Dispose();
		www = new WWW(adress);
		yield return www;
		
		
		JSONNode jsonSub = JSON.Parse(www.text);
		
		recipe.votes_no = jsonSub["votes_no"];
		recipe.category = jsonSub["category"];
		recipe.description = jsonSub["description"];
		
		// Turns the server's HTML breaks into plain newlines, so "a<br />b<p>c</p>" becomes
		// "a\nb\nc".
		recipe.description = recipe.description.Replace("<br />","\n");
		recipe.description = recipe.description.Replace("<br>","\n");
		recipe.description = recipe.description.Replace("<p>","\n");
		recipe.description = recipe.description.Replace("</p>",string.Empty);
		
		for(int i=0;i<jsonSub["ingredients"].AsArray.Count;i++)
		{
			recipe.ingredients.Add(jsonSub["ingredients"][i]);
		}
		
		for(int i=0;i<jsonSub["comments"].AsArray.Count;i++)
		{
			recipe.comments.Add(new Comment(jsonSub["comments"][i]["comment_author"],jsonSub["comments"][i]["comment_date"],jsonSub["comments"][i]["comment"]));
			recipe.comments[recipe.comments.Count-1].avatarURL = jsonSub["comments"][i]["avatar"];
		}
		
		for(int i=0;i<jsonSub["photos"].AsArray.Count;i++)
		{
			recipe.imagesURL.Add(jsonSub["photos"].AsArray[i]);
		}
		
		www.Dispose();
		// Saves the whole shared list, so recipes already stored are downloaded and written again
		// along with the new one.
		StartCoroutine(Set_All_Recipes_To_Directory(recipes));
	}
	
	
	IEnumerator Download_All_Favorites_Recipes()
	{
		// This first request only reads total_pages; page 1 is requested again inside the loop.
		string adress = DownloadRecipes.URL + WWW.EscapeURL(MenuEngine.Encrypt("function=favorites_list&page=1&device_id="+SystemInfo.deviceUniqueIdentifier+"&version="+MenuEngine.VERSION,MenuEngine.KEY));
		
		WWW www= new WWW(adress);
		yield return www;
		
		// Any failed request stops the download without touching the disk, leaves loading false
		// and FAV_CREATED unchanged; recipes already appended stay in the list.
		if(www.error!=null)
		{
			loading = false;
			yield break;
		}
		
		JSONNode json = JSON.Parse(www.text);
		
		int nrOfPages = json["total_pages"].AsInt;
		int totalResults = json["total_results"].AsInt;
		
		// At most two pages are fetched, so a total_pages of 5 becomes 2.
		nrOfPages = nrOfPages > 2 ? 2 : nrOfPages;
		
		for(int page=1;page<=nrOfPages;page++)
		{
			
			adress = DownloadRecipes.URL + WWW.EscapeURL(MenuEngine.Encrypt("function=favorites_list&page="+page+"&device_id="+SystemInfo.deviceUniqueIdentifier+"&version="+MenuEngine.VERSION,MenuEngine.KEY));
			
			www.Dispose();
			www= new WWW(adress);
			yield return www;
			
			if(www.error!=null)
			{
				loading = false;
				yield break;
			}
			
			json = JSON.Parse(www.text);
			
			for(int i=0;i<json["recipes"].AsArray.Count;i++)
			{
				recipes.Add(new Recipe(json["recipes"][i]["recipe_id"],json["recipes"][i]["title"],json["recipes"][i]["rating"],json["recipes"][i]["thumbnail"],json["recipes"][i]["author"],json["recipes"][i]["author_avatar"],json["recipes"][i]["author_id"],json["recipes"][i]["ranking_title"],json["recipes"][i]["recipe_complexity"],json["recipes"][i]["preparation_minutes"]));
			
				
				Recipe recipe = recipes[recipes.Count-1];
				
				
				// Each recipe needs a second request for its details; these are fetched one after
				// another, not in parallel.
				adress = DownloadRecipes.URL + WWW.EscapeURL(MenuEngine.Encrypt("function=recipe&id="+recipe.recipe_id+"&device_id="+SystemInfo.deviceUniqueIdentifier+"&version="+MenuEngine.VERSION,MenuEngine.KEY));
				www.Dispose();
				www = new WWW(adress);
				yield return www;
				
				if(www.error!=null)
				{
					loading = false;
					yield break;
				}
				
				JSONNode jsonSub = JSON.Parse(www.text);
				
				recipe.votes_no = jsonSub["votes_no"];
				recipe.category = jsonSub["category"];
				recipe.description = jsonSub["description"];
				
				recipe.description = recipe.description.Replace("<br />","\n");
				recipe.description = recipe.description.Replace("<br>","\n");
				recipe.description = recipe.description.Replace("<p>","\n");
				recipe.description = recipe.description.Replace("</p>",string.Empty);
				
				for(int j=0;j<jsonSub["ingredients"].AsArray.Count;j++)
				{
					recipe.ingredients.Add(jsonSub["ingredients"][j]);
				}
				
				for(int j=0;j<jsonSub["comments"].AsArray.Count;j++)
				{
					recipe.comments.Add(new Comment(jsonSub["comments"][j]["comment_author"],jsonSub["comments"][j]["comment_date"],jsonSub["comments"][j]["comment"]));
					recipe.comments[recipe.comments.Count-1].avatarURL = jsonSub["comments"][j]["avatar"];
				}
				
				for(int j=0;j<jsonSub["photos"].AsArray.Count;j++)
				{
					recipe.imagesURL.Add(jsonSub["photos"].AsArray[j]);
				}
				
				www.Dispose();
				
			}
		}
		
		// Existing folders are wiped only after every request succeeded, then the full list is
		// written again.
		Delete_All_Recipes();
		StartCoroutine(Set_All_Recipes_To_Directory(recipes));
		
	}
	
	
	List<Recipe> Get_Favorites_From_Device()
	{
		List<Recipe> results = new List<Recipe>();
		string path = Get_Device_File_Path()+"Favorite_Recipes";
		
		// With no folder, an empty list is returned instead of an exception.
		if (!Directory.Exists(path))
			return results;
		
		string[] directories = Directory.GetDirectories(path);
		
		// One Recipe is added per folder, so results[i] always matches directories[i]. Every file
		// that Set_All_Recipes_To_Directory writes must exist, or File.ReadAllText throws.
		for(int i=0;i<directories.Length;i++)
		{
			results.Add(new Recipe());
			
			results[i].title = File.ReadAllText(directories[i]+"/title.txt");
			results[i].author = File.ReadAllText(directories[i]+"/author.txt");
			results[i].description = File.ReadAllText(directories[i]+"/description.txt");
			results[i].category = File.ReadAllText(directories[i]+"/category.txt");
			results[i].preparation_minutes = File.ReadAllText(directories[i]+"/preparation_minutes.txt");
			results[i].rating = File.ReadAllText(directories[i]+"/rating.txt");
			results[i].ranking_title = File.ReadAllText(directories[i]+"/ranking_title.txt");
			results[i].recipe_complexity = File.ReadAllText(directories[i]+"/recipe_complexity.txt");
			results[i].votes_no  = File.ReadAllText(directories[i]+"/votes_no.txt");
			
			// Ingredients were saved joined with "\n", so reading lines back restores the list.
			string[] ingredients = File.ReadAllLines(directories[i]+"/ingredients.txt");
			for(int j=0;j<ingredients.Length;j++)
			{
				
				results[i].ingredients.Add(ingredients[j]);
			}
			
			// Image files keep the .txt extension but hold JPG bytes, or the text "null" after a
			// failed download. LoadImage resizes the 500x375 placeholder texture to the real
			// image.
			if(File.ReadAllText(directories[i]+"/main_recipe_image.txt") == "null")
			{
				results[i].picture = defaultRecipeImage;
			}
			else
			{
				byte[] bytes = File.ReadAllBytes(directories[i]+"/main_recipe_image.txt");
				results[i].picture = new Texture2D(500,375);
				results[i].picture.LoadImage(bytes);
			}
			
			if(File.ReadAllText(directories[i]+"/author_avatar.txt") == "null")
			{
				results[i].author_avatar_picture = defaultAvatarImage;
			}
			else
			{
				byte[] bytes = File.ReadAllBytes(directories[i]+"/author_avatar.txt");
				results[i].author_avatar_picture = new Texture2D(500,375);
				results[i].author_avatar_picture.LoadImage(bytes);
			}
			
			// Converts backslashes to forward slashes so that building the "/images" and
			// "/comments" subpaths gives consistent paths.
			directories[i] = directories[i].Replace("\\","/");
			
			// Images come back in the order GetFiles returns them, and one texture is added per
			// file, so imagesRecipe[j] matches images[j].
			string[] images = Directory.GetFiles(directories[i]+"/images","*.txt");
			
			for(int j=0;j<images.Length;j++)
			{
				if(File.ReadAllText(images[j]) == "null")
				{
					results[i].imagesRecipe.Add(defaultRecipeImage);
				}
				else
				{
					byte[] bytes = File.ReadAllBytes(images[j]);
					results[i].imagesRecipe.Add(new Texture2D(500,375));
					results[i].imagesRecipe[j].LoadImage(bytes);
				}
			}
			
			// Each comment is a numbered subfolder holding its name, date, text and avatar files.
			string[] comments = Directory.GetDirectories(directories[i]+"/comments");
			
			for(int j=0;j<comments.Length;j++)
			{
				comments[j] = comments[j].Replace("\\","/");
				
				
				Texture2D photo = null;
				
				if(File.ReadAllText(comments[j]+"/avatar.txt") == "null")
				{
					photo = defaultAvatarImage;
				}
				else
				{
					byte[] bytes = File.ReadAllBytes(comments[j]+"/avatar.txt");
					photo = new Texture2D(500,375);
					photo.LoadImage(bytes);
				}
				
				results[i].comments.Add(new Comment(File.ReadAllText(comments[j]+"/name.txt"),File.ReadAllText(comments[j]+"/date.txt"),File.ReadAllText(comments[j]+"/text.txt"),photo));
			}
		
		}
		
		return results;
		
	}
	
	/// <summary>
	/// Writes each recipe to Favorite_Recipes/&lt;recipe_id&gt;, with text fields as separate .txt
	/// files, images as JPG bytes, and images and comments in numbered subfolders. Downloads run
	/// one by one inside the coroutine, and the done flags are set only after the last one.
	/// </summary>
	IEnumerator Set_All_Recipes_To_Directory(List<Recipe> recipes)
	{
		string path = Get_Device_File_Path()+"Favorite_Recipes";
		
		for(int i=0;i<recipes.Count;i++)
		{
			
			string directoryRecipePath = path+"/"+recipes[i].recipe_id;
			// Recipes with no id, or whose id resolves outside the favorites folder, are skipped.
			if (recipes[i].recipe_id == null || !Is_Inside_Folder(path, directoryRecipePath))
				continue;
			Directory.CreateDirectory(directoryRecipePath);
			File.WriteAllText(directoryRecipePath+"/title.txt",recipes[i].title);
			File.WriteAllText(directoryRecipePath+"/author.txt",recipes[i].author);
			File.WriteAllText(directoryRecipePath+"/description.txt",recipes[i].description);
			File.WriteAllText(directoryRecipePath+"/category.txt",recipes[i].category);
			File.WriteAllText(directoryRecipePath+"/preparation_minutes.txt",recipes[i].preparation_minutes);
			File.WriteAllText(directoryRecipePath+"/rating.txt",recipes[i].rating);
			File.WriteAllText(directoryRecipePath+"/ranking_title.txt",recipes[i].ranking_title);
			File.WriteAllText(directoryRecipePath+"/recipe_complexity.txt",recipes[i].recipe_complexity);
			File.WriteAllText(directoryRecipePath+"/votes_no.txt",recipes[i].votes_no);
			
			// Joined with "\n" so Get_Favorites_From_Device can split them again. With no
			// ingredients an empty file is still written, because the reader expects it.
			if(recipes[i].ingredients.Count > 0)
			{
				string ingredients = recipes[i].ingredients[0];
				for(int j=1;j<recipes[i].ingredients.Count;j++)
					ingredients+="\n"+recipes[i].ingredients[j];
				File.WriteAllText(directoryRecipePath+"/ingredients.txt",ingredients);
			}
			else
			{
				File.WriteAllText(directoryRecipePath+"/ingredients.txt",string.Empty);
			}
			
			WWW www = new WWW(recipes[i].author_avatar);
			yield return www;
			
			// On failure the literal "null" is written, which the reader maps to
			// defaultAvatarImage or defaultRecipeImage.
			if(www.error==null)
			{
				Texture2D photo = www.texture;
				var bytes = photo.EncodeToJPG();
				File.WriteAllBytes(directoryRecipePath+"/author_avatar.txt",bytes);
				
				Destroy(www.texture);
				Destroy(photo);
			}
			else
			{
				File.WriteAllText(directoryRecipePath+"/author_avatar.txt","null");
			}
			
			www.Dispose();
			
			www = new WWW(recipes[i].thumbnail);
			yield return www;
			
			if(www.error==null)
			{
				Texture2D photo = www.texture;
				var bytes = photo.EncodeToJPG();
				File.WriteAllBytes(directoryRecipePath+"/main_recipe_image.txt",bytes);
				
				Destroy(www.texture);
				Destroy(photo);
			}
			else
			{
				File.WriteAllText(directoryRecipePath+"/main_recipe_image.txt","null");
			}
			
			www.Dispose();

			string directoryRecipeImages = directoryRecipePath+"/images";
			Directory.CreateDirectory(directoryRecipeImages);
			
			for(int j=0;j<recipes[i].imagesURL.Count;j++)
			{
				www = new WWW(recipes[i].imagesURL[j]);
				yield return www;
				
				if(www.error==null)
				{
					Texture2D photo = www.texture;
					var bytes = photo.EncodeToJPG();
					
					// Files are named by list position, for example 0.txt and 1.txt.
					File.WriteAllBytes(directoryRecipeImages+"/"+j+".txt",bytes);
					
					Destroy(www.texture);
					Destroy(photo);
				}
				else
				{
					File.WriteAllText(directoryRecipeImages+"/"+j+".txt","null");
				}
				
				www.Dispose();
			}
			
			string directortRecipeCommentsPath = directoryRecipePath+"/comments";
			Directory.CreateDirectory(directortRecipeCommentsPath);
			
			for(int j=0;j<recipes[i].comments.Count;j++)
			{
				// Comment folders are numbered by their position in the list.
				string dirComment = directortRecipeCommentsPath+"/"+j.ToString();
				Directory.CreateDirectory(dirComment);
				
				File.WriteAllText(dirComment+"/name.txt",recipes[i].comments[j].name);
				File.WriteAllText(dirComment+"/date.txt",recipes[i].comments[j].date);
				File.WriteAllText(dirComment+"/text.txt",recipes[i].comments[j].text);
				
				www = new WWW(recipes[i].comments[j].avatarURL);
				yield return www;
				
				if(www.error==null)
				{
					Texture2D photo = www.texture;
					var bytes = photo.EncodeToJPG();
					File.WriteAllBytes(dirComment+"/avatar.txt",bytes);
					
					Destroy(www.texture);
					Destroy(photo);
				}
				else
				{
					File.WriteAllText(dirComment+"/avatar.txt","null");
				}
				
				www.Dispose();
				
			}
			
		}
		
		print("Set_All_Recipes_To_Directory => DONE");
		
		// Only reached after every recipe is written. This marks the save complete for the next
		// Start and releases StartSceneScript's wait on favCreated.
		PlayerPrefs.SetString("FAV_CREATED","TRUE");
		
		loading = false;
		favCreated = true;
	}
	
}
