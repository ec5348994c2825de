/*
 * Renders the recipe detail page when the navigation state is "recipe". It draws a scrollable
 * column with the picture, rating stars and vote count, difficulty, preparation time, author
 * badge, ingredients and preparation text, plus a font-size slider. A running offset stacks each
 * block below the previous one, and the measured total height becomes the scroll content height on
 * the next pass. After drawing, mouse or touch input drives drag scrolling with a decaying fling.
 * A rating posted in the static ratingNote is turned into a star texture. Other code supplies the
 * content through the static fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class OffModeDetailsText : MonoBehaviour {

	public static string text = string.Empty;
	public static Vector2 scrollPoz = Vector2.zero;
	public static float speed = 0f;
	/// <summary>
	/// -1 means no pending rating. Any other value is mapped to a star texture on the next OnGUI
	/// call and then reset to -1.
	/// </summary>
	public static float ratingNote = -1f;

	public GUIStyle textStyle;
	bool move;
	float firstHit, lastScrollPoz;
	List<Vector3> positionsOfMouse = new List<Vector3>();
	public float left, top, width, height;
	float time, distance;
	float firstTimeTouch;
	Vector3 firstHitPoz, lastHitPoz, finishPoz;

	Texture2D barTexture, behindBarTexture, lineTexture;
	Rect barRect;
	public Color barColor, behindBarColor, lineColor;

	float topBar, heightBar, heightScrollView;

	public Font OpenSansRegular;
	public Font OpenSansLightItalic;

	public Texture2D[] ratingTextures;

	/// <summary>
	/// This is a divisor, not a size: the text size is (Screen.width + Screen.height) / fontSize,
	/// so 3000 / 70 gives 42.
	/// </summary>
	public int fontSize = 70;
	Rect rectMainView;

	public static List<string> ingredients = new List<string>(); 

	public float leftScrollBar;
	public float topScrollBar;
	public float widthScrollBar;
	public float heightScrollBar;
	public float fixedWidthSliderThumb;
	public float fixedHeightSliderThumb;
	public GUIStyle thumb;

	public float leftSlider;
	public float topSlider;
	public float widthSlider;
	public float heightSlider;
	public Color sliderColor;
	Texture2D sliderTexture;

	public float leftRecText;
	public float topRecText;
	public float widthRecText;
	public float heightRecText;
	public static Texture2D recipeTexture;

	public float leftRT;
	public float topRT;
	public float widthRT;
	public float heightRT;
	public static Texture2D ratingTexture;

	public float leftDif;
	public float topDif;
	public float widthDif;
	public float heightDif;
	public Texture2D difficultyTexture;
	public GUIStyle diffucltyTextStyle;
	public GUIStyle titleAuthorStyle;
	public Texture2D timeTexture;
	public static bool authorTextureIsNull = false;
	public static Texture2D authorTexture;
	public static string votesNr;
	public GUIStyle votesNrStyle;
	public GUIStyle authorBoxStyle;

	public float leftFontSizeIcon;
	public float topFontSizeIcon;
	public float widthFontSizeIcon;
	public float heightFontSizeIcon;
	public Texture2D fontSizeIconTexture;
	public Color colorFontSizeIconTexture;
	Color normalColorTitleAuthor;

	public float leftLine;
	public float topLine;
	public float widthLine;
	public float heightLine;
	public Color lineAuthorColor;
	Texture2D lineAuthorTexture;


	void OnGUI(){
		if (OffModeAppManagerGUI.isOnDetailsPanel && OffModeNavigationScriptGUI.isOnPanel == "recipe") {

			GUI.depth = -10;

			GUI.DrawTexture (new Rect(Screen.width * leftFontSizeIcon,Screen.height * topFontSizeIcon,Screen.width * widthFontSizeIcon,Screen.height * heightFontSizeIcon), fontSizeIconTexture);

			// Also reused below to test whether a press starts inside the scroll area.
			rectMainView = new Rect (Screen.width * left, Screen.height * top, Screen.width, Screen.height * height);

			GUI.skin.horizontalSlider.fixedHeight = Screen.width * heightScrollBar;
			GUI.skin.horizontalSliderThumb.fixedHeight = Screen.width * heightScrollBar;

			thumb.fixedWidth = Screen.width * fixedWidthSliderThumb;
			thumb.fixedHeight = Screen.height * fixedHeightSliderThumb;

			GUI.DrawTexture (new Rect (Screen.width * leftSlider, Screen.height * topSlider, Screen.width * widthSlider, Screen.height * heightSlider), sliderTexture);

			// The range runs from 80 at the left end to 40 at the right. Moving the thumb right
			// lowers the divisor and enlarges the text.
			fontSize = (int)GUI.HorizontalSlider(new Rect(Screen.width * leftScrollBar,Screen.height * topScrollBar,Screen.width * widthScrollBar,Screen.height * heightScrollBar), fontSize, 80, 40,new GUIStyle(),thumb);

			// heightScrollView is the content height measured at the end of the previous call. It
			// is 0 on the first call and lags one call behind text or font-size changes.
			scrollPoz = GUI.BeginScrollView(rectMainView,scrollPoz,new Rect(0,0,(Screen.width * width),heightScrollView));

				float recTop = 0;

				if (recipeTexture != null)
				{
				
					// The first gallery picture takes precedence over recipeTexture, but only when
					// recipeTexture is set.
					if (OffModeImagesGUI.recipePictures.Count > 0) {
						GUI.DrawTexture (new Rect(Screen.width * leftRecText, Screen.height * topRecText, Screen.width * widthRecText, Screen.height * heightRecText),OffModeImagesGUI.recipePictures[0],ScaleMode.ScaleToFit);
					} else {
						GUI.DrawTexture (new Rect(Screen.width * leftRecText, Screen.height * topRecText, Screen.width * widthRecText, Screen.height * heightRecText),recipeTexture,ScaleMode.ScaleToFit);
					}
				
                }

			// recTop advances past the picture slot whether or not a picture was drawn.
			recTop = recTop + Screen.height * (heightRecText + 0.03f);

			if (ratingTexture != null) {
				GUI.DrawTexture (new Rect(Screen.width * leftRT,recTop , Screen.width * widthRT, Screen.height * heightRT),ratingTexture);
			}

			recTop = recTop + Screen.height * heightRT;

			//rating numbers

			votesNrStyle.fontSize = (Screen.width + Screen.height) / 50;

			string votesText = string.Empty;
			// Only the exact string "1" gets the singular label; anything else, including null,
			// gets the plural.
			if (votesNr == "1") {
				votesText = votesNr + " vot";
			} else {
				votesText = votesNr + " voturi";
			}

			GUI.Label(new Rect(Screen.width * leftRT,recTop, Screen.width * widthRT, Screen.height * heightRT),votesText,votesNrStyle);
			recTop = recTop + Screen.height * (heightRT + 0.02f);

			//difficulty and author

			diffucltyTextStyle.fontSize = (Screen.width + Screen.height) / 55;
			titleAuthorStyle.fontSize = (Screen.width + Screen.height) / 55;

			GUI.DrawTexture (new Rect(Screen.width * leftDif,recTop,Screen.width * widthDif, Screen.height * heightDif),difficultyTexture);
			// The text beside each icon is shifted down by 2% of screen width and is read from the
			// recipe at indexOfRecipeWasPressed, which must be a valid index.
			GUI.Label(new Rect(Screen.width * (leftDif + widthDif), recTop + (0.02f * Screen.width), Screen.width * width, Screen.height * heightDif),"Dificultate:\n" + OffModeAppManagerGUI.recipes[OffModeAppManagerGUI.indexOfRecipeWasPressed].recipe_complexity, diffucltyTextStyle);
			recTop += Screen.height * heightDif;

			GUI.DrawTexture (new Rect(Screen.width * leftDif,recTop,Screen.width * widthDif, Screen.height * heightDif),timeTexture);
			GUI.Label(new Rect(Screen.width * (leftDif + widthDif), recTop + (0.02f * Screen.width), Screen.width * width, Screen.height * heightDif),"Timp de preparare:\n" + OffModeAppManagerGUI.recipes[OffModeAppManagerGUI.indexOfRecipeWasPressed].preparation_minutes + " min", diffucltyTextStyle);
			recTop += Screen.height * heightDif;


			//author
			authorBoxStyle.fontSize = (Screen.width + Screen.height) / 30;
			authorBoxStyle.normal.background = authorTexture;

        	// When authorTextureIsNull is set, the box shows the author's uppercased first letter.
        	// An empty or null author gets a blank box, which avoids indexing an empty string.
        	if (authorTextureIsNull) 
			{
				if (string.IsNullOrEmpty(OffModeAppManagerGUI.recipes[OffModeAppManagerGUI.indexOfRecipeWasPressed].author)) {
					
					GUI.Box (new Rect (Screen.width * leftDif, recTop, Screen.width * widthDif, Screen.height * heightDif), string.Empty,authorBoxStyle);
				} else {
					GUI.Box (new Rect (Screen.width * leftDif, recTop, Screen.width * widthDif, Screen.height * heightDif), OffModeAppManagerGUI.recipes [OffModeAppManagerGUI.indexOfRecipeWasPressed].author [0].ToString ().ToUpper (),authorBoxStyle);
				}
			
			} else {
				GUI.Box (new Rect (Screen.width * leftDif, recTop, Screen.width * widthDif, Screen.height * heightDif), string.Empty,authorBoxStyle);
			}

				
			//nume autor
			GUI.Label (new Rect (Screen.width * (leftDif + widthDif+0.01f), recTop + (0.02f * Screen.width), Screen.width * width, Screen.height * heightDif), OffModeAppManagerGUI.recipes [OffModeAppManagerGUI.indexOfRecipeWasPressed].author,titleAuthorStyle);

			GUIContent content = new GUIContent ();

			content.text = OffModeAppManagerGUI.recipes [OffModeAppManagerGUI.indexOfRecipeWasPressed].author;

			leftLine = Screen.width * (leftDif + widthDif+0.01f);
			topLine = titleAuthorStyle.CalcHeight (content, Screen.width * width);

			content.text = "(toate retetele)";
			float titleNameWidth;
			titleAuthorStyle.CalcMinMaxWidth(content,out titleNameWidth, out widthLine);

			recTop += Screen.height * (heightDif + 0.05f);

			//ingredients

			textStyle.fontSize = (Screen.width + Screen.height) / fontSize;
			textStyle.font = OpenSansRegular;

			content = new GUIContent ();
			content.text = "<b>INGREDIENTE:</b>";

			float currentHeight = textStyle.CalcHeight (content, Screen.width * width);

			GUI.Label (new Rect (0, recTop, Screen.width * width, currentHeight), "<b>INGREDIENTE:</b>", textStyle);

			recTop = currentHeight + recTop + (Screen.height * 0.01f);

			GUI.DrawTexture (new Rect (0, recTop, Screen.width * width, Screen.height * 0.004f), lineTexture);

			textStyle.font = OpenSansLightItalic;

			// Each ingredient gets 2% of screen height above it, then its measured wrapped height
			// and 1% below, then a thin divider line.
			foreach (string ingredient in ingredients) {

				recTop += Screen.height * 0.02f;

				content.text = ingredient;

				currentHeight = textStyle.CalcHeight (content, Screen.width * width);

				GUI.Label (new Rect (0, recTop, Screen.width * width, currentHeight), ingredient, textStyle);

				recTop = currentHeight + recTop + (Screen.height * 0.01f);

				GUI.DrawTexture (new Rect (0, recTop, Screen.width * width, Screen.height * 0.003f), lineTexture);

			}

			textStyle.font = OpenSansRegular;

			//preparation steps

			recTop += (Screen.height * 0.04f);

			content.text = "<b>MOD DE PREPARARE:</b>";

			currentHeight = textStyle.CalcHeight (content, Screen.width * width);

			GUI.Label (new Rect (0, recTop, Screen.width * width, currentHeight), "<b>MOD DE PREPARARE:</b>", textStyle);

			recTop = currentHeight + recTop + (Screen.height * 0.02f);

			content.text = text;

			currentHeight = textStyle.CalcHeight (content, Screen.width * width);

			GUI.Label (new Rect (0, recTop, Screen.width * width, currentHeight), text, textStyle);

			recTop += (Screen.height * 0.05f);

			// Total content height: recTop already includes the 5% bottom margin, so a recTop of
			// 1200 plus preparation text 400 tall gives 1600 pixels.
			heightScrollView = recTop + currentHeight;

			GUI.EndScrollView ();

			//update scroll bar

			heightBar = 0.05f;

			// Maps the scroll offset onto the track. With top 0.2, height 0.6, screen height 1000
			// and content 1600, the maximum offset is 1000, so an offset of 500 gives 0.2 + 500 ×
			// 0.55 / 1000 = 0.475.
			topBar = top + scrollPoz.y  * (height - heightBar) / (heightScrollView - Screen.height * height);

			// The bar and its track appear only when the content is taller than the visible area.
			if ((heightScrollView / Screen.height) > height) {

				barRect = new Rect (Screen.width * (left + width + 0.02f),Screen.height *  topBar,Screen.width * 0.01f,Screen.height * heightBar);

				GUI.DrawTexture (new Rect (Screen.width * (left + width + 0.02f), Screen.height * top, Screen.width * 0.01f, Screen.height * height), behindBarTexture);

				GUI.DrawTexture (barRect, barTexture);
			}

		} else {

			// Leaving the recipe page stops any fling in progress.
			speed = 0;

		}
		
		if (OffModeAppManagerGUI.isOnDetailsPanel && OffModeNavigationScriptGUI.isOnPanel == "recipe") {

			// When the view sits at the top, the drag origin restarts at zero, so the next drag
			// starts from the clamped position.
			if (scrollPoz.y == 0) {
				lastScrollPoz = 0;
			} 

			if (Input.GetMouseButtonDown (0)) {

				Vector2 position = Input.mousePosition;
				// Input.mousePosition counts y from the bottom, while GUI coordinates count from
				// the top, so y is flipped before the hit test.
				position.y = Screen.height - position.y;

				if (rectMainView.Contains(GUIUtility.ScreenToGUIPoint(position)))
				{

					speed = 0;

					move = true;
					firstHit = Input.mousePosition.y;
					firstHitPoz = Input.mousePosition;
					firstTimeTouch = Time.time;

					positionsOfMouse.Clear ();
					positionsOfMouse.Add (firstHitPoz);

				}
			}
		
			if (move && Input.GetMouseButton (0)) {

				// The offset follows the pointer: with lastScrollPoz 100, firstHit 300 and the
				// pointer at 350, the offset becomes 150. Moving the pointer up scrolls further
				// down the content.
				scrollPoz = new Vector2(0,((lastScrollPoz - firstHit) + Input.mousePosition.y));

				lastHitPoz = Input.mousePosition;

				positionsOfMouse.Add (lastHitPoz);
			}
		
			if (Input.GetMouseButtonUp (0) && move) {

				lastScrollPoz = scrollPoz.y;

				move = false;

				time = Time.time - firstTimeTouch;

				// For long drags, distance is taken from about the last 20 samples, but time is
				// the whole press length, so a slow start lowers the fling speed.
				if (positionsOfMouse.Count > 20) {
					distance = Vector3.Distance (positionsOfMouse [positionsOfMouse.Count - 20 ], lastHitPoz);
				} else {
					distance = Vector3.Distance (firstHitPoz, lastHitPoz);
				}

				// Speed is in pixels per second; a press with no elapsed time gives 0 and no
				// fling.
				speed = time > 0 ? distance / time : 0;

				// The target lies speed pixels beyond the release offset in the drag direction;
				// dragging downward lowers the offset.
				if (firstHitPoz.y > lastHitPoz.y) {
					finishPoz = new Vector3 (scrollPoz.x, scrollPoz.y - speed, Input.mousePosition.z);
				} else {
					finishPoz = new Vector3 (scrollPoz.x, scrollPoz.y + speed, Input.mousePosition.z);
				}
			}

			if (speed != 0) {

				// Each frame moves toward the target by speed times frame time. Speed then decays
				// by the frame-time fraction, losing about 0.016 of itself per frame at 60 fps.
				scrollPoz = Vector3.MoveTowards (scrollPoz, finishPoz, speed * Time.deltaTime);

				// Keeps the drag origin in step with the fling, so a new press continues from the
				// current offset.
				lastScrollPoz = scrollPoz.y;

				speed = Mathf.Lerp(speed, 0, Time.deltaTime);
			}

			if (ratingNote != -1) {
				Set_Rating(ratingNote);
				ratingNote = -1;
			}
		}

	}

	void Start () {

		// One-pixel textures filled with a single color act as solid fills when stretched over a
		// rectangle.
		lineAuthorTexture = new Texture2D (1, 1);
		lineAuthorTexture.SetPixel (0, 0, lineAuthorColor);

		lineAuthorTexture.Apply();

		barTexture = new Texture2D (1, 1);
		barTexture.SetPixel (0, 0, barColor);
		barTexture.Apply ();
		behindBarTexture = new Texture2D (1, 1);
		behindBarTexture.SetPixel (0, 0, behindBarColor);
		behindBarTexture.Apply ();

		lineTexture = new Texture2D (1, 1);
		lineTexture.SetPixel (0, 0, lineColor);
		lineTexture.Apply ();

		sliderTexture = new Texture2D (1, 1);
		sliderTexture.SetPixel (1, 1, sliderColor);
		sliderTexture.Apply ();


		//FONT SIZE TEXTURE

		for (int i = 0; i < fontSizeIconTexture.width; i++) {

			for (int j = 0; j < fontSizeIconTexture.height; j++) {

				colorFontSizeIconTexture = new Color(colorFontSizeIconTexture.r,colorFontSizeIconTexture.g,colorFontSizeIconTexture.b,fontSizeIconTexture.GetPixel (i, j).a);

				fontSizeIconTexture.SetPixel (i, j,colorFontSizeIconTexture);

			}

		}

		fontSizeIconTexture.Apply ();

		normalColorTitleAuthor = titleAuthorStyle.normal.textColor;
	}


	/// <summary>
	/// Maps a rating to one of 11 textures in half-point steps: 3.7 falls below 4 and picks index
	/// 7, and 5 or more picks index 10. ratingTextures needs at least 11 entries.
	/// </summary>
	private void Set_Rating(float rating)
	{
		if (rating < 0.5f) {
			ratingTexture = ratingTextures [0];
		} else if (rating < 1) {
			ratingTexture = ratingTextures [1];
		} else if (rating < 1.5f) {
			ratingTexture = ratingTextures [2];
		} else if (rating < 2f) {
			ratingTexture = ratingTextures [3];
		} else if (rating < 2.5f) {
			ratingTexture = ratingTextures [4];
		} else if (rating < 3f) {
			ratingTexture = ratingTextures [5];
		} else if (rating < 3.5f) {
			ratingTexture = ratingTextures [6];
		} else if (rating < 4f) {
			ratingTexture = ratingTextures [7];
		} else if (rating < 4.5f) {
			ratingTexture = ratingTextures [8];
		} else if (rating < 5f) {
			ratingTexture = ratingTextures [9];
		} else {
			ratingTexture = ratingTextures [10];
		}
	}


}
