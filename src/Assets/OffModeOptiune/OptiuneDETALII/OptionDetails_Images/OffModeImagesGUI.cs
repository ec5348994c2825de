/*
 * Draws a recipe's picture gallery on the details panel when the navigation state is "image". The
 * current picture from the shared static list fills a screen-relative rectangle, two arrow buttons
 * page through the pictures with wraparound, and a label shows the position. With no pictures, a
 * default picture is drawn instead. Start tints the arrow textures once before any drawing.
 */
using UnityEngine;
using System.Collections.Generic;


public class OffModeImagesGUI : MonoBehaviour {

	public static int indexImage = 0;
	public static List<Texture2D> recipePictures = new List<Texture2D>();

	public Texture2D defaultPicture;
	public float leftImage,topImage,widthImage,heightImage;
	Rect rectImage;

	public float leftBtnRight,topBtnRight,widthBtnRight,heightBtnRight;
	Rect rectBtnRight;
	public GUIStyle btnRightStyle;

	public float leftBtnLeft,topBtnLeft,widthBtnLeft,heightBtnLeft;
	Rect rectBtnLeft;
	public GUIStyle btnLeftStyle;

	public Color buttonsColor;

	public float leftTextImage, topTextImage,widthTextImage,heightTextImage;
	Rect rectTextImage;
	public GUIStyle rectTextStyle;

	bool downloadImagesOnce = false;


	/// <summary>
	/// Recolors both arrow textures in place: each pixel keeps its alpha and takes its RGB from
	/// buttonsColor. Both loops use the left texture's size, and the textures must be readable for
	/// GetPixel and SetPixel.
	/// </summary>
	void Start () {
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

	void OnGUI()
	{

		if (OffModeAppManagerGUI.isOnDetailsPanel && OffModeNavigationScriptGUI.isOnPanel == "image" && recipePictures.Count > 0) {

			// Lower depth draws above OnGUI output from scripts with a higher depth, such as the
			// recipe text at -10.
			GUI.depth = -20;

			// Layout fields are fractions of the screen, so 0.1 on a 1000-pixel-wide screen gives
			// a left edge of 100.
			rectImage = new Rect (Screen.width * leftImage, Screen.height * topImage, Screen.width * widthImage, Screen.height * heightImage);
			GUI.DrawTexture (rectImage, recipePictures [indexImage],ScaleMode.ScaleAndCrop);

			rectBtnRight = new Rect (Screen.width * leftBtnRight, Screen.height * topBtnRight, Screen.width * widthBtnRight, Screen.height * heightBtnRight);
			if (GUI.Button (rectBtnRight, "", btnRightStyle)) {

				indexImage++;

				// Wraps forward: with 3 pictures, pressing at index 2 gives 3, which resets to 0.
				if (indexImage == recipePictures.Count) {
					indexImage = 0;
				}
			}

			rectBtnLeft = new Rect (Screen.width * leftBtnLeft, Screen.height * topBtnLeft, Screen.width * widthBtnLeft, Screen.height * heightBtnLeft);
			if (GUI.Button (rectBtnLeft, "", btnLeftStyle)) {
				indexImage--;

				if (indexImage == -1) {
					indexImage = recipePictures.Count - 1;
				}
			} 

			rectTextStyle.fontSize = (Screen.width + Screen.height) / 30;

			rectTextImage = new Rect (Screen.width * leftTextImage,Screen.height * topTextImage,Screen.width * widthTextImage,Screen.height * heightTextImage);
			// Shows a 1-based position, for example "1/3" at index 0.
			GUI.Label(rectTextImage,(indexImage + 1) + "/" + recipePictures.Count,rectTextStyle);

		} else if (OffModeAppManagerGUI.isOnDetailsPanel && OffModeNavigationScriptGUI.isOnPanel == "image" && recipePictures.Count == 0) {

			rectImage = new Rect (Screen.width * leftImage, Screen.height * topImage, Screen.width * widthImage, Screen.height * heightImage);
			GUI.DrawTexture (rectImage, defaultPicture);

		}
	}
}
