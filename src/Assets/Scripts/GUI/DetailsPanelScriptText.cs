/*
 * Draws the recipe panel: a header picture, star rating, vote count, difficulty, preparation time
 * and an author button, then the ingredients and preparation text inside a scroll view. A slider
 * controls the text size. DownloadRecipeDetails fills the static text, ingredients, votesNr and
 * ratingNote fields. Each OnGUI call lays the blocks out top to bottom with a running offset and
 * stores the final content height for the next call's scroll view and scrollbar. Dragging and
 * fling scrolling are done by hand by rewriting scrollPoz. A still tap on the author name sets
 * DownloadRecipes.authorId to that author.
 */
using System.Collections.Generic;
using UnityEngine;

public class DetailsPanelScriptText : MonoBehaviour
{
	public GUIStyle textStyle;
	/// <summary>
	/// Preparation text with HTML line breaks already turned into newlines; it is measured with
	/// CalcHeight on each pass to size the scroll content.
	/// </summary>
	public static string text = string.Empty;

	//SCROLLABLE VIEW
	public static Vector2 scrollPoz = Vector2.zero;
	/// <summary>
	/// A divisor, not a point size: the text size is (width + height) / fontSize, so a smaller
	/// value gives larger text.
	/// </summary>
	public int fontSize = 70;
	bool move;
	/// <summary>
	/// Screen y where the current drag started; the offset moves by how far the finger has gone
	/// from it.
	/// </summary>
	float firstHit;
	/// <summary>
	/// Scroll offset at the start of the current drag, so a new drag continues from where the last
	/// drag or fling stopped.
	/// </summary>
	float lastScrollPoz;
	public float left;
	public float top;
	public float width;
	public float height;
	
	float time;
	float distance;
	float firstTimeTouch;
	/// <summary>
	/// Fling speed in pixels per second after a release; while it is nonzero the view keeps
	/// coasting and the speed decays toward 0.
	/// </summary>
	public static float speed = 0f;
	Vector3 firstHitPoz;
	Vector3 lastHitPoz;
	Vector3 finishPoz;

	Texture2D barTexture;
	Texture2D behindBarTexture;
	Texture2D lineTexture;

	Rect barRect;
	public Color barColor;
	public Color behindBarColor;
	public Color lineColor;

	float topBar;
	float heightBar;
	/// <summary>
	/// Content height measured on the previous OnGUI pass; it is 0 until the first layout has run.
	/// </summary>
	float heightScrollView;

	public Font OpenSansRegular;
	public Font OpenSansLightItalic;
	public Texture2D[] ratingTextures;
	public GameObject ratingObj;
	/// <summary>
	/// Pointer positions collected during a drag; the fling distance uses only the last 20 of them.
	/// </summary>
	List <Vector3> positionsOfMouse = new List<Vector3>();
	Rect rectMainView;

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
	public Texture2D	difficultyTexture;	
	public GUIStyle diffucltyTextStyle;
	public GUIStyle titleAuthorStyle;
	public Texture2D timeTexture;
	public static Texture2D authorTexture;

	public static string votesNr;
	public GUIStyle votesNrStyle;
	public GUIStyle authorBoxStyle;

	/// <summary>
	/// -1 means no rating is waiting; any other value becomes a star texture on the next
	/// recipe-panel pass.
	/// </summary>
	public static float ratingNote = -1f;
	//images btns
	public float leftFontSizeIcon;
	public float topFontSizeIcon;
	public float widthFontSizeIcon;
	public float heightFontSizeIcon;
	public Texture2D fontSizeIconTexture;
	public Color colorFontSizeIconTexture;

	Vector2 firstPosTapOnTitle = Vector2.zero;
	Color normalColorTitleAuthor;
	bool wasTapOnTitle;

	public float leftLine;
	public float topLine;
	public float widthLine;
	public float heightLine;
	public Color lineAuthorColor;
	Texture2D lineAuthorTexture;

	public static List<string> ingredients = new List<string>();
	/// <summary>
	/// When true, the author box shows the author's initial over its background instead of staying
	/// empty.
	/// </summary>
	public static bool authorTextureIsNull = false;

