/*
 * Draws a details view with a title, a category label, a back button and three tab buttons, and
 * lets the user switch tabs by clicking or by horizontal swipes. Start builds two one-pixel
 * textures, computes the rects from screen fractions and selects the first tab, and the rects must
 * exist before that selection reads recipeBtnRect. While OffModeAppManagerGUI.isOnDetailsPanel is
 * true, OnGUI rebuilds the rects on each pass, draws the view and slides an indicator under the
 * selected tab. Update records presses and passes them to Check_The_Swipe, and clicks and swipes
 * both set the tab text colors, the indicator's target x and the static isOnPanel string.
 */
using UnityEngine;

public class OffModeNavigationScriptGUI : MonoBehaviour
{

    /// <summary>
    /// Each left/top/width/height group is a fraction of the screen, multiplied by Screen.width or
    /// Screen.height when the rects are built, so 0.5 on a 1280-wide screen gives 640 pixels.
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

    public float leftTopBg;
    public float topTopBg;
    public float widthTopBg;
    public float heightTopBg;
    Rect rectBgTop;
    public Texture2D bgTopTexture;

    public float leftBg;
    public float topBg;
    public float widthBg;
    public float heightBg;
    Rect rectBg;
    public Texture2D bgTexture;

    public float leftRecipeBtn;
    public float topRecipeBtn;
    public float widthRecipeBtn;
    public float heightRecipeBtn;
    Rect recipeBtnRect;
    public GUIStyle recipeBtnStyle;

    public float leftImageBtn;
    public float topImageBtn;
    public float widthImageBtn;
    public float heightImageBtn;
    Rect imageBtnRect;
    public GUIStyle imageBtnStyle;

    public float leftCommentsBtn;
    public float topCommentsBtn;
    public float widthCommentsBtn;
    public float heightCommentsBtn;
    Rect commentsBtnRect;
    public GUIStyle commentsBtnStyle;

    public float leftBackBtn;
    public float topBackBtn;
    public float widthBackBtn;
    public float heightBackBtn;
    Rect backBtnRect;
    public GUIStyle backBtnStyle;

    private Rect headButtonRect;
    private Texture2D headButtonTexture;
    public Color headButtonColor;
  
    private Texture2D defaultBtnTexture;

    /// <summary>
    /// Target x for the indicator rect; OnGUI eases headButtonRect.x toward it.
    /// </summary>
    float headButtonfutureLeft;

    Vector2 firstPosTapOnCategory = Vector2.zero;
    bool wasTap;
    float timeStartTapped;

    /// <summary>
    /// Press and release x positions as fractions of screen width, compared in Check_The_Swipe.
    /// </summary>
    float firstPozX;
    float lastPoZX;

    bool wasTapOnCategory;

    public float leftPanelUp;
    public float topPanelUp;
    public float widthPanelUp;
    public float heightPanelUp;
    public Texture2D panelUpTexture;
    public Color panelUpNewCOlor;

    public float leftCategoryTap;
    public float topCategoryTap;
    public float widthCategoryTap;
    public float heightCategoryTap;

    /// <summary>
    /// Static, so the strings can be changed without a reference to this component; they are read
    /// each time the panel is drawn.
    /// </summary>
    public static string titleText = string.Empty;
    public static string categoryText = string.Empty;
    public static string imagesText = "Imagini(0)";
    public static string commentsText = "Comentarii(0)";

	/// <summary>
	/// Selected tab; the shown code uses only "recipe", "image" and "comments".
	/// </summary>
	public static string isOnPanel = "recipe";

    void Start()
    {
        // White one-pixel texture used as the background of the three tab buttons; it must exist
        // before Init_Rects_And_Styles assigns it.
        defaultBtnTexture = new Texture2D(1, 1);
        defaultBtnTexture.SetPixel(0, 0, Color.white);
        defaultBtnTexture.Apply();

        headButtonTexture = new Texture2D(1, 1);
        headButtonTexture.SetPixel(0, 0, headButtonColor);
        headButtonTexture.Apply();

        Init_Rects_And_Styles();

        Init();
    }

