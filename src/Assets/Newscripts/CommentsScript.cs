using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws the shared static comments list in a hand-made drag scroll view while the navigation panel
/// is "comments".
/// </summary>
public class CommentsScript : MonoBehaviour {
	
	public static System.Collections.Generic.List<Comment> comments = new System.Collections.Generic.List<Comment>();

	public static bool showComments = false;
	
	// Boolean for show GUI or not
	private bool showGUI;
	
	// Style of box and box's label
	public GUIStyle boxStyle, boxStyleNameAndDate;
	
	// Scroll view position
	private Vector2 scrollPosition;
	
	// Default position and size of scrollview
	public float left;
	public float top;
	public float width;
	public float height;

	// Height of maximum scroll size
	private float heightScrollView;
	
	// Colors of box and name&date box
	public Color boxColor, boxNameAndDateColor;
	
	// Box textures
	private Texture2D boxTexture, boxNameAndDateTexture;
	
	// Simple bool for when the mouse was pressed
	private bool move;
	
	// The first hit on screen and the hit after
	private float firstHit;
	
	// The last position of scroll view
	private float lastScrollPoz;
	
	// Texture of bar
	private Texture2D barTexture;
	
	// Texture behind bar
	private Texture2D behindBarTexture;

	private Texture2D lineTexture;
	
	// Rect of bar
	private Rect barRect;
	
	// Colors of bar, behind bar and description box
	public Color barColor, behindBarColor, lineColor;
	
	// Temporary variables for bar scroll size
	private float topBar, heightBar;
	
	// Parameters for estimate the speed when the touch was realeased
	private float time;
	private float distance;
	private float speed;
	private float firstTimeTouch;
	
	// Vector3 that belongs to mouse position
	private Vector3 firstHitPoz;
	private Vector3 lastHitPoz;
	private Vector3 finishPoz;
	
	// List of positions of mouse
	private System.Collections.Generic.List<Vector3> positionsOfMouse = new System.Collections.Generic.List<Vector3>();
	
	// Rect of scroll view
	private Rect rectMainView;

	public GUIStyle boxAvatarTexture;

	public static bool downloadAvatars = false;

	public List<Color> colors = new List<Color>();

	void Start()
	{
		// Create a white pixel scaled at runtime for the box texture
		boxTexture = new Texture2D (1, 1);
		boxTexture.SetPixel (0, 0, boxColor);
		boxTexture.Apply ();
		
		// Create a white pixel scaled at runtime for the box texture
		boxNameAndDateTexture = new Texture2D (1, 1);
		boxNameAndDateTexture.SetPixel (0, 0, boxNameAndDateColor);
		boxNameAndDateTexture.Apply ();
		
		//Create a white pixel scaled at runtime for the bar texture
		barTexture = new Texture2D(1, 1);
		barTexture.SetPixel(0, 0, barColor);
		barTexture.Apply();
		
		//Create a white pixel scaled at runtime for the behindbar texture
		behindBarTexture = new Texture2D (1, 1);
		behindBarTexture.SetPixel (0, 0, behindBarColor);
		behindBarTexture.Apply ();
		
		//Create a gray pixel scaled at runtime for the line texture
		lineTexture = new Texture2D (1, 1);
		lineTexture.SetPixel (0, 0, lineColor);
		lineTexture.Apply ();
	}
	
