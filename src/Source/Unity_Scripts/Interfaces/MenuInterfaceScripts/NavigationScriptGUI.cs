/*
 * Draws and drives the header of the recipe details panel: a back button, the category link, the
 * title, a favorite toggle with a fading message, and three tabs (recipe, images, comments) under
 * a sliding highlight bar. Layout fields are fractions of the screen that Init_Rects_And_Styles
 * turns into pixel rects, and OnGUI reruns it on every pass while the panel is active. The chosen
 * tab is shared through the static isOnPanel string, set either by the tab buttons in OnGUI or by
 * horizontal swipes that Update hands to Check_The_Swipe. Init moves the tabs back to recipe at
 * start and on every disable.
 */
using UnityEngine;

public class NavigationScriptGUI : MonoBehaviour {

	/// <summary>
	/// These static texts are read on every OnGUI pass; imagesText and commentsText appear inside
	/// the second and third tab labels.
	/// </summary>
	public static string titleText = string.Empty;
	public static string categoryText = string.Empty;
	public static string imagesText = "Imagini(0)";
	public static string commentsText = "Comentarii(0)";
	/// <summary>
	/// Holds the current tab: "recipe", "image" or "comments". Check_The_Swipe reacts only to these
	/// three values.
	/// </summary>
	public static string isOnPanel = "recipe";
	/// <summary>
	/// "true" draws the remove icon and "false" draws the add icon; any other value, including the
	/// empty string, hides the favorite button.
	/// </summary>
	public static string isInFavorite = string.Empty;


	/// <summary>
	/// Each left/top/width/height group is a fraction of the screen; for example leftTitle 0.1 on a
	/// 1080-pixel-wide screen puts the title at x = 108.
	/// </summary>
	public float leftTitle;
	public float topTitle;
	public float widthTitle;
	public float heightTitle;
	public GUIStyle titleTextStyle;
	private Rect titleRect;

	
	public float leftCategory;
	public float topCategory;
	public float widthCategory;
	public float heightCategory;
	public GUIStyle categoryTextStyle;
	private Rect categoryTextRect;
	/// <summary>
	/// Holds the pointer position, in Input.mousePosition coordinates, where a press on the
	/// category area began.
	/// </summary>
	private Vector2 firstPosTapOnCategory = Vector2.zero;
	
	public float leftTopBg;
	public float topTopBg;
	public float widthTopBg;
	public float heightTopBg;
	private Rect rectBgTop;
	public Texture2D bgTopTexture;
	
	public float leftBg;
	public float topBg;
	public float widthBg;
	public float heightBg;
	private Rect rectBg;
	public Texture2D bgTexture;

	public float leftRecipeBtn;
	public float topRecipeBtn;
	public float widthRecipeBtn;
	public float heightRecipeBtn;
	private Rect recipeBtnRect;
	public GUIStyle recipeBtnStyle;
	
	public float leftImageBtn;
	public float topImageBtn;
	public float widthImageBtn;
	public float heightImageBtn;
	private Rect imageBtnRect;
	public GUIStyle imageBtnStyle;
	
	public float leftCommentsBtn;
	public float topCommentsBtn;
	public float widthCommentsBtn;
	public float heightCommentsBtn;
	private Rect commentsBtnRect;
	public GUIStyle commentsBtnStyle;

	public float leftBackBtn;
	public float topBackBtn;
	public float widthBackBtn;
	public float heightBackBtn;
	private Rect backBtnRect;
	public GUIStyle backBtnStyle;
	
	/// <summary>
	/// The highlight bar under the active tab. After Init only its x changes, sliding toward
	/// headButtonfutureLeft.
	/// </summary>
	private Rect headButtonRect;
	private Texture2D headButtonTexture;
	public Color headButtonColor;
	/// <summary>
	/// A white 1x1 texture used as the tab button background, so the buttons draw a visible box
	/// before the labels are drawn over them.
	/// </summary>
	private Texture2D defaultBtnTexture;