    void OnGUI()
    {
		if (OffModeAppManagerGUI.isOnDetailsPanel) {
						GUI.DrawTexture (new Rect (Screen.width * leftPanelUp, Screen.height * topPanelUp, Screen.width * widthPanelUp, Screen.height * heightPanelUp), panelUpTexture);
						// Rebuilding on every pass keeps the rects and font sizes in step with the
						// current screen size.
						Init_Rects_And_Styles ();

						if (GUI.Button (backBtnRect, string.Empty, backBtnStyle)) {
							OffModeAppManagerGUI.isOnDetailsPanel = false;
						}

						// Integer division: on 1280x720, (1280 + 720) / 60 gives a font size of
						// 33.
						categoryTextStyle.fontSize = (Screen.width + Screen.height) / 60;
						GUI.Label (categoryTextRect, categoryText, categoryTextStyle);

		
						GUI.DrawTexture (rectBgTop, bgTopTexture);
						GUI.DrawTexture (rectBg, bgTexture);

						// Overrides the /60 size set in Init_Rects_And_Styles; on 1280x720 this
						// gives 40.
						titleTextStyle.fontSize = (Screen.width + Screen.height) / 50;
						GUI.Label (titleRect, titleText, titleTextStyle);

						// The else-if chain handles at most one tab per pass; each branch
						// highlights its own tab in white, dims the other two to headButtonColor
						// and moves the indicator target to its own x.
						if (GUI.Button (recipeBtnRect, string.Empty, recipeBtnStyle)) {
							recipeBtnStyle.normal.textColor = Color.white;	
							imageBtnStyle.normal.textColor = headButtonColor;
							commentsBtnStyle.normal.textColor = headButtonColor;

							headButtonfutureLeft = recipeBtnRect.x;
							isOnPanel = "recipe";
						} else if (GUI.Button (imageBtnRect, string.Empty, imageBtnStyle)) {
							recipeBtnStyle.normal.textColor = headButtonColor;	
							imageBtnStyle.normal.textColor = Color.white;
							commentsBtnStyle.normal.textColor = headButtonColor;

							headButtonfutureLeft = imageBtnRect.x;
							isOnPanel = "image";
						} else if (GUI.Button (commentsBtnRect, string.Empty, commentsBtnStyle)) {
							recipeBtnStyle.normal.textColor = headButtonColor;	
							imageBtnStyle.normal.textColor = headButtonColor;
							commentsBtnStyle.normal.textColor = Color.white;
					
							headButtonfutureLeft = commentsBtnRect.x;
							isOnPanel = "comments";
						}

						// Drawn after the buttons and before the labels, so the indicator covers
						// the button backgrounds but sits under the tab text.
						GUI.DrawTexture (headButtonRect, headButtonTexture);

						// The backgrounds are cleared so the labels below draw only text;
						// Init_Rects_And_Styles restores them on the next pass, before the buttons
						// are drawn again.
						recipeBtnStyle.normal.background = null;
						imageBtnStyle.normal.background = null;
						commentsBtnStyle.normal.background = null;

						GUI.Label (recipeBtnRect, "Reteta", recipeBtnStyle);
						GUI.Label (imageBtnRect, imagesText, imageBtnStyle);
						GUI.Label (commentsBtnRect, commentsText, commentsBtnStyle);
			
						#region Lerping the head button
						if (headButtonRect.x != headButtonfutureLeft) {
								// Moves 4 * deltaTime of the remaining distance each pass; from x
								// 100 to a target of 300 with deltaTime 0.02, x becomes 116.
								headButtonRect.x = Mathf.Lerp (headButtonRect.x, headButtonfutureLeft, 4.0f * Time.deltaTime);

								// Lerp only approaches the target, so it is snapped once within
								// 0.01 pixel to end the movement.
								if (Mathf.Abs (headButtonRect.x - headButtonfutureLeft) < 0.01f) {
										headButtonRect.x = headButtonfutureLeft;
								}
						}
						#endregion

				}
    }

    #region Init, Init_Rects_And_Styles

    void Init()
    {
        recipeBtnStyle.normal.textColor = Color.white;
        imageBtnStyle.normal.textColor = headButtonColor;
        commentsBtnStyle.normal.textColor = headButtonColor;

        headButtonfutureLeft = recipeBtnRect.x;
        // Only here does the indicator take its width and height, copied from recipeBtnRect; later
        // rect rebuilds do not resize it.
        headButtonRect = recipeBtnRect;

        timeStartTapped = 0;
        lastPoZX = 0;
        wasTap = false;

		isOnPanel = "recipe";
    }

