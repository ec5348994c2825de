using UnityEngine;

/// <summary>
/// Shows the details panel for one book. It reads static fields set from outside and draws only
/// while showDetailsAboutBook is true.
/// </summary>
public class BooksDetailsScript : MonoBehaviour {

	public static float speed = 0;
	
	// Scroll view position
	public static Vector2 scrollPoz = Vector2.zero;
	
	// Default position and size of scrollview
	public float left;
	public float top;
	public float width;
	public float height;
	
	// Parameters for estimate the speed when the touch was realeased
	private float time;
	private float distance;
	private float firstTimeTouch;
	
	// Vector3 that belongs to mouse position
	private Vector3 firstHitPoz;
	private Vector3 lastHitPoz;
	private Vector3 finishPoz;
	
	// Simple bool for when the mouse was pressed
	private bool move;
	
	// The first hit on screen and the hit after
	private float firstHit;
	
	// The last position of scroll view
	private float lastScrollPoz;
	
	// Temporary variables for bar scroll size
	private float topBar;
	private float heightBar;
	
	// Height of maximum scroll size
	private float heightScrollView;
	
	// List of positions of mouse
	private System.Collections.Generic.List<Vector3> positionsOfMouse = new System.Collections.Generic.List<Vector3>();	
	
	// Colors of bar, behind bar and description box
	public Color barColor;
	public Color behindBarColor;
	
	// Texture of bar
	private Texture2D barTexture;
	
	// Texture behind bar
	private Texture2D behindBarTexture;
	
	// Rect of scroll view
	private Rect rectMainView;
	
	// Rect of bar
	private Rect barRect;

	// Title position 
	public float leftTitle;
	public float topTitle;
	public float widthTitle;
	public float heightTitle;

	public GUIStyle titleTextStyle;
	
	//Title rect for begin
	private Rect titleRect;
	
	// Title text
	public static string titleText;

	// Background position
	public float leftTopBg;
	public float topTopBg;
	public float widthTopBg;
	public float heightTopBg;
	
	// Rect bgrect for begin
	private Rect rectBgTop;
	
	// Background texture
	public Texture2D bgTopTexture;

	public float leftBg;
	public float topBg;
	public float widthBg;
	public float heightBg;
	
	// Rect bgrect for begin
	private Rect rectBg;
	
	// Background texture
	public Texture2D bgTexture;

	// Back Button position 
	public float leftBackBtn;
	public float topBackBtn;
	public float widthBackBtn;
	public float heightBackBtn;
	
	public GUIStyle backBtnStyle;

	// Back Button rect for begin
	private Rect backBtnRect;

	public float leftDownloadBook;
	public float topDownloadBook;
	public float widthDownloadBook;
	public float heightDownloadBook;
	
	public GUIStyle downloadBookStyle;
	
	// Download book rect for begin
	private Rect downloadBookRect;

	
	// Download book URL
	public static string downloadBookURL = "";

	// Show details bool
	public static bool showDetailsAboutBook = false;
	
	public GUIStyle textStyle;

	// Default width and height of texture, other related values to screens.
	public float leftTexture;
	public float topTexture;
	public float widthTexture;
	public float heightTexture;

	// Current texture
	public static Texture2D textureBook;

	private string description = string.Empty;

	void Start()
	{	
		//Create a white pixel scaled at runtime for the bar texture
		barTexture = new Texture2D(1, 1);
		barTexture.SetPixel(0, 0, barColor);
		barTexture.Apply();
		
		//Create a white pixel scaled at runtime for the behindbar texture
		behindBarTexture = new Texture2D (1, 1);
		behindBarTexture.SetPixel (0, 0, behindBarColor);
		behindBarTexture.Apply ();
	}
	
	void OnGUI()
	{
		if(showDetailsAboutBook)
		{
			// Rects are rebuilt on every OnGUI call so they follow changes in screen size or
			// orientation.
			Init_Rects_And_Styles();

			// Draw background
			GUI.DrawTexture(rectBg, bgTexture);

			// Draw Top Background 
			GUI.DrawTexture(rectBgTop, bgTopTexture);
			
			// Draw book title
			GUI.Label(titleRect, titleText, titleTextStyle);

			// Draw book picture
			GUI.DrawTexture(new Rect(Screen.width * leftTexture, Screen.height * topTexture, 
			                         Screen.width * widthTexture, Screen.height * heightTexture), textureBook, ScaleMode.ScaleToFit);

			// Draw download label
			GUI.Label(downloadBookRect, "Descarca cartea!", downloadBookStyle);

			// An empty GUIStyle makes this button invisible. Clicking it opens downloadBookURL.
			// Its rect uses leftBg for x and fixed fractions (0.8, 0.9, 0.08) rather than the
			// download label's fields, so moving the label does not move the clickable area.
			if(GUI.Button(new Rect(Screen.width * leftBg, Screen.height * 0.8f, Screen.width * 0.9f, Screen.height * 0.08f), "", new GUIStyle()))
			{
				Application.OpenURL(downloadBookURL);
			}

			// Back button
			if(GUI.Button(backBtnRect, "", backBtnStyle))
			{
				// Clearing the flag hides the whole panel from the next OnGUI call.
				showDetailsAboutBook = false;
			}
		}
	}

	/// <summary>
	/// Every position field is a fraction of the screen. For example, leftTitle 0.1 on a 1080 px
	/// wide screen gives x = 108.
	/// </summary>
	private void Init_Rects_And_Styles()
	{
		titleRect = new Rect (Screen.width * leftTitle, Screen.height * topTitle, Screen.width * widthTitle, Screen.height * heightTitle);
		// Font sizes scale with width + height using integer division. On 1080x1920 the sum is
		// 3000, giving a title size of 50, a download label of 100 and body text of 60.
		titleTextStyle.fontSize = (Screen.width + Screen.height) / 60;
		
		// Back Button rect
		backBtnRect = new Rect(Screen.width * leftBackBtn, Screen.height * topBackBtn, 
		                       Screen.width * widthBackBtn, Screen.height * heightBackBtn);
		
		rectBgTop = new Rect (Screen.width * leftTopBg, Screen.height * topTopBg, Screen.width * widthTopBg, Screen.height * heightTopBg);			
		rectBg = new Rect (Screen.width * leftBg, Screen.height * topBg, Screen.width * widthBg, Screen.height * heightBg);			

		downloadBookRect = new Rect(Screen.width * leftDownloadBook, Screen.height * topDownloadBook, Screen.width * widthDownloadBook, Screen.height * heightDownloadBook);			
		downloadBookStyle.fontSize =(Screen.width + Screen.height) / 30;
		textStyle.fontSize =(Screen.width + Screen.height) / 50;
	}	
}