	private float headButtonfutureLeft;
	/// <summary>
	/// Swipe state: wasTap is set by a press in the recipe area, and firstPozX and lastPoZX are x
	/// positions divided by screen width (0 to 1).
	/// </summary>
	private bool wasTap;
	private float timeStartTapped;
	private float firstPozX;
	private float lastPoZX;
	private bool wasTapOnCategory;
	
	public float leftFavorite;
	public float topFavorite;
	public float widthFavorite;
	public float heightFavorite;
	public Texture2D addToFavoriteTexture;
	public Texture2D removeFromFavoriteTexture;
	public float leftAddToFavMsg;
	public float topAddToFavMsg;
	public float widthAddToFavMsg;
	public float heightAddToFavMsg;
	public GUIStyle addToFavMsgStyle;
	/// <summary>
	/// The favorite message fades up toward alpha 1 and then down to 0; when both flags are false
	/// it stays invisible.
	/// </summary>
	private bool startFadeUp;
	private bool startFadeDown;
	private string addToFavoriteMsg = string.Empty;

	public float leftPanelUp;
	public float topPanelUp;
	public float widthPanelUp;
	public float heightPanelUp;
	public Texture2D panelUpTexture;
	public Color panelUpNewCOlor;

	/// <summary>
	/// The tap area for the category text, in screen fractions; it is tested on its own, separate
	/// from categoryTextRect.
	/// </summary>
	public float leftCategoryTap;
	public float topCategoryTap;
	public float widthCategoryTap;
	public float heightCategoryTap;
	
	private void OnDisable ()
	{
		// Resetting here makes the panel reopen on the recipe tab, with the highlight under it.
		Init ();
	}

	void Start () // Use this for initialization
	{
		// Both 1x1 textures must exist before Init_Rects_And_Styles, which assigns
		// defaultBtnTexture to the tab styles.
		defaultBtnTexture = new Texture2D (1, 1);
		defaultBtnTexture.SetPixel (0, 0, Color.white);
		defaultBtnTexture.Apply ();

		headButtonTexture = new Texture2D (1, 1);
		headButtonTexture.SetPixel (0, 0, headButtonColor);
		headButtonTexture.Apply ();

		// The rects must exist before Init, because Init copies recipeBtnRect into headButtonRect;
		// otherwise the bar would start as an empty zero-size rect.
		Init_Rects_And_Styles ();
		Init ();
	}
	