    void Init_Rects_And_Styles()
    {
        #region init categoryTextRect, titleRect, titleTextStyle, backBtnRect

        categoryTextRect = new Rect(Screen.width * leftCategory, Screen.height * topCategory,
        Screen.width * widthCategory, Screen.height * heightCategory);
        titleRect = new Rect(Screen.width * leftTitle, Screen.height * topTitle, Screen.width * widthTitle, 
            Screen.height * heightTitle);
        titleTextStyle.fontSize = (Screen.width + Screen.height) / 60;
        backBtnRect = new Rect(Screen.width * leftBackBtn, Screen.height * topBackBtn, Screen.width * widthBackBtn,
            Screen.height * heightBackBtn);

        #endregion

        #region init rectBgTop, rectBg

        rectBgTop = new Rect(Screen.width * leftTopBg, Screen.height * topTopBg,
            Screen.width * widthTopBg, Screen.height * heightTopBg);

        rectBg = new Rect(Screen.width * leftBg, Screen.height * topBg,
            Screen.width * widthBg, Screen.height * heightBg);
        #endregion

        #region init styles of buttons
        recipeBtnStyle.normal.background = defaultBtnTexture;
        imageBtnStyle.normal.background = defaultBtnTexture;
        commentsBtnStyle.normal.background = defaultBtnTexture;

        // On 1280x720, (1280 + 720) / 70 gives a font size of 28.
        recipeBtnStyle.fontSize = (Screen.width + Screen.height) / 70;
        imageBtnStyle.fontSize = (Screen.width + Screen.height) / 70;
        commentsBtnStyle.fontSize = (Screen.width + Screen.height) / 70;
        #endregion

        #region init rects of buttons
        recipeBtnRect = new Rect(Screen.width * leftRecipeBtn, Screen.height * topRecipeBtn, Screen.width * widthRecipeBtn, 
            Screen.height * heightRecipeBtn);

        imageBtnRect = new Rect(Screen.width * leftImageBtn, Screen.height * topImageBtn, Screen.width * widthImageBtn,
            Screen.height * heightImageBtn);

        commentsBtnRect = new Rect(Screen.width * leftCommentsBtn, Screen.height * topCommentsBtn, Screen.width * widthCommentsBtn,
            Screen.height * heightCommentsBtn);
        #endregion

    }
    #endregion

    void Update()
    {
        // Escape first closes the details panel; only when the panel is already closed does it
        // load the "Menu" scene.
        if (Input.GetKeyUp(KeyCode.Escape) && OffModeAppManagerGUI.isOnDetailsPanel) {
						OffModeAppManagerGUI.isOnDetailsPanel = false;
		} else if (Input.GetKeyUp (KeyCode.Escape) && !OffModeAppManagerGUI.isOnDetailsPanel) {
						Application.LoadLevel ("Menu");
				}

        if (Input.GetMouseButtonDown(0))
        {
            Vector2 touch = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // Mouse y counts up from the bottom, while GUI rects count down from the top, so it is
            // flipped before the Contains test.
            touch.y = Screen.height - touch.y;

            // Only presses between 25% and 90% of the screen height start a swipe; with a height
            // of 1000, a press at mouse y 800 becomes GUI y 200 and is ignored.
            Rect touchRect = new Rect(0, Screen.height * 0.25f, Screen.width, Screen.height * 0.65f);

            if (touchRect.Contains(touch))
            {
                wasTap = true;
                timeStartTapped = Time.time;
                firstPozX = Input.mousePosition.x / Screen.width;
            }
        }

        if (wasTap)
        {
            Check_The_Swipe();
        }       
    }

    void Check_The_Swipe()
    {
        // Tracks the latest x while the button is held and on the release frame, so the release
        // position is the one compared.
        if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
        {
            lastPoZX = Input.mousePosition.x / Screen.width;
        }

        if (Input.GetMouseButtonUp(0) && wasTap)
        {
            wasTap = false;

            // A swipe must span more than 20% of the screen width; from 0.7 to 0.4 the difference
            // is 0.3, and the leftward move on "recipe" selects "image".
            if (Mathf.Abs(lastPoZX - firstPozX) > 0.2f)
            {
                // A leftward swipe steps to the next tab and a rightward swipe to the previous
                // one; a leftward swipe on "comments" matches no branch and does nothing.
                if ((isOnPanel == "recipe" && lastPoZX < firstPozX) ||
                    (isOnPanel == "comments" && lastPoZX > firstPozX))
                {
                    recipeBtnStyle.normal.textColor = headButtonColor;
                    imageBtnStyle.normal.textColor = Color.white;
                    commentsBtnStyle.normal.textColor = headButtonColor;
                    headButtonfutureLeft = imageBtnRect.x;
                    isOnPanel = "image";
                }
                else if (isOnPanel == "image" && lastPoZX < firstPozX)
                {
                    recipeBtnStyle.normal.textColor = headButtonColor;
                    imageBtnStyle.normal.textColor = headButtonColor;
                    commentsBtnStyle.normal.textColor = Color.white;
                    headButtonfutureLeft = commentsBtnRect.x;
                    isOnPanel = "comments";
                }
                else if (isOnPanel == "image" && lastPoZX > firstPozX)
                {
                    recipeBtnStyle.normal.textColor = Color.white;
                    imageBtnStyle.normal.textColor = headButtonColor;
                    commentsBtnStyle.normal.textColor = headButtonColor;
                    headButtonfutureLeft = recipeBtnRect.x;
                    isOnPanel = "recipe";
                }
				else if (isOnPanel == "recipe" && lastPoZX > firstPozX){
					if(ApplicationManagerGUI.header == "recommendation"){
						ApplicationManagerGUI.isInHomePage = true;
					}
					
					OffModeAppManagerGUI.isOnDetailsPanel = false;
        	}
			}
		}

		
        // Runs after the release check, so a swipe counts only if released within about half a
        // second of the press; holding longer drops it.
        if (Time.time > timeStartTapped + 0.5f)
        {
            wasTap = false;
        }
    }
}
