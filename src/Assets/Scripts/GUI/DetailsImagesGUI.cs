/*
 * Shows the downloaded recipe photos one at a time on the image panel, with left and right buttons
 * that cycle through them and a "current/total" label. The photos come from the static
 * recipePictures list that DownloadRecipeDetails fills. When that list is empty, a one-pixel
 * magenta texture is stretched over the image area instead. Every rectangle is stored as fractions
 * of the screen size and multiplied out on each OnGUI call. Nothing is drawn while DetailsLoading
 * reports a download.
 */
using System.Collections.Generic;
using UnityEngine;

public class DetailsImagesGUI : MonoBehaviour
{
	public Texture2D defaultPicture;
	int indexImage;

    //pozitia si diemsnsiunea imaginii
	public float leftImage;
	public float topImage;
	public float widthImage;
	public float heightImage;
	Rect rectImage;
	
	//pozitia si diemsnsiunea btnRight
	public float leftBtnRight;
	public float topBtnRight;
	public float widthBtnRight;
	public float heightBtnRight;
	Rect rectBtnRight;
	public GUIStyle btnRightStyle;

	//pozitia si diemsnsiunea btnLeft
	public float leftBtnLeft;
	public float topBtnLeft;
	public float widthBtnLeft;
	public float heightBtnLeft;
	Rect rectBtnLeft;
	public GUIStyle btnLeftStyle;
	public Color buttonsColor;

	//pozitia si diemsnsiunea btnText
	public float leftTextImage;
	public float topTextImage;
	public float widthTextImage;
	public float heightTextImage;
	Rect rectTextImage;
	public GUIStyle rectTextStyle;

	bool downloadImagesOnce;

	/// <summary>
	/// Shared with DownloadRecipeDetails, which destroys and refills it for each recipe.
	/// </summary>
	public static List<Texture2D> recipePictures = new List<Texture2D>();

	private void OnEnable ()
	{
		indexImage = 0;
		// One magenta pixel, stretched over the image area when no photo has arrived.
		defaultPicture = new Texture2D (1, 1);
		defaultPicture.SetPixel (0, 0, Color.magenta);
		defaultPicture.Apply ();

		downloadImagesOnce = true;
	}

	void Start ()
	{
		// Tints both button textures with buttonsColor while keeping each pixel's alpha, so the
		// shapes stay and only the color changes; GetPixel and SetPixel need the textures to be
		// readable.
		for (int i = 0; i < btnLeftStyle.normal.background.width; i++) {
			for (int j = 0; j < btnLeftStyle.normal.background.height; j++) {

				buttonsColor = new Color (buttonsColor.r, buttonsColor.g, buttonsColor.b, btnLeftStyle.normal.background.GetPixel (i, j).a);
				btnLeftStyle.normal.background.SetPixel (i, j, buttonsColor);

				buttonsColor = new Color (buttonsColor.r, buttonsColor.g, buttonsColor.b, btnRightStyle.normal.background.GetPixel (i, j).a);
				btnRightStyle.normal.background.SetPixel (i, j, buttonsColor);
			}
		}

		btnLeftStyle.normal.background.Apply ();
		btnRightStyle.normal.background.Apply ();
	}

	void OnGUI ()
	{
		if (!DetailsLoading.showLoading) {
			if (NavigationScriptGUI.isOnPanel == "image" && recipePictures.Count > 0) {
				GUI.depth = -20;

				rectImage = new Rect (Screen.width * leftImage, Screen.height * topImage, Screen.width * widthImage, Screen.height * heightImage);
				GUI.DrawTexture (rectImage, recipePictures [indexImage], ScaleMode.ScaleToFit);

				rectBtnRight = new Rect (Screen.width * leftBtnRight, Screen.height * topBtnRight, Screen.width * widthBtnRight, Screen.height * heightBtnRight);
				// Stepping past the last photo wraps to the first: with 3 photos, index 2 becomes
				// 0.
				if (GUI.Button (rectBtnRight, string.Empty, btnRightStyle)) {
					indexImage = indexImage + 1;
					if (indexImage == recipePictures.Count) {
						indexImage = 0;
					}
				}

				rectBtnLeft = new Rect (Screen.width * leftBtnLeft, Screen.height * topBtnLeft, Screen.width * widthBtnLeft, Screen.height * heightBtnLeft);
				if (GUI.Button (rectBtnLeft, string.Empty, btnLeftStyle)) {
					indexImage = indexImage - 1;
					// Stepping before the first photo wraps to the last: index 0 with 3 photos
					// becomes 2.
					if (indexImage == -1) {
						indexImage = recipePictures.Count - 1;
					}
				}

				// Scales with the screen: 1080 + 1920 = 3000, and 3000 / 30 gives size 100.
				rectTextStyle.fontSize = (Screen.width + Screen.height) / 30;
				rectTextImage = new Rect (Screen.width * leftTextImage, Screen.height * topTextImage, Screen.width * widthTextImage, Screen.height * heightTextImage);
				GUI.Label (rectTextImage, (indexImage + 1) + "/" + recipePictures.Count, rectTextStyle);
			} else if (NavigationScriptGUI.isOnPanel == "image" && recipePictures.Count == 0) {

				rectImage = new Rect (Screen.width * leftImage, Screen.height * topImage, Screen.width * widthImage, Screen.height * heightImage);
				GUI.DrawTexture (rectImage, defaultPicture);

			}
		}
	}
}
