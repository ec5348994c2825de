/*
 * Loads one recipe's details from the server and spreads them over static fields that the details,
 * images, comments and navigation GUI scripts read. Update waits for lastRecipeId to leave its
 * "-100" sentinel, cancels any download in progress and starts Download_Details for the new id.
 * The coroutine first clears the previous recipe and raises the running flag that DetailsLoading
 * watches. It then fills text, votes, rating, ingredients and comments from the JSON reply, drops
 * the flag, and fetches the photos one request at a time.
 */
using System.Collections;
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class DownloadRecipeDetails : MonoBehaviour
{	
	public Texture2D defaultAvatar;

	public static string routinesDownloadDetailsRunning = "isNotRunning";
	/// <summary>
	/// "-100" means no request is pending; Update consumes any other value once and puts the
	/// sentinel back.
	/// </summary>
	public static string lastRecipeId = "-100";
	
	void Update(){
		if (lastRecipeId != "-100") {
			StopCoroutine(Download_Details(string.Empty));	
		}

		if (lastRecipeId != "-100") {
			// Ends an earlier download that may still be in its photo loop, so its pictures stop
			// joining the shared list.
			StopAllCoroutines ();
			StartCoroutine (Download_Details (lastRecipeId));
			lastRecipeId = "-100";
		}
	}
	
	public IEnumerator Download_Details (string recipeId)
	{
		defaultAvatar = Resources.Load ("defaultAvatar") as Texture2D;
		DetailsPanelScriptText.ingredients.Clear();
		// Textures built with new Texture2D are not reclaimed by garbage collection, so the old
		// photos are destroyed before the list is cleared.
		foreach (Texture2D recipePicture in DetailsImagesGUI.recipePictures) {
			Destroy (recipePicture);
		}
		DetailsImagesGUI.recipePictures.Clear();
		CommentsScript.comments.Clear();

		NavigationScriptGUI.imagesText = "Imagini(0)";
		NavigationScriptGUI.commentsText = "Comentarii(0)";
		DetailsPanelScriptText.text = string.Empty;
		DetailsPanelScriptText.ratingNote = -1f;
		NavigationScriptGUI.categoryText = string.Empty;
		CommentsScript.showComments = false;

		routinesDownloadDetailsRunning = "isRunning";
		string adress = DownloadRecipes.URL + WWW.EscapeURL(MenuEngine.Encrypt("function=recipe&id=" + recipeId +"&device_id="+SystemInfo.deviceUniqueIdentifier+"&version="+MenuEngine.VERSION,MenuEngine.KEY));
		WWW www = new WWW(adress);
		yield return www;

		if (www.error != null) {
			ApplicationManagerGUI.internet = false;
		} else {
			ApplicationManagerGUI.internet = true;
		}

		JSONNode json = JSON.Parse(www.text);
		www.Dispose();
		if (json == null) {
			routinesDownloadDetailsRunning = "isNotRunning";
			yield break;
		}

		ApplicationManagerGUI.recipes[ApplicationManagerGUI.indexOfRecipeWasPressed].author_id = json["author_id"];
		ApplicationManagerGUI.recipes[ApplicationManagerGUI.indexOfRecipeWasPressed].category_id = json["category_id"];

		int votes_number = json ["votes_no"].AsInt;

		// Only a count of exactly 1 gets the singular label; 0 and 2 both use the plural.
		if (votes_number != 1) {
			DetailsPanelScriptText.votesNr = votes_number + " voturi";
		} else {
			DetailsPanelScriptText.votesNr = votes_number + " vot";
		}

		for (int i = 0; i < json["ingredients"].AsArray.Count; i++) {
			DetailsPanelScriptText.ingredients.Add(json["ingredients"][i]);
		}



		string text = json["description"];
		// Only these exact tag spellings are rewritten; any other markup stays in the text.
		text = text.Replace ("&nbsp;", " ");
		text = text.Replace ("<br />", "\n");
		text = text.Replace ("<br>", "\n");
		text = text.Replace ("<p>", string.Empty);
		text = text.Replace ("</p>", string.Empty);

		DetailsPanelScriptText.text = text;
		DetailsPanelScriptText.ratingNote = json["rating"].AsFloat;

		NavigationScriptGUI.categoryText = json["category"];

		// Dropped before comments and photos are handled, so the loading overlay disappears while
		// photos may still be downloading.
		routinesDownloadDetailsRunning = "isNotRunning";

		for (int i = 0; i < json["comments"].AsArray.Count; i++) {
			CommentsScript.comments.Add (new Comment (
					json ["comments"] [i]["comment_author"],
					json ["comments"] [i]["comment_date"], 
					json ["comments"] [i]["comment"], 
					json ["comments"] [i]["avatar"], defaultAvatar
			)
			);
			NavigationScriptGUI.commentsText = "Comentarii(" + (i + 1).ToString () + ")";
		}
		CommentsScript.downloadAvatars = true;
		CommentsScript.showComments = true;

		foreach (Texture2D recipePicture in DetailsImagesGUI.recipePictures) {
			Destroy (recipePicture);
		}
		DetailsImagesGUI.recipePictures.Clear ();

		for (int i = 0; i < json["photos"].AsArray.Count; i++) {
			www = new WWW(json["photos"][i]);
			yield return www;

			// 2x2 is only a starting size; LoadImageIntoTexture resizes the texture to the
			// downloaded image.
			Texture2D texture = new Texture2D(2, 2);
			www.LoadImageIntoTexture(texture);

			www.Dispose();

			DetailsImagesGUI.recipePictures.Add(texture);
			NavigationScriptGUI.imagesText = "Imagini(" + (i + 1).ToString () + ")";
		}
	}
}
