/*
 * Draws the main screen with Unity's immediate-mode GUI: a five-tab navigation bar, a home page
 * with shortcut buttons, a rotating ad text and a caption, and a vertically scrolling list of
 * recipe or book cards. Tab and home buttons set static state (header, slogan, isInHomePage) and
 * start download coroutines that fill the static recipes list. OnGUI then draws only a window of
 * rows from that list, loading pictures inside the window and destroying them outside it.
 * Scrolling is driven by hand from pointer input with a decaying fling, and a quick tap on a card
 * opens details. Update maps Escape to back or exit.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class ApplicationManagerGUI : MonoBehaviour
{
    //imageView
    public float left, top, width, height;
    /// <summary>
    /// Scroll offset of the card list in pixels; it is static, so it survives the scene reloads
    /// triggered by the home action and is reset to zero explicitly on each navigation.
    /// </summary>
    public static Vector2 scrollPoz = Vector2.zero;
    /// <summary>
    /// Total content height of the scroll view in pixels, recomputed every OnGUI pass as half a
    /// screen height per recipe plus the home-page header height when on the home page.
    /// </summary>
    float heightScrollView;

    //recipePanel 
    public float leftPanel, topPanel, widhtPanel, heightPanel;
    /// <summary>
    /// Its normal background texture is drawn as the card background for every visible recipe row.
    /// </summary>
    public GUIStyle bgPanelStyle;

    //picture
    public float leftRecipePicture, topRecipePicture, widthRecipePicture, heightRecipePicture;
    /// <summary>
    /// Placeholder picture passed to each picture download; pictures equal to it are never
    /// destroyed when rows leave the visible window.
    /// </summary>
    public Texture2D defaultTexture;

    //textPanel
    public static string header = "recommendation";
    /// <summary>
    /// Font size is rescaled per row, so the value set in the inspector is overwritten on each
    /// pass.
    /// </summary>
    public GUIStyle recipeTitleStyle;
    public float leftRecipeTitle, topRecipeTitle, widthRecipeTitle, heightRecipeTitle;
    /// <summary>
    /// Divisor applied to (Screen.width + Screen.height) to get the title font size; e.g. 3000 / 40
    /// gives 75.
    /// </summary>
    public float titleTextSize;

    //bar
    Rect rectMainView;
    /// <summary>
    /// Drag timing and distance used to compute the fling speed when the pointer is released.
    /// </summary>
    float time, distance, firstTimeTouch;
    /// <summary>
    /// First and last pointer positions of a drag in screen pixels; finishPoz is the target scroll
    /// position the fling moves toward.
    /// </summary>
    Vector3 firstHitPoz, lastHitPoz, finishPoz;
    /// <summary>
    /// True while a drag that began inside the scroll area is in progress.
    /// </summary>
    bool move;
    /// <summary>
    /// Scroll offset at the start of the current drag; dragging adds the pointer's vertical travel
    /// to it.
    /// </summary>
    float lastScrollPoz;
    /// <summary>
    /// Screen y of the pointer when the drag began, the origin for measuring drag travel.
    /// </summary>
    float firstHit;
    /// <summary>
    /// Custom scroll bar thumb position and height as fractions of screen height.
    /// </summary>
    float topBar, heightBar;
    /// <summary>
    /// One-pixel textures filled with solid colors in Start and stretched over rectangles when
    /// drawn.
    /// </summary>
    Texture2D behindBarTexture, barTexture;
    public Color behindBarColor, barColor;

    //navigation
    public float topBGNavigation, leftBGNavigation, widthBGNavigation, heightBGNavigation;
    /// <summary>
    /// One-pixel texture in behindBarColor, stretched over the navigation bar background.
    /// </summary>
    Texture2D navigationBGTexture;
    /// <summary>
    /// Tab button styles; their normal backgrounds are also reused as the home page icons.
    /// </summary>
    public GUIStyle homeStyle, searchStyle, favoriteStyle, bookStyle, aboutStyle;

    /// <summary>
    /// Left edges of the five tab buttons as fractions of screen width; each one is also the target
    /// of the sliding highlight when its tab is chosen.
    /// </summary>
    public float startLeftHome, startLeftSearch, startLeftFavorite, startLeftBook, startLeftAbout,
        topButtons, widthButtons, heightButtons;

    /// <summary>
    /// Rectangle of the sliding highlight under the active tab; leftNavigationHead changes at
    /// runtime as it animates.
    /// </summary>
    public float leftNavigationHead, topNavigationHead,
        widthNavigationHead, heightNavigationHead;
    /// <summary>
    /// Target left edge for the highlight; leftNavigationHead eases toward it each OnGUI call while
    /// the two differ.
    /// </summary>
    float futureLeftNavigationHead;
    /// <summary>
    /// One-pixel texture in barColor used for the highlight.
    /// </summary>
    Texture2D navigationHeadTexture;

    //touch
    bool buttonWasPressed = false, wasClick;
    /// <summary>
    /// Set when a press lands on a card; the press counts as a tap only if released within 0.2
    /// seconds.
    /// </summary>
    float timeWhenButtonWasPressed;
    /// <summary>
    /// Index into recipes of the card under the last press, read on release to open that card's
    /// details.
    /// </summary>
    public static int indexOfRecipeWasPressed;

    //search
    public static bool isInHomePage = true;

    //rect for scroll
    Rect rectToScroll;

    //details
    public GameObject DETAILS_PANEL;

    //HomePage
    public float leftLogo, topLogo, widthLogo, heightLogo;
    /// <summary>
    /// Drawn above the list whenever the details panel and book details are both closed.
    /// </summary>
    public Texture2D logoTexture;
    public float leftSlogan, topSlogan, widthSlogan, heightSlogan;
    /// <summary>
    /// Static heading text shown above the list; each navigation action replaces it.
    /// </summary>
    public static string slogan = "Mii de retete pentru tine!";
    public GUIStyle textSloganStyle;
    /// <summary>
    /// Divisor for the slogan font size; a larger value gives smaller text, e.g. 3000 / 35 is about
    /// 85 against 100 at 30.
    /// </summary>
    public static int sloganFontSize = 30;

    /// <summary>
    /// Layout of the three home page shortcut buttons and their icons, as fractions of screen size.
    /// </summary>
    public float leftHomePageBtn, widthHomePageBtn, heightHomePageBtn;
    public float leftHomePageIcons, widthHomePageIcons, heightHomePageIcons;

    /// <summary>
    /// Width and left edge of the ad box as screen fractions; its height comes from the wrapped
    /// text.
    /// </summary>
    public float leftSpace, topSpace, widthSpace, heightSpace;

    public float leftRecommendationText, topRecommendationText,
                 widthRecommendationText, heightRecommndationText;
    public GUIStyle recommendationTextStyle;

    //EXIT
    public float leftMainWindow, topMainWindow, widthMainWindow, heightMainWindow;
    /// <summary>
    /// True while the exit confirmation box is shown; most buttons and pointer handling check it
    /// and do nothing while it is set.
    /// </summary>
    bool pressedExit = false;

    //not exist
    public float leftExist, topExist, widthExist, heightExist;
    /// <summary>
    /// Set when a search returns nothing; the not-found label shows only while it is set and the
    /// list is empty.
    /// </summary>
    public static bool noExist = false;
    public GUIStyle textExistStyle;

    /// <summary>
    /// Assigned the skin's Button style each pass and modified in place, so the change applies to
    /// that shared style.
    /// </summary>
    public GUIStyle butonTempStyle;
    public GUIStyle boxTempStyle;
    /// <summary>
    /// The home page shows a connection notice instead of ads while internet is false.
    /// </summary>
    public Texture2D boxTempTexture;

    //internet
    public static bool internet = true;

    //details panel info
    public List<Color> randomColors;

    //last start index
    int lastStartIndex;

    //page nr
    public static int pageNR = 0;
    bool once;

    //sound
    public AudioSource tapSound;

    //title style
    public GUIStyle buttonsYesNoTempStyle;
    /// <summary>
    /// Rebuilt each pass as a copy of the skin's textArea style, so edits to it do not alter the
    /// skin.
    /// </summary>
    public GUIStyle boxReclameTempStyle;

    /// <summary>
    /// Start lowers the alpha of this skin's box background texture.
    /// </summary>
    public GUISkin skin;

    //adds
    public float leftBtnAddLeft, topBtnAddLeft, widthBtnAddLeft, heightBtnAddLeft;
    /// <summary>
    /// Arrow buttons on either side of the ad box that step through the ads.
    /// </summary>
    public GUIStyle addBtnLeftStyle;

    public float leftBtnAddRight, topBtnAddRight, widthBtnAddRight, heightBtnAddRight;
    public GUIStyle addBtnRightStyle;

    /// <summary>
    /// Creates a texture of the given size and rewrites every pixel with alpha 1 while keeping its
    /// color, then uploads it with Apply.
    /// </summary>
    void Temp_Set_Texture(out Texture2D texture,int width,int height)
    {
        texture = new Texture2D(width, height);
        for (int i = 0; i < texture.width; i++)
        {
            for (int j = 0; j < texture.height; j++)
            {
                var aux = texture.GetPixel(i, j);
                texture.SetPixel(i, j, new Color(aux.r, aux.g, aux.b, 1f));
            }
        }
        texture.Apply();
    }

    /// <summary>
    /// Pointer samples of the current drag; the fling distance is measured over the last 20 of
    /// them.
    /// </summary>
    List<Vector3> positionsOfMouse = new List<Vector3>();

    /// <summary>
    /// Runs once before the first OnGUI: fetches the comment colors from the details panel, starts
    /// the first recommendation download on the DownloadRecipes component, builds the one-pixel
    /// color textures and fades the skin's box background.
    /// </summary>
    void Start()
    {
        randomColors = DETAILS_PANEL.GetComponent<CommentsScript>().colors;
        transform.GetComponent<DownloadRecipes>().StartCoroutine(DownloadRecipes.Download_Recommendation());
        // Initial scroll hit area; OnGUI rebuilds it whenever recipes exist, using the current
        // height fraction.
        rectToScroll = new Rect(Screen.width * left, Screen.height * top, Screen.width * width, Screen.height * height);

        behindBarTexture = new Texture2D(1, 1);
        behindBarTexture.SetPixel(0, 0, behindBarColor);
        behindBarTexture.Apply();

        barTexture = new Texture2D(1, 1);
        barTexture.SetPixel(0, 0, barColor);
        barTexture.Apply();

        //navigation
        navigationBGTexture = new Texture2D(1, 1);
        navigationBGTexture.SetPixel(0, 0, behindBarColor);
        navigationBGTexture.Apply();

        navigationHeadTexture = new Texture2D(1, 1);
        navigationHeadTexture.SetPixel(0, 0, barColor);
        navigationHeadTexture.Apply();
        // Starting with target equal to current keeps the highlight still until a tab is picked.
        futureLeftNavigationHead = leftNavigationHead;
        // The texture is edited in place and returned, so every user of this skin sees the faded
        // box background.
        skin.box.normal.background = Change_Alfa_Texture2D(skin.box.normal.background);
    }

    /// <summary>
    /// Sets alpha to 0.8 on every pixel that is not fully transparent, keeping its color, then
    /// uploads the change; GetPixel and SetPixel need a readable texture.
    /// </summary>
    Texture2D Change_Alfa_Texture2D(Texture2D texture)
    {
        for (int i = 0; i < texture.width; i++)
        {
            for (int j = 0; j < texture.height; j++)
            {
                var aux = texture.GetPixel(i, j);
                if (aux.a != 0f)
                {
                    texture.SetPixel(i, j, new Color(aux.r, aux.g, aux.b, .8f));
                }
            }
        }
        texture.Apply();
        return texture;
    }

    void OnGUI()
    {
        // The "not found" message appears only after an empty search result, and not on the
        // favorite or book tabs, which can be empty on their own.
        if (noExist && recipes.Count == 0 && header != "favorite" && header != "book")
        {
            textExistStyle.fontSize = (Screen.width + Screen.height) / 30;
            GUI.Label(new Rect(Screen.width * leftExist, Screen.height * topExist, Screen.width * widthExist, Screen.height * heightExist), "Reteta cautata nu exista", textExistStyle);
        }

        //show header buttons
        if (!isInHomePage)
        {
            GUI.DrawTexture(new Rect(Screen.width * leftBGNavigation, Screen.height * topBGNavigation, Screen.width * widthBGNavigation, Screen.height * heightBGNavigation), navigationBGTexture);
            GUI.DrawTexture(new Rect(Screen.width * leftNavigationHead, Screen.height * topNavigationHead, Screen.width * widthNavigationHead, Screen.height * heightNavigationHead), navigationHeadTexture);

            // With no items there is nothing to scroll, so any running fling and offset are
            // cleared.
            if (recipes.Count == 0)
            {
                speed = 0f;
                scrollPoz = Vector2.zero;
            }

            // Font size scales with screen size, e.g. (1080 + 1920) / 70 gives 42.
            homeStyle.fontSize = searchStyle.fontSize = favoriteStyle.fontSize = bookStyle.fontSize = aboutStyle.fontSize = (Screen.width + Screen.height) / 70;
            homeStyle.contentOffset = searchStyle.contentOffset = favoriteStyle.contentOffset = bookStyle.contentOffset = aboutStyle.contentOffset = new Vector2(0, Screen.height * 0.02f);

            if (GUI.Button(new Rect(Screen.width * startLeftHome, Screen.height * topButtons, Screen.width * widthButtons, Screen.height * heightButtons), "home", homeStyle))
            {
                // Stops running downloads so their results cannot land after the list has been
                // switched.
                transform.GetComponent<DownloadRecipes>().StopAllCoroutines();
                slogan = "Mii de retete pentru tine!";
                noExist = false;
                isInHomePage = true;
                transform.GetComponent<DownloadRecipes>().StopAllCoroutines();
                speed = 0f;
                scrollPoz = Vector2.zero;
                header = "recommendation";
                SearchGUI.search = false;
                futureLeftNavigationHead = startLeftHome;
                BooksDetailsScript.showDetailsAboutBook = false;
                transform.GetComponent<DownloadRecipes>().StartCoroutine(DownloadRecipes.Download_Recommendation());
                DETAILS_PANEL.SetActive(false);
                NavigationScriptGUI.isInFavorite = string.Empty;
                // Reloads the current scene; the static fields set just above keep their values
                // through the reload.
                Application.LoadLevel(Application.loadedLevel);
            }
            // Search only opens the keyboard and switches mode; unlike the other tabs it neither
            // starts a download nor resets the scroll.
            if (GUI.Button(new Rect(Screen.width * startLeftSearch, Screen.height * topButtons, Screen.width * widthButtons, Screen.height * heightButtons), "caută", searchStyle))
            {                
                slogan = "Mii de retete pentru tine!";
                noExist = false;
                sloganFontSize = 30;
                SearchGUI.openKeyboard = true;
                transform.GetComponent<DownloadRecipes>().StopAllCoroutines();
                header = "search";
                SearchGUI.search = true;
                futureLeftNavigationHead = startLeftSearch;
                SearchGUI.input = "Gaseste o reteta";
                BooksDetailsScript.showDetailsAboutBook = false;
                DETAILS_PANEL.SetActive(false);
                NavigationScriptGUI.isInFavorite = string.Empty;
            }
            if (GUI.Button(new Rect(Screen.width * startLeftFavorite, Screen.height * topButtons, Screen.width * widthButtons, Screen.height * heightButtons), "favorite", favoriteStyle))
            {
                slogan = "Favoritele tale";
                noExist = false;
                sloganFontSize = 30;
                transform.GetComponent<DownloadRecipes>().StopAllCoroutines();
                speed = 0f;
                scrollPoz = Vector2.zero;
                header = "favorite";
                SearchGUI.search = false;
                futureLeftNavigationHead = startLeftFavorite;
                BooksDetailsScript.showDetailsAboutBook = false;
                transform.GetComponent<DownloadRecipes>().StartCoroutine(DownloadRecipes.Download_Favorite(1));
                DETAILS_PANEL.SetActive(false);
                NavigationScriptGUI.isInFavorite = string.Empty;
            }
            if (GUI.Button(new Rect(Screen.width * startLeftBook, Screen.height * topButtons, Screen.width * (widthButtons + 0.02f), Screen.height * heightButtons), "cărți", bookStyle))
            {
                slogan = "Carti de bucate";
                noExist = false;
                sloganFontSize = 30;
                transform.GetComponent<DownloadRecipes>().StopAllCoroutines();
                speed = 0f;
                scrollPoz = Vector2.zero;
                header = "book";
                SearchGUI.search = false;
                futureLeftNavigationHead = startLeftBook;
                BooksDetailsScript.showDetailsAboutBook = false;
                DETAILS_PANEL.SetActive(false);
                transform.GetComponent<DownloadRecipes>().StartCoroutine(DownloadRecipes.Download_Books());
                NavigationScriptGUI.isInFavorite = string.Empty;
            }
            if (GUI.Button(new Rect(Screen.width * startLeftAbout, Screen.height * topButtons, Screen.width * widthButtons, Screen.height * heightButtons), "despre", aboutStyle))
            {
                // The about page shows no list, so recipes are emptied here rather than waiting
                // for a download.
                recipes.Clear();
                slogan = "Despre aplicatia Quavirel";
                noExist = false;
                sloganFontSize = 35;
                transform.GetComponent<DownloadRecipes>().StopAllCoroutines();
                speed = 0f;
                scrollPoz = Vector2.zero;
                header = "about";
                SearchGUI.search = false;
                futureLeftNavigationHead = startLeftAbout;
                DETAILS_PANEL.SetActive(false);
                BooksDetailsScript.showDetailsAboutBook = false;
                NavigationScriptGUI.isInFavorite = string.Empty;
            }
            if (leftNavigationHead != futureLeftNavigationHead)
            {
                // Eases the highlight by a fraction of 4 × deltaTime of the remaining gap on each
                // call, so it slows as it nears the target.
                leftNavigationHead = Mathf.Lerp(leftNavigationHead, futureLeftNavigationHead, 4 * Time.deltaTime);
            }
        }


        // GameObject.Find returns only active objects, so the list and logo are drawn only while
        // the details panel is inactive and no book details are open.
        if (GameObject.Find(DETAILS_PANEL.name) == null && !BooksDetailsScript.showDetailsAboutBook)
        {
            //slogan + logo
            GUI.DrawTexture(new Rect(Screen.width * leftLogo, Screen.height * topLogo, Screen.width * widthLogo, Screen.height * heightLogo), logoTexture);

            // sloganFontSize acts as a divisor, e.g. (1080 + 1920) / 30 = 100.
            textSloganStyle.fontSize = (Screen.width + Screen.height) / sloganFontSize;
            GUI.Label(new Rect(Screen.width * leftSlogan, Screen.height * topSlogan, Screen.width * widthSlogan, Screen.height * heightSlogan), slogan, textSloganStyle);


            rectMainView = new Rect(Screen.width * left, Screen.height * top, Screen.width * width, Screen.height * height);

            //remove scrollBar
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

            // Content height uses heightScrollView from the previous pass, since it is recomputed
            // just below, plus 7% of screen height of bottom padding.
            scrollPoz = GUI.BeginScrollView(rectMainView, scrollPoz, new Rect(0f, 0f, Screen.width * width, heightScrollView + Screen.height * 0.07f), false, false);
            recipeTitleStyle.fontSize = (int)((Screen.height + Screen.width) / titleTextSize);

            // Each recipe row takes half a screen height, matching the startH step at the end of
            // each row.
            heightScrollView = recipes.Count * (Screen.height * 0.5f);
            float startH = 0;
            butonTempStyle = GUI.skin.GetStyle("Button");
            butonTempStyle.alignment = TextAnchor.MiddleLeft;
            butonTempStyle.fontSize = (Screen.height + Screen.width) / 50;
            butonTempStyle.contentOffset = new Vector2(Screen.width * 0.1f, 0);

            boxReclameTempStyle = new GUIStyle(skin.textArea);
            boxReclameTempStyle.alignment = TextAnchor.MiddleCenter;
            boxReclameTempStyle.fontSize = (Screen.width + Screen.height) / 60;
            boxReclameTempStyle.wordWrap = true;

            boxTempStyle = new GUIStyle(skin.GetStyle("Box"));
            boxTempStyle.fontSize = (Screen.width + Screen.height) / 60;
            boxTempStyle.wordWrap = true;

            buttonsYesNoTempStyle = new GUIStyle(skin.GetStyle("Button"));
            buttonsYesNoTempStyle.fontSize = (Screen.width + Screen.height) / 60;

            // The home page puts shortcut buttons, an ad box and a caption above the list; startH
            // and homePageHeight track how far down they reach.
            if (isInHomePage == true)
            {
                float homePageHeight = 0;
                // The home page uses a taller view (0.8 of screen height) than the other pages
                // (0.7077).
                height = 0.8f;

                if (GUI.Button(new Rect(Screen.width * leftHomePageBtn, 0, Screen.width * widthHomePageBtn, Screen.height * heightHomePageBtn), "Caută", butonTempStyle) && !pressedExit)
                {
                    slogan = "Mii de retete pentru tine!";
                    noExist = false;
                    sloganFontSize = 30;
                    SearchGUI.openKeyboard = true;
                    ApplicationManagerGUI.isInHomePage = false;
                    futureLeftNavigationHead = startLeftSearch;
                    SearchGUI.search = true;
                    ApplicationManagerGUI.header = "search";
                }
                GUI.DrawTexture(new Rect(Screen.width * leftHomePageIcons, Screen.height * 0.006f, Screen.width * widthHomePageIcons, Screen.height * heightHomePageIcons), searchStyle.normal.background);

                if (GUI.Button(new Rect(Screen.width * leftHomePageBtn, Screen.height * 0.09f, Screen.width * widthHomePageBtn, Screen.height * heightHomePageBtn), "Rețetele tale favorite", butonTempStyle) && !pressedExit)
                {
                    if (internet)
                    {
                        slogan = "Retetele tale favorite";
                        noExist = false;
                        sloganFontSize = 30;
                        transform.GetComponent<DownloadRecipes>().StopAllCoroutines();
                        isInHomePage = false;
                        speed = 0f;
                        scrollPoz = Vector2.zero;
                        header = "favorite";
                        SearchGUI.search = false;
                        futureLeftNavigationHead = startLeftFavorite;
                        transform.GetComponent<DownloadRecipes>().StartCoroutine(DownloadRecipes.Download_Favorite(1));
                        DETAILS_PANEL.SetActive(false);
                    }
                    else
                    {
                        // Without internet, favorites are shown by loading a separate scene.
                        Application.LoadLevel("OfflineScene");
                    }

                }
                GUI.DrawTexture(new Rect(Screen.width * leftHomePageIcons, Screen.height * 0.1f, Screen.width * widthHomePageIcons, Screen.height * heightHomePageIcons), favoriteStyle.normal.background);

                if (GUI.Button(new Rect(Screen.width * leftHomePageBtn, Screen.height * 0.18f, Screen.width * widthHomePageBtn, Screen.height * heightHomePageBtn), "Cărți de bucate", butonTempStyle) && !pressedExit)
                {
                    slogan = "Carti de bucate";
                    noExist = false;
                    sloganFontSize = 30;
                    isInHomePage = false;
                    transform.GetComponent<DownloadRecipes>().StopAllCoroutines();
                    speed = 0f;
                    scrollPoz = Vector2.zero;
                    header = "book";
                    SearchGUI.search = false;
                    futureLeftNavigationHead = startLeftBook;
                    transform.GetComponent<DownloadRecipes>().StartCoroutine(DownloadRecipes.Download_Books());
                    NavigationScriptGUI.isInFavorite = string.Empty;
                }
                GUI.DrawTexture(new Rect(Screen.width * leftHomePageIcons, Screen.height * 0.195f, Screen.width * widthHomePageIcons, Screen.height * heightHomePageIcons), bookStyle.normal.background);

                // List content on the home page starts 0.3 screen heights down, below the three
                // shortcut buttons.
                startH += Screen.height * 0.3f;
                homePageHeight = Screen.height * 0.22f;
                GUIContent reclame = new GUIContent();
                if (internet)
                {
                    if (DownloadAdds.adds.Count > 0)
                    {
                        reclame = new GUIContent();
                        reclame.text = DownloadAdds.adds[DownloadAdds.index].text;
                        // Box height is the wrapped height of the ad text at the box width, so
                        // long ads grow downward.
                        var add = boxReclameTempStyle.CalcHeight(reclame, Screen.width * widthSpace);

                        GUI.Box(new Rect(Screen.width * leftSpace, startH, Screen.width * widthSpace, add), reclame.text, boxReclameTempStyle);
                        // The invisible button opens the ad link only when no fling is running, so
                        // a release at the end of a scroll does not open it.
                        if (pressedExit == false && speed == 0f && GUI.Button(new Rect(Screen.width * leftSpace, Screen.height * topSpace, Screen.width * widthSpace, add), "", GUIStyle.none) && !pressedExit)
                        {
                            Application.OpenURL(DownloadAdds.adds[DownloadAdds.index].url);
                        }

                        if (GUI.Button(new Rect(Screen.width * leftBtnAddLeft, startH + add / 2f - Screen.height * heightBtnAddLeft / 2f,
                            Screen.width * widthBtnAddLeft, Screen.height * heightBtnAddLeft), string.Empty, addBtnLeftStyle) && !pressedExit)
                        {
                            DownloadAdds.index--;
                            // Stepping left from the first ad wraps to the last, e.g. with 3 ads
                            // index 0 becomes 2.
                            DownloadAdds.index = DownloadAdds.index < 0 ? DownloadAdds.adds.Count - 1 : DownloadAdds.index;
                        }

                        if (GUI.Button(new Rect(Screen.width * leftBtnAddRight, startH + add / 2f - Screen.height * heightBtnAddRight / 2f,
                            Screen.width * widthBtnAddRight, Screen.height * heightBtnAddRight), string.Empty, addBtnRightStyle) && !pressedExit)
                        {
                            DownloadAdds.index++;
                            // Stepping right past the last ad wraps to 0, e.g. with 3 ads index 3
                            // becomes 0.
                            DownloadAdds.index = DownloadAdds.index == DownloadAdds.adds.Count ? 0 : DownloadAdds.index;
                        }


                        startH = startH + add + Screen.height * 0.02f;
                        // homePageHeight collects every piece above the list so the scroll extent
                        // covers them.
                        homePageHeight += add;
                    }
                }
                else
                {
                    DownloadAdds.adds.Clear();
                    reclame = new GUIContent();
                    reclame.text = "Nu aveți acces la Internet, Îl puteți activa pentru accesarea carților de bucate. Rețetele favorite funcționează si offline.";
                    var add = boxReclameTempStyle.CalcHeight(reclame, Screen.width * widthSpace);
                    GUI.Box(new Rect(Screen.width * leftSpace, startH, Screen.width * widthSpace, add), reclame.text, boxReclameTempStyle);
                    startH = startH + add + Screen.height * 0.02f;
                    homePageHeight += add;
                }

                recommendationTextStyle.fontSize = (Screen.width + Screen.height) / 40;
                reclame.text = "Astazi iti recomandam:";
                var heightReclame = recommendationTextStyle.CalcHeight(reclame, Screen.width * widthSpace);
                GUI.Label(new Rect(Screen.width * leftRecommendationText, startH, Screen.width * widthRecommendationText, Screen.height * heightRecommndationText),
                    reclame.text, recommendationTextStyle);

                startH = startH + heightReclame + Screen.height * 0.03f;
                homePageHeight += heightReclame + Screen.height * 0.03f;

                // Adds the home header to the list height computed above.
                heightScrollView += homePageHeight;
            }
            else
            {
                height = 0.7077f;
            }

            if (recipes.Count > 0)
            {
                // Visible window: up to 3 rows at the top, plus 2 more per screen height scrolled;
                // with integer math on a 1000-pixel screen and scrollPoz.y 1500, endIndex = 3 +
                // 3000 / 1000 = 6.
                int endIndex = recipes.Count < 3 ? recipes.Count : 3;
                endIndex += 2 * (int)scrollPoz.y / Screen.height;
                endIndex = endIndex > recipes.Count ? recipes.Count : endIndex;

                // Keeps at most 5 rows before endIndex, e.g. endIndex 6 gives startIndex 1; startH
                // skips the rows above it.
                int startIndex = endIndex < 5 ? 0 : endIndex - 5;

                startH += startIndex * Screen.height * 0.5f;


                rectToScroll = new Rect(Screen.width * left, Screen.height * top, Screen.width * width, Screen.height * height);
                Rect rectToCheck = new Rect(rectToScroll);
                // Moves the viewport rectangle into content coordinates, extended 0.2 screen
                // heights upward, so only presses on a visible part of a card count.
                rectToCheck.y = rectToCheck.y + scrollPoz.y - Screen.height * 0.2f;

                // Page number from the window end, e.g. endIndex 6 gives 1 and endIndex 10 gives
                // 2.
                pageNR = endIndex / 10 + 1;

                bool wasHit = false;
                // Pictures are unloaded only when the window start moves, not on every pass.
                if (lastStartIndex != startIndex)
                {
                    lastStartIndex = startIndex;

                    // Pictures above the window are destroyed and flagged to download again if
                    // their rows scroll back into view.
                    for (int i = 0; i < startIndex; i++)
                    {
                        if (recipes[i].picture != defaultTexture)
                        {
                            GameObject.Destroy(recipes[i].picture);
                            recipes[i].downloadedWasStarted = false;
                        }
                    }

                    // Pictures below the window are destroyed too; the loop stops at the first row
                    // whose download was never started.
                    for (int i = endIndex; i < recipes.Count && recipes[i].downloadedWasStarted; i++)
                    {
                        if (recipes[i].picture != defaultTexture)
                        {
                            GameObject.Destroy(recipes[i].picture);
                            recipes[i].downloadedWasStarted = false;
                        }
                    }
                }


                for (int i = startIndex; i < endIndex; i++)
                {
                    Rect rect = new Rect(Screen.width * leftPanel, Screen.height * topPanel + startH, Screen.width * widhtPanel, Screen.height * heightPanel);

                    // Starts a picture download once per row until the row is unloaded again.
                    if (recipes[i].downloadedWasStarted == false)
                    {
                        StartCoroutine(recipes[i].Download_Picture(defaultTexture, i));
                    }

                    // wasClick blocks a second hit during the same press, since GetMouseButtonDown
                    // stays true for the whole frame while OnGUI can run several times in it.
                    if (!pressedExit && Input.GetMouseButtonDown(0) && !wasClick)
                    {
                        wasHit = true;
                        Vector2 hit = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                        hit.y = Screen.height - hit.y;
                        if (rectToCheck.Contains(GUIUtility.ScreenToGUIPoint(hit)) && rect.Contains(GUIUtility.ScreenToGUIPoint(hit)))
                        {
                            buttonWasPressed = true;
                            timeWhenButtonWasPressed = Time.time;
                            indexOfRecipeWasPressed = i;
                        }
                    }

                    GUI.DrawTexture(rect, bgPanelStyle.normal.background);


                    GUIContent recipeName = new GUIContent();
                    recipeName.text = recipes[i].title;
                    var heightWithTitle = recipeTitleStyle.CalcHeight(recipeName, Screen.width * widthRecipeTitle);
                    recipeName.text = string.Empty;
                    var heightWithOutTitle = recipeTitleStyle.CalcHeight(recipeName, Screen.width * widthRecipeTitle);

                    // A title taller than twice the one-line height gets a font 1.2 times smaller,
                    // e.g. 3000 / 40 = 75 becomes 3000 / 48 = 62.
                    if (heightWithTitle / heightWithOutTitle > 2f)
                    {
                        recipeTitleStyle.fontSize = (int)((Screen.height + Screen.width) / (titleTextSize * 1.2f));
                    }
                    else
                    {
                        recipeTitleStyle.fontSize = (int)((Screen.height + Screen.width) / titleTextSize);
                    }
                    GUI.Label(new Rect(Screen.width * leftRecipeTitle, Screen.height * topRecipeTitle + startH, Screen.width * widthRecipeTitle, Screen.height * heightRecipePicture),
                              recipes[i].title, recipeTitleStyle);

                    Texture2D aux;
                    // A row whose picture is not yet set shows the loading texture.
                    if (recipes[i].picture == null)
                    {
                        aux = LoadingScriptGUI.texture;
                    }
                    else
                    {
                        aux = recipes[i].picture;
                    }

                    GUI.DrawTexture(new Rect(Screen.width * leftRecipePicture, Screen.height * topRecipePicture + startH, Screen.width * widthRecipePicture, Screen.height * heightRecipePicture),
                                    aux, ScaleMode.ScaleToFit);

                    startH += Screen.height * 0.5f;
                }

                // Once any row has seen the press, later passes in this press are ignored until
                // release clears wasClick.
                if (wasHit)
                {
                    wasClick = true;
                }
            }

            GUI.EndScrollView();

            if (header != "about")
            {
                heightBar = 0.1f;
                // Maps the scroll offset to the thumb position: at offset 0 the thumb sits at top,
                // and at full scroll (content height minus view height) it reaches top + height -
                // heightBar.
                topBar = top + scrollPoz.y * (height - heightBar) / (heightScrollView + Screen.height * 0.07f - Screen.height * height);

                GUI.DrawTexture(new Rect(Screen.width * (left + width - .02f), Screen.height * top, Screen.width * .02f,
                                          Screen.height * height), behindBarTexture);

                GUI.DrawTexture(new Rect(Screen.width * (left + width - .02f), Screen.height * topBar, Screen.width * .02f,
                                         Screen.height * heightBar), barTexture);
            }
            if (scrollPoz.y == 0)
            {
                lastScrollPoz = 0;
            }

            if (!pressedExit && Input.GetMouseButtonDown(0))
            {
                Vector2 start = Input.mousePosition;

                start.y = Screen.height - start.y;

                // A press inside the scroll area stops any fling and starts a new drag from this
                // point.
                if (rectToScroll.Contains(GUIUtility.ScreenToGUIPoint(start)))
                {
                    speed = 0f;
                    move = true;
                    firstHit = Input.mousePosition.y;
                    firstHitPoz = Input.mousePosition;

                    firstTimeTouch = Time.time;

                    positionsOfMouse.Clear();
                    positionsOfMouse.Add(firstHitPoz);
                }
            }
            if (move && Input.GetMouseButton(0))
            {
                // Screen y grows upward, so dragging up increases the offset, e.g. last offset
                // 200, first hit 300, current 350 gives 250.
                scrollPoz = new Vector2(0, lastScrollPoz - firstHit + Input.mousePosition.y);
                lastHitPoz = Input.mousePosition;
                positionsOfMouse.Add(lastHitPoz);
            }
            if (!pressedExit && Input.GetMouseButtonUp(0))
            {
                wasClick = false;
                if (move == true)
                {
                    lastScrollPoz = scrollPoz.y;
                    move = false;
                    time = Time.time - firstTimeTouch;

                    // Fling distance uses only the last 20 samples, so a slow start does not
                    // dampen a fast final flick; time still spans the whole touch.
                    if (positionsOfMouse.Count > 20)
                    {
                        distance = Vector3.Distance(positionsOfMouse[positionsOfMouse.Count - 20], lastHitPoz);
                    }
                    else
                    {
                        distance = Vector3.Distance(firstHitPoz, lastHitPoz);
                    }
                    // Speed is pixels per second of the drag, or 0 when the touch took no time.
                    speed = time > 0 ? distance / time : 0;

                    // A finger moving down lowers the offset; the target lies speed pixels past
                    // the current offset in the drag direction.
                    if (firstHitPoz.y > lastHitPoz.y)
                    {
                        finishPoz = new Vector3(scrollPoz.x, scrollPoz.y - speed, Input.mousePosition.z);
                    }
                    else
                    {
                        finishPoz = new Vector3(scrollPoz.x, scrollPoz.y + speed, Input.mousePosition.z);
                    }
                }
                if (buttonWasPressed)
                {
                    buttonWasPressed = false;

                    // A tap needs release within 0.2 seconds and a near-zero fling speed, so
                    // releases after a drag do not open a card.
                    if (Time.time - timeWhenButtonWasPressed <= 0.2f && speed < 5f)
                    {
                        tapSound.Play();
                        // Recipe cards open the details panel after its static fields are cleared;
                        // cards on the book tab fill the book details instead.
                        if (header != "book")
                        {
                            isInHomePage = false;
                            DETAILS_PANEL.SetActive(true);
                            DetailsPanelScriptText.recipeTexture = null;
                            DetailsPanelScriptText.ratingTexture = null;
                            DetailsPanelScriptText.text = string.Empty;
                            DetailsPanelScriptText.ratingNote = -1;
                            DetailsPanelScriptText.ingredients.Clear();
                            DetailsPanelScriptText.speed = 0;
                            DetailsPanelScriptText.recipeTexture = recipes[indexOfRecipeWasPressed].picture;
                            // The author picture download gets one color picked at random from the
                            // details panel's list.
                            StartCoroutine(recipes[indexOfRecipeWasPressed].Download_Author_Picture_For_Details(randomColors[UnityEngine.Random.Range(0, randomColors.Count)]));

                            NavigationScriptGUI.titleText = recipes[indexOfRecipeWasPressed].title;

                            DetailsPanelScriptText.scrollPoz = Vector2.zero;
                            StartCoroutine(DownloadRecipes.Check_If_Is_Already_In_Favorite_List(recipes[indexOfRecipeWasPressed].recipe_id));
                            DownloadRecipeDetails.lastRecipeId = recipes[indexOfRecipeWasPressed].recipe_id;
                        }
                        else
                        {
                            BooksDetailsScript.titleText = recipes[indexOfRecipeWasPressed].title;
                            BooksDetailsScript.downloadBookURL = recipes[indexOfRecipeWasPressed].urlToDownloadBook;
                            BooksDetailsScript.textureBook = recipes[indexOfRecipeWasPressed].picture;
                            BooksDetailsScript.showDetailsAboutBook = true;
                        }
                    }
                }
            }

            // Each pass moves the offset toward the fling target at the current speed, then decays
            // the speed by a fraction of deltaTime toward zero.
            if (speed != 0f)
            {
                scrollPoz = Vector3.MoveTowards(scrollPoz, finishPoz, speed * Time.deltaTime);
                lastScrollPoz = scrollPoz.y;
                speed = Mathf.Lerp(speed, 0, Time.deltaTime);
            }

            // The exit confirmation sits on top of the list; "da" quits the application and "nu"
            // closes the box.
            if (pressedExit)
            {
                GUI.Box(new Rect(Screen.width * leftMainWindow, Screen.height * topMainWindow, Screen.width * widthMainWindow, Screen.height * heightMainWindow),
                    "\nEsti sigur ca vrei sa iesi din aplicatie?", boxTempStyle);

                if (GUI.Button(new Rect(Screen.width * (leftMainWindow + widthMainWindow / 12), Screen.height * (topMainWindow + 0.11f),
                               Screen.width * 0.2f, Screen.height * 0.08f), "da", buttonsYesNoTempStyle))
                {
                    Application.Quit();
                }
                if (GUI.Button(new Rect(Screen.width * (leftMainWindow + (widthMainWindow / 2 + widthMainWindow / 12)), Screen.height * (topMainWindow + 0.11f),
                               Screen.width * 0.2f, Screen.height * 0.08f), "nu", buttonsYesNoTempStyle))
                {
                    pressedExit = false;
                }
            }
        }
    }

    /// <summary>
    /// Shared item list for all tabs; download coroutines fill it and OnGUI reads and changes its
    /// entries' pictures and download flags.
    /// </summary>
    public static List<Recipe> recipes = new List<Recipe>();

    /// <summary>
    /// Escape (also the Android back key) acts only while the details panel is inactive: it closes
    /// book details first, then on the home page asks to exit, and otherwise returns home by
    /// reloading the scene.
    /// </summary>
    void Update()
    {
        if (GameObject.Find("details_panel") == null && Input.GetKeyUp(KeyCode.Escape))
        {
            if (BooksDetailsScript.showDetailsAboutBook == true)
            {
                BooksDetailsScript.showDetailsAboutBook = false;
            }
            else if (isInHomePage)
            {
                pressedExit = true;
            }
            else if (GameObject.Find("details_panel") == null)
            {
                SearchGUI.search = false;
                transform.GetComponent<DownloadRecipes>().StopAllCoroutines();
                speed = 0f;
                scrollPoz = Vector2.zero;
                header = "recommendation";
                futureLeftNavigationHead = startLeftHome;
                transform.GetComponent<DownloadRecipes>().StartCoroutine(DownloadRecipes.Download_Recommendation());
                isInHomePage = true;
                Application.LoadLevel(Application.loadedLevel);
            }
        }
    }

    /// <summary>
    /// Current fling speed in pixels per second; zero means no fling, and navigation actions reset
    /// it because the field is static and survives scene reloads.
    /// </summary>
    public static float speed = 0;
}
