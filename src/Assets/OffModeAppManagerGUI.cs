using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws the scrollable list of recipe cards, scrolls it by drag and fling, and opens the details
/// panels when a card is tapped. Each card takes half the screen height.
/// </summary>
public class OffModeAppManagerGUI : MonoBehaviour
{
	/// <summary>
	/// Static, so the other off-mode panels read the same list that this class draws.
	/// </summary>
	public static List<Recipe> recipes = new List<Recipe> (); //all the recipes from a gsa file

	//rect used to position the panel all together
	public float left;
	public float top;
	public float width;
	public float height;

	public float leftPanel;
	public float topPanel;
	public float widhtPanel;
	public float heightPanel;

	public GUIStyle bgPanelStyle;

	public float leftRecipePicture;
	public float topRecipePicture;
	public float widthRecipePicture;
	public float heightRecipePicture;

	//recipe title things
	public GUIStyle recipeTitleStyle;
	public float leftRecipeTitle;
	public float topRecipeTitle;
	public float widthRecipeTitle;
	public float heightRecipeTitle;
	public float titleTextSize;

	//variables for scrolling
	public static Vector2 scrollPoz = Vector2.zero;
	private List<Vector3> positionsOfMouse = new List<Vector3> (); //a variable used to know the last portion of the recorded mouse positions
	private Rect rectMainView; //rect which identifies the catch area for the touch
	/// <summary>
	/// Set only after BeginScrollView has used it, so the scroll view always gets the height from
	/// the previous OnGUI call. On the very first call it is 0.
	/// </summary>
	private float heightScrollView; //height calculated as the sum of the card's height and dimensions
	private float time; //time from the current touch on the recipes area
	private float distance; //distance from the current touch on the recipes area
	/// <summary>
	/// Static and shared with other classes. Here it is set on release and decays while the list
	/// coasts.
	/// </summary>
	public static float speed = 0; //speed of the touch movement
	private float firstTimeTouch; //first time touched on the recipes area
	private Vector3 firstHitPoz; //first position hitted on the recipes area
	private Vector3 lastHitPoz; //last position hitted on the recipes area
	private Vector3 finishPoz; //finish position where the card will continue the movement
	private bool move; //variable that allows the movement of the cards
	private float lastScrollPoz; //the last scroll posiion
	private float firstHit; //first hitted point
	private float topBar = 0;
	private float heightBar = 0;
	private Texture2D behindBarTexture;
	private Texture2D barTexture;
	public Color behindBarColor;
	public Color barColor;

	private Rect rectToScroll; //rect in which the movement is detected
	private bool buttonWasPressed; //variable that allows the choice to go on the details panel
	/// <summary>
	/// OnGUI runs several times per frame, and GetMouseButtonDown stays true for the whole frame.
	/// This flag stops one press from being handled again until the button is released.
	/// </summary>
	private bool wasClick; //this variable check if the recipes card was clicked or not, helps to delay maybe the second click
	private float timeWhenButtonWasPressed; //time when button was pressed

	//details panel things
	public static bool isOnDetailsPanel = false;
	public static int indexOfRecipeWasPressed;

	public static string slogan = "Retetele tale favorite";
	public static int sloganFontSize = 30;

	public float leftLogo;
	public float topLogo;
	public float widthLogo;
	public float heightLogo;
	public Texture2D logoTexture;

	public float leftSlogan;
	public float topSlogan;
	public float widthSlogan;
	public float heightSlogan;
	public GUIStyle textSloganStyle;

	public AudioSource tapSound;

	// Use this for initialization
	void Start ()
	{
		//scrolling initialization
		rectToScroll = new Rect (Screen.width * left, Screen.height * top, Screen.width * width, Screen.height * height);

		// A 1x1 texture that DrawTexture stretches into a solid colour block. Apply is needed or
		// SetPixel never reaches the GPU.
		behindBarTexture = new Texture2D (1, 1);
		behindBarTexture.SetPixel (0, 0, behindBarColor);
		behindBarTexture.Apply ();

		barTexture = new Texture2D (1, 1);
		barTexture.SetPixel (0, 0, barColor);
		barTexture.Apply ();
	}