	void OnGUI ()
	{
		// Nothing is drawn while details are loading; the upper panel image is drawn even when the
		// details panel is closed.
		if (!DetailsLoading.showLoading) {
			GUI.DrawTexture (new Rect (Screen.width * leftPanelUp, Screen.height * topPanelUp, 
					Screen.width * widthPanelUp, Screen.height * heightPanelUp), panelUpTexture);
			
			// GameObject.Find returns only active objects, so the header shows only while the
			// details panel is open. The rects are rebuilt on every pass to follow the current
			// screen size.
			if (GameObject.Find ("details_panel") != null) {
				Init_Rects_And_Styles ();
				// Back closes the panel and clears the favorite state and message. When the header
				// is recommendation, it also flags a return to the home page.
				if (GUI.Button (backBtnRect, string.Empty, backBtnStyle)) {
					if (ApplicationManagerGUI.header == "recommendation") {
						ApplicationManagerGUI.isInHomePage = true;
					}
				
					NavigationScriptGUI.isInFavorite = string.Empty;
					startFadeUp = false;
					startFadeDown = false;
					addToFavMsgStyle.normal.textColor = new Color (1, 1, 1, 0);

					GameObject.Find ("details_panel").SetActive (false);
				}

				// Font sizes scale with the screen; for 1080 + 1920 = 3000 the category font is
				// 3000 / 60 = 50 in integer division.
				categoryTextStyle.fontSize = (Screen.width + Screen.height) / 60; 
				GUI.Label (categoryTextRect, NavigationScriptGUI.categoryText + " (toate retetele)", categoryTextStyle);

				GUI.DrawTexture (rectBgTop, bgTopTexture);
				GUI.DrawTexture (rectBg, bgTexture);
			
				// This overrides the /60 size set in Init_Rects_And_Styles; with 3000 it gives 60.
				titleTextStyle.fontSize = (Screen.width + Screen.height) / 50;
				GUI.Label (titleRect, NavigationScriptGUI.titleText, titleTextStyle);
			
				if (NavigationScriptGUI.isInFavorite == "true") {
					Rect rectFavorite = new Rect (Screen.width * leftFavorite, Screen.height * topFavorite, 
						Screen.width * widthFavorite, Screen.height * heightFavorite);
					GUI.DrawTexture (rectFavorite, removeFromFavoriteTexture);
					// A click clears isInFavorite, which hides the button until it is given "true"
					// or "false" again. The message restarts its fade from alpha 0, and the server
					// call runs as a coroutine on this component.
					if (GUI.Button (rectFavorite, string.Empty, new GUIStyle ())) {
						startFadeUp = true;
						startFadeDown = false;
						addToFavoriteMsg = "Ai sters de la Favorite!";
						NavigationScriptGUI.isInFavorite = string.Empty;
						addToFavMsgStyle.normal.textColor = new Color (1, 1, 1, 0);

						// The recipe is picked by indexOfRecipeWasPressed, so that index must
						// point into recipes while the panel is open.
						StartCoroutine(DownloadRecipes.Remove_From_Favorite(ApplicationManagerGUI.recipes[ApplicationManagerGUI.indexOfRecipeWasPressed].recipe_id));
					}
				
				} else if (NavigationScriptGUI.isInFavorite == "false") {
					Rect rectFavorite = new Rect (Screen.width * leftFavorite, Screen.height * topFavorite, 
						Screen.width * widthFavorite, Screen.height * heightFavorite);
					GUI.DrawTexture (rectFavorite, addToFavoriteTexture);
					if (GUI.Button (rectFavorite, string.Empty, new GUIStyle ())) {
						startFadeUp = true;
						startFadeDown = false;
						addToFavoriteMsg = "Ai adaugat la Favorite!";
						NavigationScriptGUI.isInFavorite = string.Empty;
						addToFavMsgStyle.normal.textColor = new Color (1, 1, 1, 0);
						
						StartCoroutine(DownloadRecipes.Add_To_Favorite(ApplicationManagerGUI.recipes[ApplicationManagerGUI.indexOfRecipeWasPressed].recipe_id));
					}
				}
			
				if (startFadeUp) {
					// Lerp covers a fixed share of the remaining gap on each pass: at a deltaTime
					// of 0.016 the factor is 0.032, so alpha goes from 0 to 0.032 first. Alpha
					// never reaches exactly 1, hence the 0.999 threshold.
					addToFavMsgStyle.normal.textColor = Color.Lerp (addToFavMsgStyle.normal.textColor, new Color (1, 1, 1, 1), 
						2f * Time.deltaTime);
                
					if (addToFavMsgStyle.normal.textColor.a >= 0.999f) { 
						startFadeUp = false;
						startFadeDown = true;
					}
				}
			
				if (startFadeDown) {					
					addToFavMsgStyle.normal.textColor = Color.Lerp (addToFavMsgStyle.normal.textColor, new Color (1, 1, 1, 0), 
						2f * Time.deltaTime);
                
					// The fade-down stops at 0.111 and snaps to fully transparent, instead of
					// approaching 0 without end.
					if (addToFavMsgStyle.normal.textColor.a <= 0.111f) {
						addToFavMsgStyle.normal.textColor = new Color (1, 1, 1, 0); 
						startFadeDown = false;
					}
				}
			
				GUI.Label (new Rect (Screen.width * leftAddToFavMsg, Screen.height * topAddToFavMsg, 
					Screen.width * widthAddToFavMsg, Screen.height * heightAddToFavMsg), addToFavoriteMsg, addToFavMsgStyle);

				Rect categoryTapArea = new Rect (Screen.width * leftCategoryTap, Screen.height * topCategoryTap, 
					Screen.width * widthCategoryTap, Screen.height * heightCategoryTap);
				if (Input.GetMouseButtonDown (0)) {
					Vector2 inputPosTemp = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
					// Input.mousePosition has its origin at the bottom left while GUI rects use
					// the top left, so y is flipped before the hit test.
					inputPosTemp.y = Screen.height - inputPosTemp.y;
					
					if (categoryTapArea.Contains (GUIUtility.ScreenToGUIPoint(inputPosTemp) )) {
						firstPosTapOnCategory = Input.mousePosition;
						wasTapOnCategory = true;
					}
				}

				// While the press stays still, the category text darkens toward black as press
				// feedback; otherwise it drifts back to white.
				if(wasTapOnCategory) {
					if(Vector2.Distance(firstPosTapOnCategory,Input.mousePosition) > 2) {
						wasTapOnCategory = false;
					}
					else {
						categoryTextStyle.normal.textColor = 
									Color.Lerp(categoryTextStyle.normal.textColor,Color.black,2f*Time.deltaTime);
					}
				}
				else {
					categoryTextStyle.normal.textColor= 
									Color.Lerp(categoryTextStyle.normal.textColor,Color.white,2f*Time.deltaTime);
				}

				// Releasing a still press opens that category. The slogan becomes the category
				// name, running DownloadRecipes coroutines are stopped, and categoryId takes the
				// pressed recipe's category.
				if (Input.GetMouseButtonUp (0) && wasTapOnCategory) {
					ApplicationManagerGUI.slogan = NavigationScriptGUI.categoryText;
					ApplicationManagerGUI.sloganFontSize = 30;
					GameObject.Find("Scripts").GetComponent<DownloadRecipes>().StopAllCoroutines();
					DownloadRecipes.categoryId = ApplicationManagerGUI.recipes[ApplicationManagerGUI.indexOfRecipeWasPressed].category_id;
					wasTapOnCategory = false;
				}
				
				addToFavMsgStyle.fontSize = (Screen.width + Screen.height) / 50;
			
				// The else-if chain lets only one tab switch per pass. The chosen tab's text turns
				// white, the others take headButtonColor, and the bar's target moves to its x.
				if (GUI.Button (recipeBtnRect, string.Empty, recipeBtnStyle)) {
					recipeBtnStyle.normal.textColor = Color.white;
					imageBtnStyle.normal.textColor = headButtonColor;
					commentsBtnStyle.normal.textColor = headButtonColor;
                
					headButtonfutureLeft = recipeBtnRect.x;
                
					NavigationScriptGUI.isOnPanel = "recipe";
				
				} else if (GUI.Button (imageBtnRect, string.Empty, imageBtnStyle)) {
					recipeBtnStyle.normal.textColor = headButtonColor;
					imageBtnStyle.normal.textColor = Color.white;
					commentsBtnStyle.normal.textColor = headButtonColor;
                
					headButtonfutureLeft = imageBtnRect.x;
                
					NavigationScriptGUI.isOnPanel = "image";
				
				} else if (GUI.Button (commentsBtnRect, string.Empty, commentsBtnStyle)) { 
					recipeBtnStyle.normal.textColor = headButtonColor;
					imageBtnStyle.normal.textColor = headButtonColor;
					commentsBtnStyle.normal.textColor = Color.white;
                
					headButtonfutureLeft = commentsBtnRect.x;
                
					NavigationScriptGUI.isOnPanel = "comments";
				}
			
				// Draw order matters: the buttons drew white boxes, the bar goes over them, and
				// the backgrounds are then removed so the labels draw only text on top.
				GUI.DrawTexture (headButtonRect, headButtonTexture);
			
				recipeBtnStyle.normal.background = null;
				imageBtnStyle.normal.background = null;
				commentsBtnStyle.normal.background = null;
			
				GUI.Label (recipeBtnRect, "Reteta", recipeBtnStyle);
				GUI.Label (imageBtnRect, NavigationScriptGUI.imagesText, imageBtnStyle);
				GUI.Label (commentsBtnRect, NavigationScriptGUI.commentsText, commentsBtnStyle);

				// The bar slides by 4 * deltaTime of the gap on each pass and snaps once it is
				// within 0.01 pixels, which ends the movement.
				if (headButtonRect.x != headButtonfutureLeft) {
					headButtonRect.x = Mathf.Lerp (headButtonRect.x, headButtonfutureLeft, 4f * Time.deltaTime);
                
					if (Mathf.Abs (headButtonRect.x - headButtonfutureLeft) < 0.01f) {
						headButtonRect.x = headButtonfutureLeft;
					}
				}
			}
		}
	}
	