	// Do or NOT GUI
	void OnGUI()
	{	
		if(NavigationScriptGUI.isOnPanel == "comments")
		{
			GUI.depth = -10;
			
			// The viewport is always the full screen width, while the content width uses the width
			// field.
			rectMainView = new Rect (Screen.width * left, Screen.height * top, Screen.width, Screen.height * height);
			scrollPosition = GUI.BeginScrollView (rectMainView, scrollPosition, 
			                                      new Rect (0, 0, Screen.width * width, heightScrollView));
			
			boxStyle.fontSize = (Screen.width + Screen.height) / 50;
			boxStyleNameAndDate.fontSize = (Screen.width + Screen.height) / 70;

			// size is the running y offset inside the scroll content, and ends up as the total
			// content height.
			float size = 0;
			
			foreach(Comment comment in comments)
			{	
				boxAvatarTexture.normal.background = comment.avatar;
				boxAvatarTexture.fontSize = (Screen.width + Screen.height) / 40;

				if(comment.avatarURLisNull == true)
				{
					if(!string.IsNullOrEmpty(comment.name))
					{
						GUI.Box(new Rect(0, size + 0.005f * Screen.height, Screen.width * 0.11f, Screen.height * 0.06f), comment.name[0].ToString().ToUpper(), 
					        boxAvatarTexture);
					}
					else 
					{
						GUI.Box(new Rect(0, size + 0.005f * Screen.height, Screen.width * 0.11f, Screen.height * 0.06f), "", 
						        boxAvatarTexture);
					}
				}
				else 
				{
					GUI.Box(new Rect(0, size + 0.005f * Screen.height, Screen.width * 0.11f, Screen.height * 0.06f), "", 
						        boxAvatarTexture);
				}
				
				GUIContent label = new GUIContent ();
				label.text = comment.text;
				// Heights are measured at 0.68 of screen width, the same width the labels use, so
				// text wraps exactly as measured.
				float height = boxStyle.CalcHeight (label, Screen.width * 0.68f);
				
				label.text = comment.name + ", " + comment.date;
				float heightBox = boxStyleNameAndDate.CalcHeight(label, Screen.width * 0.68f);
				
				GUI.Label(new Rect(Screen.width * 0.13f, size, 
				                      Screen.width * 0.68f, heightBox), 
				          label.text, boxStyleNameAndDate);
				
				// One comment takes the name/date height, a 0.003 gap, a 0.003 line, the text,
				// then a 0.05 gap. On a 1000 px tall screen with heightBox 30 and text 60, that is
				// 30+3+3+60+50 = 146 px.
				size += heightBox + Screen.height * 0.003f;
				
				GUI.DrawTexture(new Rect(Screen.width * 0.13f, size, 
				                     Screen.width * 0.68f, Screen.height * 0.003f), 
				                lineTexture);

				size += Screen.height * 0.003f;
				
				GUI.Label(new Rect(Screen.width * 0.13f, size, 
				                   Screen.width * 0.68f, height), 
				          comment.text, boxStyle);

				size += Screen.height * 0.05f + height;
			}
			
			// Trims part of the gap left after the last comment.
			heightScrollView = size - Screen.height * 0.03f;
			
			GUI.EndScrollView();
			
			heightBar = 0.05f;
			
			// Position to Y bar
			topBar = top + scrollPosition.y * (height - heightBar) / (heightScrollView - Screen.height * height);

			// Size, position of scroll bar.		
			if(heightScrollView / Screen.height > height)
			{
				barRect = new Rect(Screen.width * (left + width + 0.02f), Screen.height * topBar, Screen.width * 0.01f, 
			                       Screen.height * heightBar);
				
				GUI.DrawTexture(new Rect(Screen.width * (left + width + 0.02f), Screen.height * top, 
				                         Screen.width * 0.01f, Screen.height * height), behindBarTexture);
				
				GUI.DrawTexture(barRect, barTexture);
			}
		}
		else 
		{
			// Leaving the panel stops any inertial scrolling.
			speed = 0;
		}

		if(showComments)
		{
			foreach(Comment comment in comments)
			{
				// Newlines are stripped once each time showComments is raised, and the flag is
				// then cleared.
				comment.text = comment.text.Replace("\n", string.Empty);
			}

			showComments = false;
		}
		
		if(GameObject.Find("COMMENTS_PANEL") != null && comments.Count > 0)
		{
			showGUI = true;
		}
		else 
		{
			showGUI = false;
		}

		// The scroll resets whenever no details_panel object exists.
		if(scrollPosition.y != 0 && GameObject.Find("details_panel") == null)
		{
			scrollPosition = Vector2.zero;
		}
		
		if (NavigationScriptGUI.isOnPanel == "comments")
		{			
			if(scrollPosition.y == 0)
			{
				lastScrollPoz = 0;
			}
			if(Input.GetMouseButtonDown(0))
			{
				Vector2 mousePos = Input.mousePosition;
				// Input.mousePosition counts y from the bottom and GUI counts from the top, so y
				// is flipped before the hit test.
				mousePos.y = Screen.height - mousePos.y;

				if(rectMainView.Contains (GUIUtility.ScreenToGUIPoint(mousePos)))
				{					
					move = true;
					speed = 0;
					firstHit = Input.mousePosition.y;
					firstHitPoz = Input.mousePosition;
					firstTimeTouch = Time.time;
					positionsOfMouse.Clear();
					positionsOfMouse.Add(firstHitPoz);
				}
			}
			
			if(move)
			{
				// The content follows the finger: scroll y = lastScrollPoz + (current y -
				// firstHit). Moving the finger up raises the offset.
				scrollPosition = new Vector2(0, lastScrollPoz - firstHit + Input.mousePosition.y);
				lastHitPoz = Input.mousePosition;
				positionsOfMouse.Add(lastHitPoz);
			}	
			
			// Estimate the speed in this frame when mouse move
			if(Input.GetMouseButtonUp(0) && move)
			{
				move = false;
				lastScrollPoz = scrollPosition.y;
				time = Time.time - firstTimeTouch;
				
				// A sample is added on every OnGUI call while dragging. The distance uses the
				// sample 20 back, but the time covers the whole touch. For example, 300 px over
				// 0.5 s gives a speed of 600.
				if(positionsOfMouse.Count > 20)
				{
					distance = Vector3.Distance(positionsOfMouse[positionsOfMouse.Count - 20], lastHitPoz);
				}
				else 
				{
					distance = Vector3.Distance(firstHitPoz, lastHitPoz);
				}
				speed = time > 0 ? distance / time : 0;
				
				// The glide target lies speed pixels further in the drag direction.
				if( firstHitPoz.y > lastHitPoz.y )
				{
					finishPoz = new Vector3(scrollPosition.x, scrollPosition.y - speed, Input.mousePosition.z);
				}
				else 
				{
					finishPoz = new Vector3(scrollPosition.x, scrollPosition.y + speed, Input.mousePosition.z);
				}
			}
			
			if(speed != 0 && move == false)
			{
				// MoveTowards limits each step to speed * deltaTime. The Lerp then decays speed
				// toward 0, so the glide slows and stops.
				scrollPosition = Vector3.MoveTowards(scrollPosition, finishPoz, speed * Time.deltaTime);
				lastScrollPoz = scrollPosition.y;
				
				speed = Mathf.Lerp(speed, 0, Time.deltaTime);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// Avatars are requested once each time the flag is set. colors must not be empty, or
		// indexing it throws.
		if(downloadAvatars == true)
		{
			downloadAvatars = false;

			for(int i=0;i < comments.Count;i++)
			{
				StartCoroutine(comments[i].Download_Avatar(colors[UnityEngine.Random.Range(0, colors.Count)]));
			}
		}
	}
}