	void Start ()
	{	
		//AUTHOR LINE
		lineAuthorTexture = new Texture2D (1, 1);
		lineAuthorTexture.SetPixel (0, 0, lineAuthorColor);
		lineAuthorTexture.Apply ();

		// One-pixel flat-color textures that DrawTexture stretches into bars and divider lines of
		// any size.
		barTexture = new Texture2D (1, 1);
		barTexture.SetPixel (0, 0, barColor);
		barTexture.Apply ();
		behindBarTexture = new Texture2D (1, 1);
		behindBarTexture.SetPixel (0, 0, behindBarColor);
		behindBarTexture.Apply ();
		lineTexture = new Texture2D (1, 1);
		lineTexture.SetPixel (0, 0, lineColor);
		lineTexture.Apply ();
		
		sliderTexture = new Texture2D(1, 1);
		sliderTexture.SetPixel(1,1,sliderColor);
		sliderTexture.Apply();

		//images color
		for (int i = 0; i < fontSizeIconTexture.width; i++) {
			for (int j = 0; j < fontSizeIconTexture.height; j++) {
				
				//color
				colorFontSizeIconTexture = new Color (colorFontSizeIconTexture.r, colorFontSizeIconTexture.g, colorFontSizeIconTexture.b, fontSizeIconTexture.GetPixel (i, j).a);
				fontSizeIconTexture.SetPixel (i, j, colorFontSizeIconTexture);
			}
		}		fontSizeIconTexture.Apply ();

		//HANDLE AUTHOR TITLE:
		normalColorTitleAuthor = titleAuthorStyle.normal.textColor;
	}
	