	void Update () // Update is called once per frame
	{
		// Escape does the same as the back button.
		if(Input.GetKeyUp(KeyCode.Escape)) {
			if (ApplicationManagerGUI.header == "recommendation") {
				ApplicationManagerGUI.isInHomePage = true;
			}
			
			NavigationScriptGUI.isInFavorite = string.Empty;
			startFadeUp = false;
			startFadeDown = false;
			addToFavMsgStyle.normal.textColor = new Color (1, 1, 1, 0);
			
			GameObject.Find ("details_panel").SetActive (false);
		}

		// The swipe area is the band from 25% to 90% of the screen height, measured from the top.
		// x is stored as a fraction, so the 0.2 threshold holds at any resolution.
		if (Input.GetMouseButtonDown (0)) {
			Rect recipeArea = new Rect (0, Screen.height * 0.25f, Screen.width, Screen.height * 0.65f);
			
			Vector2 inputPosTemp = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			inputPosTemp.y = Screen.height - inputPosTemp.y;
			
			if (recipeArea.Contains (inputPosTemp)) {
				wasTap = true;
				timeStartTapped = Time.time;
				firstPozX = Input.mousePosition.x/Screen.width;
			}
		}

		if (wasTap) {
			Check_The_Swipe ();
		}
	}
	
