/*
 * Fills the screen with a background every GUI pass, preferring BGImagesGUI.staticBG once it is
 * set.
 */
using UnityEngine;

public class OffModeBG : MonoBehaviour
{
	public Texture2D defaultBG;
	void OnGUI ()
	{
		if (BGImagesGUI.staticBG != null) {
			defaultBG = BGImagesGUI.staticBG;
		}
		// A high depth draws this behind other GUI scripts that use lower depths.
		GUI.depth = 1000;
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), defaultBG);
	}
}