	void OnGUI ()
	{	
//HANDLE FONT SIZE ICON:
		if (!DetailsLoading.showLoading && NavigationScriptGUI.isOnPanel == "recipe") {
			GUI.depth = -10;
			GUI.DrawTexture (
				new Rect (Screen.width * leftFontSizeIcon, Screen.height * topFontSizeIcon, Screen.width * widthFontSizeIcon, Screen.height * heightFontSizeIcon), fontSizeIconTexture);
		}

//SCROLLABLE VIEW
		if (!DetailsLoading.showLoading && NavigationScriptGUI.isOnPanel == "recipe") {
			GUI.depth = -10;



			// Also used by the drag code below to check whether a touch began inside the text
			// area.
			rectMainView = new Rect (Screen.width*left, Screen.height*top, Screen.width, Screen.height*height);

//DEFINITIA SLIDER BAR
			GUI.skin.horizontalSlider.fixedHeight = Screen.width * heightScrollBar; 
			GUI.skin.horizontalSliderThumb.fixedHeight = Screen.width * heightScrollBar; 
			thumb.fixedWidth = Screen.width * fixedWidthSliderThumb;
			thumb.fixedHeight = Screen.height * fixedHeightSliderThumb;
			GUI.DrawTexture (new Rect (Screen.width* leftSlider, Screen.height * topSlider, Screen.width * widthSlider, Screen.height * heightSlider),
			 sliderTexture);

			// The slider runs from 80 at its left end to 40 at its right; on a 1080 by 1920 screen
			// that takes the text from 3000 / 80 = 37 to 3000 / 40 = 75.
			fontSize = (int)GUI.HorizontalSlider(new Rect (Screen.width* leftScrollBar, Screen.height * topScrollBar, Screen.width * widthScrollBar, Screen.height * heightScrollBar), fontSize, 80f, 40f, new GUIStyle (), thumb);

//DEFINITIA SCROLLVIEW
			scrollPoz = GUI.BeginScrollView(rectMainView, scrollPoz, new Rect(0 , 0, Screen.width * width, heightScrollView));
			
	//GUI INDEXPANEL:
			float recTop = 0;
			//SET Recipe TEXTURE:
			if (recipeTexture != null) {
				// Once any photo has arrived, the first photo replaces recipeTexture as the
				// header, but the header is drawn only while recipeTexture is set.
				if (DetailsImagesGUI.recipePictures.Count > 0) {
					GUI.DrawTexture (new Rect (Screen.width * leftRecText, Screen.height * topRecText, Screen.width * widthRecText, Screen.height * heightRecText), DetailsImagesGUI.recipePictures [0], ScaleMode.ScaleAndCrop);
				} else {
					GUI.DrawTexture (
						new Rect (Screen.width * leftRecText, Screen.height * topRecText, Screen.width * widthRecText, Screen.height * heightRecText), recipeTexture, ScaleMode.ScaleAndCrop);
				}
			}

			// recTop is the running vertical offset inside the scroll view; each block adds its
			// height plus a gap that is a fraction of the screen.
			recTop = recTop + Screen.height * (heightRecText + 0.03f);
			if (ratingTexture != null) {
				GUI.DrawTexture (new Rect (Screen.width * leftRT, recTop, Screen.width * widthRT, Screen.height * heightRT), ratingTexture);
			}

			//NR. VOTURI LABEL

			recTop = recTop + Screen.height * heightRT;

			votesNrStyle.fontSize = (Screen.width + Screen.height) / 50;
			GUI.Label (new Rect (Screen.width * leftRT, recTop, Screen.width * widthRT, Screen.height * heightRT), votesNr, votesNrStyle);
			recTop = recTop + Screen.height * (heightRT + 0.02f);

			diffucltyTextStyle.fontSize = (Screen.width + Screen.height) / 55;
			titleAuthorStyle.fontSize = (Screen.width + Screen.height) / 55;

			//Difficulty texture
			GUI.DrawTexture (new Rect (Screen.width * leftDif, recTop, Screen.width * widthDif, Screen.height * heightDif), difficultyTexture);
			GUI.Label (new Rect (Screen.width * (leftDif + widthDif), recTop + 0.02f * Screen.width, Screen.width * width, Screen.height * heightDif), 
				"Dificultate:\n"+ApplicationManagerGUI.recipes [ApplicationManagerGUI.indexOfRecipeWasPressed].recipe_complexity , diffucltyTextStyle);
			
			recTop = recTop + Screen.height * heightDif;
			//Time texture
			GUI.DrawTexture (new Rect (Screen.width * leftDif, recTop, Screen.width * widthDif, Screen.height * heightDif), timeTexture);
			GUI.Label (new Rect (Screen.width * (leftDif + widthDif), recTop + 0.02f * Screen.width, Screen.width * width, Screen.height * heightDif), 
				"Timp de preparare:\n" + ApplicationManagerGUI.recipes [ApplicationManagerGUI.indexOfRecipeWasPressed].preparation_minutes + " min" , diffucltyTextStyle);
			
			recTop = recTop + Screen.height * heightDif;

			//Author butonul
			authorBoxStyle.fontSize = (Screen.width + Screen.height) / 30;

			authorBoxStyle.normal.background = authorTexture;

			// With authorTextureIsNull set, the box shows the author's first letter in upper case,
			// or nothing when the name is empty; otherwise it shows only the avatar background.
			if (authorTextureIsNull) {
				if (string.IsNullOrEmpty(ApplicationManagerGUI.recipes [ApplicationManagerGUI.indexOfRecipeWasPressed].author)) {
					GUI.Box (new Rect (Screen.width * leftDif, recTop, Screen.width * widthDif, Screen.height * heightDif), 
				 		string.Empty, authorBoxStyle);
				} else {
					GUI.Box (new Rect (Screen.width * leftDif, recTop, Screen.width * widthDif, Screen.height * heightDif), 
					 	ApplicationManagerGUI.recipes [ApplicationManagerGUI.indexOfRecipeWasPressed].author [0].ToString ().ToUpper (), authorBoxStyle);
				}
			} else {
				GUI.Box (new Rect (Screen.width * leftDif, recTop, Screen.width * widthDif, Screen.height * heightDif), 
				 	string.Empty, authorBoxStyle);
			}
			

			//Author nume
			if (Input.GetMouseButtonDown (0)) {
				// Input counts y from the bottom and GUI from the top, so y is flipped;
				// ScreenToGUIPoint then maps the point into the scroll view's coordinates.
				Vector2 vec = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
				vec.y = Screen.height - vec.y;

				// The hit area spans from the avatar box across the full text width, so a tap on
				// the name counts as well.
				Rect rectButtonAuthor = new Rect (Screen.width * leftDif, recTop, Screen.width * width, Screen.height * heightDif);

				if (rectButtonAuthor.Contains(GUIUtility.ScreenToGUIPoint(vec))) {
					firstPosTapOnTitle = Input.mousePosition;
					wasTapOnTitle = true;
				}
			}
		
			//Set the color of buttons:
			if(wasTapOnTitle){
				// Moving more than 2 pixels turns the tap into a scroll and drops the author
				// selection; while the finger holds still, the name fades toward black as press
				// feedback.
				if(Vector2.Distance(firstPosTapOnTitle, Input.mousePosition)>2){
					wasTapOnTitle = false;
				}else{
					titleAuthorStyle.normal.textColor = Color.Lerp (titleAuthorStyle.normal.textColor, Color.black, 2f*Time.deltaTime);
				}
				}else{
				titleAuthorStyle.normal.textColor = Color.Lerp (titleAuthorStyle.normal.textColor, normalColorTitleAuthor, 2f*Time.deltaTime);
			}
			

			// Runs only on a release that follows a still tap: it changes the slogan, stops the
			// DownloadRecipes coroutines and passes the author's id to DownloadRecipes.
			if (Input.GetMouseButtonUp (0) && wasTapOnTitle) {
				ApplicationManagerGUI.slogan = "Retete preparate de\n" + ApplicationManagerGUI.recipes [ApplicationManagerGUI.indexOfRecipeWasPressed].author;
				ApplicationManagerGUI.sloganFontSize = 45;
				GameObject.Find ("Scripts").GetComponent<DownloadRecipes> ().StopAllCoroutines ();
				DownloadRecipes.authorId = ApplicationManagerGUI.recipes [ApplicationManagerGUI.indexOfRecipeWasPressed].author_id;

				wasTapOnTitle = false;
			}

			GUI.Label (new Rect (Screen.width * (leftDif + widthDif + 0.01f), recTop + 0.02f * Screen.width, Screen.width * width, Screen.height * heightDif), 
				ApplicationManagerGUI.recipes [ApplicationManagerGUI.indexOfRecipeWasPressed].author+"\n(toate retetele)", titleAuthorStyle);

			//creez textul cu (toate retetele)
			GUIContent content = new GUIContent();
			content.text = ApplicationManagerGUI.recipes [ApplicationManagerGUI.indexOfRecipeWasPressed].author+"\n(toate retetele)";

			// Underlines just the second line of the label: the line sits below the full two-line
			// height and takes the maximum width of that second line. These public fields are
			// overwritten on each pass.
			leftLine = Screen.width * (leftDif + widthDif + 0.01f);
			topLine = titleAuthorStyle.CalcHeight(content, Screen.width * width);

			content.text = "(toate retetele)";
			float titleNameWidth;
			titleAuthorStyle.CalcMinMaxWidth(content, out titleNameWidth, out widthLine);

			GUI.DrawTexture(new Rect(leftLine, 
				recTop + 0.02f * Screen.width + topLine, 
				widthLine, 
				Screen.height * heightLine), lineAuthorTexture);




			recTop = recTop + Screen.height * (heightDif + 0.05f);
			// Integer division: 3000 / 60 gives 50.
			textStyle.fontSize = ((Screen.width + Screen.height) / fontSize);
			
			textStyle.font = OpenSansRegular;

			content = new GUIContent ();
			content.text = "<b>INGREDIENTE:</b>";
			// Each label is measured at the view width before it is drawn, so wrapped text pushes
			// the later blocks down.
			float textHeight = textStyle.CalcHeight (content, Screen.width * width);
			GUI.Label (new Rect (0, recTop, Screen.width * width, textHeight), "<b>INGREDIENTE:</b>", textStyle);
			recTop = recTop + textHeight + Screen.height * 0.01f;

			GUI.DrawTexture (new Rect (0, recTop, Screen.width * width, Screen.height * 0.004f), lineTexture);

			textStyle.font = OpenSansLightItalic;
			// Each ingredient gets a gap of 2% of the screen height above it, its wrapped height,
			// a 1% gap and a thin divider.
			foreach (string ingredient in ingredients) {
				recTop = recTop + Screen.height * 0.02f;

				content.text = ingredient;
				textHeight = textStyle.CalcHeight (content, Screen.width * width);
				GUI.Label (new Rect (0, recTop, Screen.width * width, textHeight), ingredient, textStyle);
				recTop = recTop + textHeight + Screen.height * 0.01f;
				GUI.DrawTexture (new Rect (0, recTop, Screen.width * width, Screen.height * 0.003f), lineTexture);
			}

			textStyle.font = OpenSansRegular;
			recTop = recTop + Screen.height * 0.04f;
			content.text = "<b>MOD DE PREPARARE:</b>";
			textHeight = textStyle.CalcHeight (content, Screen.width * width);
			GUI.Label (new Rect (0, recTop, Screen.width * width, textHeight), "<b>MOD DE PREPARARE:</b>", textStyle);

			recTop = textHeight + recTop + Screen.height * 0.02f;

			content.text = text;
			textHeight = textStyle.CalcHeight (content, Screen.width * width);

			GUI.Label (new Rect (0, recTop, Screen.width * width, textHeight), text, textStyle);

			recTop = recTop + Screen.height*0.05f;

			// Content height is the offset after the last gap plus the height of the preparation
			// text; the next pass's scroll view and scrollbar use it.
			heightScrollView = recTop + textHeight;

			GUI.EndScrollView();

			heightBar = 0.05f;
			// Maps the offset to the bar's top as a screen fraction. With top 0.2, height 0.6,
			// 2000 px of content and a 1000 px screen, the view is 600 px and the maximum offset
			// is 1400. An offset of 700 then gives 0.2 + 700 * 0.55 / 1400 = 0.475.
			topBar = top + scrollPoz.y*(height -heightBar)/(heightScrollView - Screen.height*height);

			// The scrollbar appears only when the content is taller than the view's share of the
			// screen.
			if (heightScrollView / Screen.height > height) {
				barRect = new Rect (Screen.width * (left + width + 0.02f), Screen.height * topBar, Screen.width * 0.01f, Screen.height * heightBar);

				GUI.DrawTexture (new Rect (Screen.width * (left + width + 0.02f), Screen.height * top, Screen.width * 0.01f, Screen.height * height),
					behindBarTexture);
				GUI.DrawTexture (barRect, barTexture);
			}	
		} else {
			// Leaving the panel or showing the loader cancels any fling.
			speed = 0f;
		}

		//SCROLLVIEW MET
		if (NavigationScriptGUI.isOnPanel == "recipe") {

			// At the top, the drag base goes back to 0, so the next drag starts from there.
			if (scrollPoz.y == 0) {
				lastScrollPoz = 0;
			}

			// A press inside the text area stops any fling and records where and when it started.
			if (Input.GetMouseButtonDown (0)) {
				Vector2 vec = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
				vec.y = Screen.height - vec.y;

				if (rectMainView.Contains(GUIUtility.ScreenToGUIPoint(vec))) {
					speed = 0f;
					move = true;
					firstHit = Input.mousePosition.y;
					firstHitPoz = Input.mousePosition;
					firstTimeTouch = Time.time;
					positionsOfMouse.Clear ();
					positionsOfMouse.Add (firstHitPoz);
				}
			}

			if (move && Input.GetMouseButton (0)) {
				// The offset follows the finger: from a base of 100, raising the finger 50 px
				// gives 150, which shows text further down because screen y grows upward.
				scrollPoz = new Vector2 (0, lastScrollPoz - firstHit + Input.mousePosition.y);
				lastHitPoz = Input.mousePosition;
				positionsOfMouse.Add (lastHitPoz);
			}

			if (Input.GetMouseButtonUp (0) && move ) {
				lastScrollPoz = scrollPoz.y;
				move = false;
				time = Time.time - firstTimeTouch;
				// Distance covers only the last 20 samples when there are more, while the time
				// spans the whole touch; 300 px over 0.5 s gives a speed of 600.
				if (positionsOfMouse.Count > 20) {
					distance = Vector3.Distance (positionsOfMouse [positionsOfMouse.Count - 20], lastHitPoz);
				} else {
					distance = Vector3.Distance (firstHitPoz, lastHitPoz);

				}
				speed = time > 0 ? distance / time : 0;

				// If the finger ended lower than it started, the target lies speed pixels below
				// the offset; otherwise it lies above.
				if (firstHitPoz.y > lastHitPoz.y) {
					finishPoz = new Vector3 (scrollPoz.x, scrollPoz.y - speed, Input.mousePosition.z);
				} else {
					finishPoz = new Vector3 (scrollPoz.x, scrollPoz.y + speed, Input.mousePosition.z);
				}
			}

			if (speed != 0) {
				// Coasts toward finishPoz at speed pixels per second while Lerp decays the speed;
				// lastScrollPoz follows, so a new drag starts from here.
				scrollPoz = Vector3.MoveTowards (scrollPoz, finishPoz, speed * Time.deltaTime);
				lastScrollPoz = scrollPoz.y;
				speed = Mathf.Lerp (speed, 0f, Time.deltaTime);
			}

			// Uses the rating from DownloadRecipeDetails once, then marks it handled with -1.
			if (ratingNote != -1f) {
				Set_Rating (ratingNote);
				ratingNote = -1;
			}

			
		}
	}
	
	/// <summary>
	/// Maps a 0 to 5 rating to one of 11 textures in half-star steps: 3.7 falls in [3.5, 4) and
	/// picks index 7, values below 0.5 take index 0, and 5 or more take index 10, so ratingTextures
	/// needs at least 11 entries.
	/// </summary>
	void Set_Rating (float rating)
	{
		
		if (rating < 0.5f) {
			ratingTexture = ratingTextures [0];
		} else if (rating < 1f) {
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
