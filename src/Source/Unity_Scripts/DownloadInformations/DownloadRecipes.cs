/*
 * Every call of the web API goes through Request, and the replies fill the shared list
 * ApplicationManagerGUI.recipes. Download_List keeps the query, the last page and the page count
 * of the list on screen in static fields. Update reads these fields to fetch the next page when
 * ApplicationManagerGUI.pageNR passes lastPage, and it also starts author and category lists when
 * authorId or categoryId is set. A reply whose query is no longer listQuery is dropped, so a late
 * reply cannot overwrite a newer list.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

// Downloads the lists of recipes and books into ApplicationManagerGUI.recipes and keeps the favorites on the server
public class DownloadRecipes : MonoBehaviour {

	/// <summary>
	/// Program's --api option replaces this, and the encrypted query is appended after "?q=".
	/// </summary>
	public static string URL = "http://localhost:5080/?q=";

	// Set by a tap in the details panel: that author's or category's recipes are listed
	public static string authorId = string.Empty;
	public static string categoryId = string.Empty;

	// The list on screen: its query, the last page loaded and the number of pages
	static string listQuery = string.Empty;
	/// <summary>
	/// While totalPages is 0, Update's paging test fails, so no further page is requested.
	/// </summary>
	static int lastPage = 0;
	static int totalPages = 0;

	void Update () {
		// The id is cleared right after the list starts, so each tap starts one download.
		if (!string.IsNullOrEmpty(authorId)) {
			Show_List("author", "function=author_recipes&author_id=" + authorId);
			authorId = string.Empty;
		}

		if (!string.IsNullOrEmpty(categoryId)) {
			Show_List("category", "function=category_recipes&category_id=" + categoryId);
			categoryId = string.Empty;
		}

		// Example: pageNR 2, lastPage 1 and totalPages 3 make lastPage 2 and fetch page 2.
		// lastPage is raised before the reply arrives, so the next frame does not request the same
		// page again.
		if (ApplicationManagerGUI.pageNR > lastPage && lastPage < totalPages) {
			lastPage++;
			StartCoroutine(Download_List(listQuery, lastPage));
		}
	}

	void Show_List(string header, string query)
	{
		// This needs an ApplicationManagerGUI on the same GameObject.
		GetComponent<ApplicationManagerGUI>().DETAILS_PANEL.SetActive(false);
		ApplicationManagerGUI.header = header;
		ApplicationManagerGUI.noExist = false;
		ApplicationManagerGUI.speed = 0f;
		ApplicationManagerGUI.scrollPoz = Vector2.zero;
		StartCoroutine(Download_List(query, 1));
	}

	static WWW Request(string query)
	{
		// The device id and version are encrypted along with the query. EscapeURL is needed
		// because Base64 can contain '+', '/' and '='.
		return new WWW(URL + WWW.EscapeURL(MenuEngine.Encrypt(query + "&device_id=" + SystemInfo.deviceUniqueIdentifier + "&version=" + MenuEngine.VERSION, MenuEngine.KEY)));
	}

	// Page 1 replaces the list, the next pages are added to it
	static IEnumerator Download_List(string query, int page)
	{
		// The reset happens before the request, so a reply to any older query no longer matches
		// listQuery.
		if (page == 1) {
			listQuery = query;
			lastPage = 1;
			totalPages = 0;
		}

		WWW www = Request(query + "&page=" + page);
		yield return www;

		// The flag is updated even when the reply is then dropped.
		ApplicationManagerGUI.internet = www.error == null;

		JSONNode json = JSON.Parse(www.text);
		www.Dispose();
		// On an unparsable reply or a stale query, the list on screen is left as it was.
		if (json == null || query != listQuery) {
			yield break;
		}

		if (page == 1) {
			// The list is cleared only once page 1 has arrived, so the old list stays visible
			// until then.
			ApplicationManagerGUI.recipes.Clear();
		}
		totalPages = json["total_pages"].AsInt;

		for (int i = 0; i < json["recipes"].AsArray.Count; i++) {
			JSONNode recipe = json["recipes"][i];
			ApplicationManagerGUI.recipes.Add(new Recipe(recipe["recipe_id"], recipe["title"], recipe["rating"], recipe["thumbnail"], recipe["author"],
				recipe["author_avatar"], recipe["author_id"], recipe["ranking_title"], recipe["recipe_complexity"], recipe["preparation_minutes"]));
		}
	}

	public static IEnumerator Download_Recommendation()
	{
		return Download_List("function=recommendation", 1);
	}

	public static IEnumerator Download_Favorite(int page)
	{
		return Download_List("function=favorites_list", page);
	}

	public static IEnumerator Download_Search(string text, int page)
	{
		// The text is escaped inside the query, so an '&' or '=' typed by the user cannot add
		// parameters.
		IEnumerator download = Download_List("function=search&text=" + WWW.EscapeURL(text), page);
		// Download_List is stepped inline, yielding its WWW, so noExist is computed only after the
		// list has been filled, or after the reply was dropped.
		while (download.MoveNext()) {
			yield return download.Current;
		}

		ApplicationManagerGUI.noExist = ApplicationManagerGUI.recipes.Count == 0;
	}

	public static IEnumerator Download_Books()
	{
		// Changing listQuery makes any list reply still in flight be dropped, and totalPages 0
		// stops Update's paging.
		listQuery = "function=books";
		totalPages = 0;

		WWW www = Request(listQuery);
		yield return www;

		ApplicationManagerGUI.internet = www.error == null;

		JSONNode json = JSON.Parse(www.text);
		www.Dispose();
		// If a list download starts meanwhile, listQuery changes and this books reply is
		// discarded.
		if (json == null || listQuery != "function=books") {
			yield break;
		}

		ApplicationManagerGUI.recipes.Clear();
		for (int i = 0; i < json["books"].AsArray.Count; i++) {
			JSONNode book = json["books"][i];
			ApplicationManagerGUI.recipes.Add(new Recipe(book["title"], book["thumbnail"], book["description"], book["download_url"]));
		}
	}

	public static IEnumerator Check_If_Is_Already_In_Favorite_List(string id)
	{
		// The answer is stored as the string "true" or "false", and an unparsable reply leaves the
		// previous value.
		WWW www = Request("function=is_favorite&id=" + id);
		yield return www;

		JSONNode json = JSON.Parse(www.text);
		if (json != null) {
			NavigationScriptGUI.isInFavorite = json["is_favorite"].AsInt == 1 ? "true" : "false";
		}
		www.Dispose();
	}

	public static IEnumerator Add_To_Favorite(string id)
	{
		WWW www = Request("function=add_favorite&id=" + id);
		yield return www;

		// Only a transport error is checked here, not the body of the reply.
		if (www.error == null) {
			NavigationScriptGUI.isInFavorite = "true";
			RecipesInOfflineMode.addRecipeToFav = true;
		}
		www.Dispose();
	}

	public static IEnumerator Remove_From_Favorite(string id)
	{
		WWW www = Request("function=remove_favorite&id=" + id);
		yield return www;

		if (www.error == null) {
			NavigationScriptGUI.isInFavorite = "false";
			// The recipe's offline copy is removed from memory and from storage as well.
			RecipesInOfflineMode.recipes.RemoveAll(recipe => recipe.recipe_id == id);
			RecipesInOfflineMode.Delete_Recipe(id);
		}
		www.Dispose();
	}
}
