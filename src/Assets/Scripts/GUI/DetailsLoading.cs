/*
 * Copies the download flag of DownloadRecipeDetails into showLoading on each frame and, while it
 * is set, draws the shared loading texture; the other detail panels skip drawing meanwhile.
 */
using UnityEngine;

public class DetailsLoading : MonoBehaviour {
	
	public static bool showLoading = false;

	public float left;
	public float top;
	public float width;
	public float height;

	void Update () {
		if (DownloadRecipeDetails.routinesDownloadDetailsRunning == "isRunning") {
			showLoading = true;
		} else {
			showLoading = false;
		}
	}

	void OnGUI(){
		if (showLoading) {
			GUI.DrawTexture(new Rect(Screen.width*left, Screen.height*top, Screen.width*width, Screen.height*height), LoadingScriptGUI.texture);
		}
	}
}