	/// <summary>
	/// Runs each frame while a swipe is tracked; lastPoZX follows the pointer while it is held and
	/// on release.
	/// </summary>
	void Check_The_Swipe ()
	{
		if (Input.GetMouseButton (0) || Input.GetMouseButtonUp (0)) {
			lastPoZX = Input.mousePosition.x/Screen.width;
		}
	
		if (Input.GetMouseButtonUp (0) && wasTap) {
			wasTap = false;
			// A release counts as a swipe only past 20% of the screen width; for example 0.7 to
			// 0.4 is 0.3 to the left. Leftward swipes go recipe to image to comments and rightward
			// swipes go back. A rightward swipe on recipe closes the panel, and a leftward one on
			// comments does nothing.
			if (Mathf.Abs (lastPoZX - firstPozX) > 0.2f) {
				
				if ((NavigationScriptGUI.isOnPanel == "recipe" && lastPoZX < firstPozX) || (NavigationScriptGUI.isOnPanel == "comments" && lastPoZX > firstPozX)) {
					recipeBtnStyle.normal.textColor = headButtonColor;
					imageBtnStyle.normal.textColor = Color.white;
					commentsBtnStyle.normal.textColor = headButtonColor;
				
					headButtonfutureLeft = imageBtnRect.x;
				
					NavigationScriptGUI.isOnPanel = "image";
				} else if (NavigationScriptGUI.isOnPanel == "image" && lastPoZX < firstPozX) { 
					recipeBtnStyle.normal.textColor = headButtonColor;
					imageBtnStyle.normal.textColor = headButtonColor;
					commentsBtnStyle.normal.textColor = Color.white;
				
					headButtonfutureLeft = commentsBtnRect.x;
				
					NavigationScriptGUI.isOnPanel = "comments";
				}
			
				else if (NavigationScriptGUI.isOnPanel == "image" && lastPoZX > firstPozX) { //Left to Right
					recipeBtnStyle.normal.textColor = Color.white;
					imageBtnStyle.normal.textColor = headButtonColor;
					commentsBtnStyle.normal.textColor = headButtonColor;
				
					headButtonfutureLeft = recipeBtnRect.x;
				
					NavigationScriptGUI.isOnPanel = "recipe";
				}
			
				 else if (NavigationScriptGUI.isOnPanel == "recipe" && lastPoZX > firstPozX) {
					if (ApplicationManagerGUI.header == "recommendation") {
						ApplicationManagerGUI.isInHomePage = true;
					}
					
					NavigationScriptGUI.isInFavorite = string.Empty;
					startFadeUp = false;
					startFadeDown = false;
					addToFavMsgStyle.normal.textColor = new Color (1, 1, 1, 0);

					GameObject.Find ("details_panel").SetActive (false);
				}
			}
		}
	
		// This runs after the release test, so a release within 0.5 seconds still counts; holding
		// longer drops the gesture.
		if (Time.time > timeStartTapped + 0.5f) {
			wasTap = false;
		}
	}
	
