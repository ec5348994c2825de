/*
 * Holds one recipe's listing and detail fields together with its downloaded textures. Each
 * constructor fills a different subset of fields. The first two set the core strings to empty,
 * while the others leave unset strings null, and every constructor that takes recipe_id sets
 * wasDownloaded. Download_Picture fills picture, and Download_Rating replaces rating from a server
 * request. Download_Author_Picture_For_Details writes into the static fields of
 * DetailsPanelScriptText, not into this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

// This class contains all details about every recipe
public class Recipe {
	
	public string recipe_id;
	public string rating;
	public string title;
	public string thumbnail;

	public string author;
	public string author_id;
	public string author_avatar;

	public string ranking_title;
	public string recipe_complexity;
	public string preparation_minutes;
	public string description;
	public string urlToDownloadBook;
	public string votes_no;

	public List<string> ingredients = new List<string>();
	public List<Comment> comments = new List<Comment>();

	public List<string> imagesURL = new List<string>();
	public List<Texture2D> imagesRecipe = new List<Texture2D>();

	public string category;
	public string category_id;
	
	public Texture2D picture;
	public Texture2D author_avatar_picture;
	
	public bool wasDownloaded;
	/// <summary>
	/// Set at the start of Download_Picture, before its request finishes, so it is true while the
	/// download is still in flight.
	/// </summary>
	public bool downloadedWasStarted;

	/// <summary>
	/// Fields such as description, author_id and category stay null here; only the listed strings
	/// become empty.
	/// </summary>
	public Recipe()
	{
		this.recipe_id = string.Empty;
		this.rating = string.Empty;
		this.title = string.Empty;
		this.thumbnail = string.Empty;
		this.author = string.Empty;
		this.author_avatar = string.Empty;
		this.ranking_title = string.Empty;
		this.recipe_complexity = string.Empty;
		this.preparation_minutes = string.Empty;

	}

	/// <summary>
	/// Same as the parameterless constructor, except that picture starts as the given texture until
	/// Download_Picture replaces it.
	/// </summary>
	public Recipe(Texture2D defaultTexture)
	{
		this.recipe_id = string.Empty;
		this.rating = string.Empty;
		this.title = string.Empty;
		this.thumbnail = string.Empty;
		this.author = string.Empty;
		this.author_avatar = string.Empty;
		this.ranking_title = string.Empty;
		this.recipe_complexity = string.Empty;
		this.preparation_minutes = string.Empty;
		picture = defaultTexture;
	}

	/// <summary>
	/// Book-style entry: wasDownloaded stays false and recipe_id, rating and author remain null.
	/// </summary>
	public Recipe(string title, string thumbnail, string description, string urlToDownloadBook)
	{
		this.title = title;
		this.thumbnail = thumbnail;
		this.description = description;
		this.urlToDownloadBook = urlToDownloadBook;

	}

	public Recipe(string recipe_id, string title, string rating, string thumbnail, string author, string author_avatar, string author_id, string ranking_title,
	              string recipe_complexity, string preparation_minutes)
	{
		this.recipe_id = recipe_id;
		this.title = title;
		this.rating = rating;
		this.thumbnail = thumbnail;
		this.author = author;
		this.author_id = author_id;
		this.author_avatar = author_avatar;
		this.ranking_title = ranking_title;
		this.recipe_complexity = recipe_complexity;
		this.preparation_minutes = preparation_minutes;
		this.wasDownloaded = true;
	}

	public Recipe(string recipe_id, string title, string rating)
	{
		this.recipe_id = recipe_id;
		this.title = title;
		this.rating = rating;
		this.wasDownloaded = true;
	}

	public Recipe(string recipe_id, string title, string thumbnail, string author, string author_avatar, string ranking_title,
	              string recipe_complexity, string preparation_minutes)
	{
		this.recipe_id = recipe_id;
		this.title = title;
		this.thumbnail = thumbnail;
		this.author = author;
		this.author_avatar = author_avatar;
		this.ranking_title = ranking_title;
		this.recipe_complexity = recipe_complexity;
		this.preparation_minutes = preparation_minutes;
		this.wasDownloaded = true;
	}
	
	public Recipe(string recipe_id, string title, string thumbnail, string author, string author_id)
	{
		this.recipe_id = recipe_id;
		this.title = title;
		this.thumbnail = thumbnail;
		this.author = author;
		this.author_id = author_id;
		this.wasDownloaded = true;
	}

	// Download thumbnail of recipe
	public IEnumerator Download_Picture(Texture2D defaultPicture, int index)
	{		
		// Set before the yield, so callers checking it during the request already see true.
		this.downloadedWasStarted = true;

		WWW www = new WWW(this.thumbnail);	
		yield return www;

		// On any request error, picture falls back to the supplied default texture instead of
		// staying unchanged.
		if(www.error == null)
		{
			// The 0x0 texture is resized by LoadImageIntoTexture to the downloaded image.
			picture = new Texture2D(0, 0);	
			www.LoadImageIntoTexture(picture);
			www.Dispose();
		}
		else 
		{
			picture = defaultPicture;
		}
	}

	// Download author_avatar of single recipe when click to details
	public IEnumerator Download_Author_Picture_For_Details(Color randomColor)
	{			
		// Only a null avatar takes this branch, producing a one-pixel texture in randomColor and
		// setting authorTextureIsNull; an empty string goes to the download branch.
		if(author_avatar == null)
		{	
			DetailsPanelScriptText.authorTextureIsNull = true;		
			DetailsPanelScriptText.authorTexture = new Texture2D(1, 1);
			DetailsPanelScriptText.authorTexture.SetPixel(0, 0, randomColor);
			DetailsPanelScriptText.authorTexture.Apply();
			// Waits one frame and ends; nothing runs after it.
			yield return 1;
		}
		else
		{
			DetailsPanelScriptText.authorTextureIsNull = false;
			
			WWW www = new WWW(author_avatar);	
			yield return www;
			DetailsPanelScriptText.authorTexture = new Texture2D(2, 2);
			www.LoadImageIntoTexture(DetailsPanelScriptText.authorTexture);
			www.Dispose();
		}
	}

	public IEnumerator Download_Rating()
	{
		// The query, which carries function=recipe with this recipe_id, is passed through
		// MenuEngine.Encrypt with MenuEngine.KEY and URL-escaped, then appended to
		// DownloadRecipes.URL, following the same pattern as the background-image request.
		string adress = DownloadRecipes.URL + WWW.EscapeURL(MenuEngine.Encrypt("function=recipe&id=" + recipe_id + "&device_id=" + SystemInfo.deviceUniqueIdentifier + "&version=" + MenuEngine.VERSION, MenuEngine.KEY));
		WWW www = new WWW(adress);
			
		yield return www;

		var json = JSON.Parse(www.text);
		www.Dispose();

		// When the response does not parse, the previous rating is kept.
		if(json != null)
			rating = json["rating"];
	}

	public string Get_All()
	{
		return recipe_id + " " + title + " " + thumbnail + " " + author;
	}
}