	void OnGUI ()
	{
		// Hides the built-in scrollbars by removing their background and size. Scrolling is driven
		// by the touch code below, and a custom bar is drawn instead.
		GUI.skin.horizontalScrollbar.normal.background = null;
		GUI.skin.horizontalScrollbarThumb.normal.background = null;
		GUI.skin.horizontalScrollbar.fixedWidth = 0;
		GUI.skin.horizontalScrollbar.fixedHeight = 0;
		GUI.skin.horizontalScrollbarThumb.fixedWidth = 0;
		GUI.skin.horizontalScrollbarThumb.fixedHeight = 0;

		GUI.skin.verticalScrollbar.normal.background = null;
		GUI.skin.verticalScrollbarThumb.normal.background = null;
		GUI.skin.verticalScrollbar.fixedWidth = 0;
		GUI.skin.verticalScrollbar.fixedHeight = 0;
		GUI.skin.verticalScrollbarThumb.fixedWidth = 0;
		GUI.skin.verticalScrollbarThumb.fixedHeight = 0;

		GUI.DrawTexture (new Rect (Screen.width * leftLogo, Screen.height * topLogo, Screen.width * widthLogo, Screen.height * heightLogo), logoTexture);


		//max rect area in which the recipes can up or down
		rectMainView = new Rect (Screen.width * left, Screen.height * top, Screen.width * width, Screen.height * height);

		if (!isOnDetailsPanel) {
			// Integer division, so the font scales with the screen. Example: 1080 + 1920 = 3000,
			// and 3000 / 30 gives size 100.
			textSloganStyle.fontSize = (Screen.width + Screen.height) / sloganFontSize;
			GUI.Label (new Rect (Screen.width * leftSlogan, Screen.height * topSlogan, Screen.width * widthSlogan, Screen.height * heightSlogan), slogan, textSloganStyle);

			//the scroll view where the recipes will be placed
			scrollPoz = GUI.BeginScrollView (rectMainView, scrollPoz, new Rect (0f, 0f, Screen.width * width, heightScrollView + Screen.height * 0.07f), false, false);

			//adjust the title's text depending on the screen resolution
			recipeTitleStyle.fontSize = (int)((Screen.height + Screen.width) / titleTextSize);
		
			//calculate the scroll view height
			heightScrollView = recipes.Count * (Screen.height * 0.5f);

			// Only a window of at most 5 cards is drawn. Every half screen scrolled moves the
			// window down by one card.
			int endIndex = recipes.Count < 3 ? recipes.Count : 3;
			// Integer math. Example: with Screen.height 1000 and scroll 2600, 2 * 2600 / 1000 = 5,
			// so endIndex is 8 and startIndex is 3.
			endIndex += 2 * (int)scrollPoz.y / Screen.height;
			endIndex = endIndex > recipes.Count ? recipes.Count : endIndex;
			int startIndex = endIndex < 5 ? 0 : endIndex - 5;
			// Cards before startIndex are skipped, so drawing starts at their combined height.
			// Example: 3 * 500 = 1500.
			float distanceToTheFirstRow = startIndex * Screen.height * 0.5f;

			//this is a computed variable only to help control the onMouse movements
			rectToScroll = new Rect (Screen.width * left, Screen.height * top, Screen.width * width, Screen.height * height);
			Rect rectToScrollWithOffset = new Rect (rectToScroll);
			// Points taken inside the scroll view are in content coordinates, so the hit rect is
			// moved down by the scroll offset before comparing.
			rectToScrollWithOffset.y = rectToScrollWithOffset.y + scrollPoz.y - Screen.height * 0.2f;

			bool newClick = false; //if in a frame the user puched in rectToScroll set this variable

			for (int i = startIndex; i < endIndex; i++) {
				//compute the area of the panel
				Rect rectPanel = new Rect (Screen.width * leftPanel, Screen.height * topPanel + distanceToTheFirstRow, Screen.width * widhtPanel, Screen.height * heightPanel);
				//if mouse down is reached in area to scroll tell that the button was pressed
				if (Input.GetMouseButtonDown (0) && wasClick == false) {
					// Set for every visible card. wasClick is changed only after the loop so that
					// every card is tested in this pass.
					newClick = true;

					Vector2 hit = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
					hit.y = Screen.height - hit.y;
					if (rectToScrollWithOffset.Contains (GUIUtility.ScreenToGUIPoint (hit)) && rectPanel.Contains (GUIUtility.ScreenToGUIPoint (hit))) {
						buttonWasPressed = true;
						timeWhenButtonWasPressed = Time.time;
						indexOfRecipeWasPressed = i;
					}
				}

				GUI.DrawTexture (rectPanel, bgPanelStyle.normal.background);



				GUIContent helper = new GUIContent ();

				helper.text = recipes [i].title;
				float heightWithTitle = recipeTitleStyle.CalcHeight (helper, Screen.width * widthRecipeTitle);

				helper.text = string.Empty;
				float heightWithOutTitle = recipeTitleStyle.CalcHeight (helper, Screen.width * widthRecipeTitle);

				// A ratio above 2 means the title wraps past two lines, so the font shrinks by
				// 1.2. Example: 3000 / 40 = 75 becomes 62.
				if (heightWithTitle / heightWithOutTitle > 2) {
					recipeTitleStyle.fontSize = (int)((Screen.height + Screen.width) / (titleTextSize * 1.2f));
				} else {
					recipeTitleStyle.fontSize = (int)((Screen.height + Screen.width) / titleTextSize);
				}

				//draw the recipe title
				GUI.Label (new Rect (Screen.width * leftRecipeTitle, Screen.height * topRecipeTitle + distanceToTheFirstRow, Screen.width * widthRecipeTitle, Screen.height * heightRecipePicture), recipes [i].title, recipeTitleStyle);

				//draw the recipe texture in panel
				GUI.DrawTexture (new Rect (Screen.width * leftRecipePicture, Screen.height * topRecipePicture + distanceToTheFirstRow, Screen.width * widthRecipePicture, Screen.height * heightRecipePicture), recipes [i].picture, ScaleMode.ScaleToFit);

				// Must match the per-card height used for heightScrollView.
				distanceToTheFirstRow += Screen.height * 0.5f; //calculate distance to the first row of the loop
			}

			if (newClick) {
				wasClick = true;
			}

			//end of the main scroll view which covers all recipes
			GUI.EndScrollView ();

			heightBar = 0.1f;
			// Maps the scroll offset onto the track. At the maximum offset (content height minus
			// view height) the thumb's bottom meets the track's bottom. Example: content 5070 and
			// view 700 give a maximum of 4370, and a scroll of 2185 puts topBar at top + (height -
			// 0.1) / 2.
			topBar = top + (scrollPoz.y * (height - heightBar)) / (heightScrollView + Screen.height * 0.07f - Screen.height * height);
			GUI.DrawTexture (new Rect (Screen.width * (left + width - 0.02f), Screen.height * (top), Screen.width * 0.02f, Screen.height * height), behindBarTexture);
			GUI.DrawTexture (new Rect (Screen.width * (left + width - 0.02f), Screen.height * (topBar), Screen.width * 0.02f, Screen.height * heightBar), barTexture);

			if (scrollPoz.y == 0) {
				// Rebases the drag so the next drag starts from the top when the scroll is at 0.
				lastScrollPoz = 0;
			}

			//manage the touchs from the user in the scroll rect
			if (Input.GetMouseButtonDown (0)) {
				//checks area of touch
				Vector2 holdingMousePoz = Input.mousePosition;
				// mousePosition has its origin at the bottom left and GUI has its origin at the
				// top left, so y is flipped.
				holdingMousePoz.y = Screen.height - holdingMousePoz.y;

				//checks if the touch is inside the scroll area
				if (rectToScroll.Contains (GUIUtility.ScreenToGUIPoint (holdingMousePoz)) == true) {
					speed = 0.0f; //put the current speed to 0
					move = true; //set move to true so we can manipulate the finger movement
					firstHit = Input.mousePosition.y; //first hit point of the user
					firstHitPoz = Input.mousePosition; //first poz hitted
					firstTimeTouch = Time.time; //first time hitted
					positionsOfMouse.Clear (); //clear the variable to take only the last part of the movement
					positionsOfMouse.Add (firstHitPoz);
				}
			}
			//when we move our finger
			if (move && Input.GetMouseButton (0)) {
				// Content follows the finger from where the last drag left it. Example: 300 - 400
				// + 550 = 450.
				scrollPoz = new Vector2 (0, lastScrollPoz - firstHit + Input.mousePosition.y);
				lastHitPoz = Input.mousePosition; //first poz hitted
				positionsOfMouse.Add (lastHitPoz);
			}
			//when we end our movement
			if (Input.GetMouseButtonUp (0)) {

				wasClick = false;

				if (move) {
					lastScrollPoz = scrollPoz.y; //add the last scroll position to the position 
					move = false; //put move to false so we can no longer control with the touch
					time = Time.time - firstTimeTouch; //calculates the time to the last point
					// Distance covers only the last 20 samples (one per OnGUI call), but time
					// covers the whole hold.
					if (positionsOfMouse.Count > 20) {
						distance = Vector3.Distance (positionsOfMouse [positionsOfMouse.Count - 20], lastHitPoz);
					} else {
						distance = Vector3.Distance (firstHitPoz, lastHitPoz);
					}
					// In pixels per second. A zero-length hold gives 0.
					speed = time > 0 ? distance / time : 0; //calculates the speed
					//calculate the finishPoz so it has a movement when we leave the finger
					if (firstHitPoz.y > lastHitPoz.y) {
						// The finger moved down on screen (y grows upward), so the coast continues
						// toward smaller offsets.
						finishPoz = new Vector3 (scrollPoz.x, scrollPoz.y - speed, Input.mousePosition.z);
					} else {
						finishPoz = new Vector3 (scrollPoz.x, scrollPoz.y + speed, Input.mousePosition.z);
					}
				}
			}
			//detect end of press of button and animate if is tap
			if (Input.GetMouseButtonUp (0) && buttonWasPressed == true) {


				buttonWasPressed = false; //set this variable, so we can manage the touch
				// Counts as a tap only if released within 0.2 s of the press and with almost no
				// fling speed.
				if (Time.time - timeWhenButtonWasPressed <= 0.2f && speed < 5) {		
					tapSound.Play ();
					// The detail panels read these static fields. They are all filled before
					// isOnDetailsPanel is set, and once it is set the list stops drawing.
					OffModeNavigationScriptGUI.isOnPanel = "recipe"; //show recipe details panel
					OffModeNavigationScriptGUI.titleText = recipes [indexOfRecipeWasPressed].title;
					OffModeNavigationScriptGUI.categoryText = recipes [indexOfRecipeWasPressed].category;
					OffModeNavigationScriptGUI.imagesText = "Imagini(" + recipes [indexOfRecipeWasPressed].imagesRecipe.Count + ")";
					OffModeNavigationScriptGUI.commentsText = "Comentarii(" + recipes [indexOfRecipeWasPressed].comments.Count + ")";

					OffModeDetailsText.text = recipes [indexOfRecipeWasPressed].description;
					OffModeDetailsText.ingredients = recipes [indexOfRecipeWasPressed].ingredients;
					// The rating is stored as text.
					OffModeDetailsText.ratingNote = float.Parse (recipes [indexOfRecipeWasPressed].rating);
					OffModeDetailsText.recipeTexture = recipes [indexOfRecipeWasPressed].picture;
					OffModeDetailsText.authorTexture = recipes [indexOfRecipeWasPressed].author_avatar_picture;
					OffModeDetailsText.votesNr = recipes [indexOfRecipeWasPressed].votes_no;
					// Each detail view opens at its top.
					OffModeDetailsText.scrollPoz = Vector2.zero;

					OffModeImagesGUI.recipePictures = recipes [indexOfRecipeWasPressed].imagesRecipe;
					OffModeImagesGUI.indexImage = 0;

					OffModeComments.comments = recipes [indexOfRecipeWasPressed].comments;
					OffModeComments.scrollPosition = Vector2.zero;

					isOnDetailsPanel = true;
				}
			}
			//move the scroll view with the remaining speed
			if (speed != 0) {
				// Moves speed * deltaTime pixels toward finishPoz. Only x and y are kept when the
				// result goes back to a Vector2.
				scrollPoz = Vector3.MoveTowards (scrollPoz, finishPoz, speed * Time.deltaTime); //move our movement to the finish position
				lastScrollPoz = scrollPoz.y; //save the scroll y
				// Cuts speed by the factor (1 - deltaTime) on each OnGUI call. Example: 1000 at
				// deltaTime 0.02 becomes 980.
				speed = Mathf.Lerp (speed, 0, Time.deltaTime); //lerp the speed of the scrolling , a deceleration
			}
		}
	}
}