	/// <summary>
	/// Resets tab colours, the bar target and swipe state. It reads recipeBtnRect, so the rects
	/// must already be computed.
	/// </summary>
	void Init ()
	{
		recipeBtnStyle.normal.textColor = Color.white;
		imageBtnStyle.normal.textColor = headButtonColor;
		commentsBtnStyle.normal.textColor = headButtonColor;
	
		headButtonfutureLeft = recipeBtnRect.x;
		headButtonRect = recipeBtnRect;
	
		timeStartTapped = 0;
		lastPoZX = 0;
		wasTap = false;
	
		NavigationScriptGUI.isOnPanel = "recipe";
	}
	
	/// <summary>
	/// Turns the fraction fields into pixel rects and sets tab fonts; with 3000 as width plus
	/// height, tab fonts are 3000 / 70 = 42. The tab buttons get the white texture back on each
	/// call, because OnGUI clears it before drawing the labels.
	/// </summary>
	void Init_Rects_And_Styles ()
	{
		categoryTextRect = new Rect (Screen.width * leftCategory, Screen.height * topCategory, 
				Screen.width * widthCategory, Screen.height * heightCategory);
		titleRect = new Rect (Screen.width * leftTitle, Screen.height * topTitle, 
				Screen.width * widthTitle, Screen.height * heightTitle);
		titleTextStyle.fontSize = (Screen.width + Screen.height) / 60;
		
		backBtnRect = new Rect (Screen.width * leftBackBtn, Screen.height * topBackBtn, 
				Screen.width * widthBackBtn, Screen.height * heightBackBtn);
		
		rectBgTop = new Rect (Screen.width * leftTopBg, Screen.height * topTopBg, 
				Screen.width * widthTopBg, Screen.height * heightTopBg);
		
		rectBg = new Rect (Screen.width * leftBg, Screen.height * topBg, 
				Screen.width * widthBg, Screen.height * heightBg);
	
		recipeBtnStyle.normal.background = defaultBtnTexture;
		imageBtnStyle.normal.background = defaultBtnTexture;
		commentsBtnStyle.normal.background = defaultBtnTexture;
	
		recipeBtnStyle.fontSize = (Screen.width + Screen.height) / 70;
		imageBtnStyle.fontSize = (Screen.width + Screen.height) / 70;
		commentsBtnStyle.fontSize = (Screen.width + Screen.height) / 70;

		recipeBtnRect = new Rect (Screen.width * leftRecipeBtn, Screen.height * topRecipeBtn, 
				Screen.width * widthRecipeBtn, Screen.height * heightRecipeBtn);
		imageBtnRect = new Rect (Screen.width * leftImageBtn, Screen.height * topImageBtn, 
				Screen.width * widthImageBtn, Screen.height * heightImageBtn);
		commentsBtnRect = new Rect (Screen.width * leftCommentsBtn, Screen.height * topCommentsBtn, 
				Screen.width * widthCommentsBtn, Screen.height * heightCommentsBtn);

	}

}
