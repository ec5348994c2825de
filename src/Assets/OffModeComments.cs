using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists the comments of the open recipe with an avatar, name and date, and text. It uses the same
/// drag and fling scrolling as the recipe list.
/// </summary>
public class OffModeComments : MonoBehaviour
{
	public static List<Comment> comments = new List<Comment> ();

	public static bool showComments = false;
	bool showGUI;
	public GUIStyle boxStyle;
	public GUIStyle boxStyleNameAndDate;

	public static Vector2 scrollPosition;
	public float left;
	public float top;
	public float width;
	public float height;
	float heightScrollView;

	public Color boxColor;
	Texture2D boxTexture;

	public Color boxNameAndDateColor;
	Texture2D boxNameAndDateTexture;

	bool move;
	float firstHit;
	float lastScrollPoz;

	Texture2D barTexture;
	Texture2D behindBarTexture;
	Texture2D lineTexture;
	Rect barRect;

	public Color barColor;
	public Color behindBarColor;
	public Color lineColor;

	float topBar = 0;
	float heightBar = 0;

	private List<Vector3> positionsOfMouse = new List<Vector3> (); //a variable used to know the last portion of the recorded mouse positions
	private float time; //time from the current touch on the recipes area
	private float distance; //distance from the current touch on the recipes area
	private float speed; //speed of the touch movement
	private float firstTimeTouch; //first time touched on the recipes area
	private Vector3 firstHitPoz; //first position hitted on the recipes area
	private Vector3 lastHitPoz; //last position hitted on the recipes area
	private Vector3 finishPoz; //finish position where the card will continue the movement
	private Rect rectMainView; //rect which identifies the catch area for the touch

	public GUIStyle boxAvatarTexture;

	public List<Color> colors = new List<Color> ();
	// Use this for initialization
	void Start ()
	{
		// Solid colour 1x1 textures. Apply uploads the pixel.
		boxTexture = new Texture2D (1, 1);
		boxTexture.SetPixel (0, 0, boxColor);
		boxTexture.Apply ();

		boxNameAndDateTexture = new Texture2D (1, 1);
		boxNameAndDateTexture.SetPixel (0, 0, boxNameAndDateColor);
		boxNameAndDateTexture.Apply ();

		barTexture = new Texture2D (1, 1);
		barTexture.SetPixel (0, 0, barColor);
		barTexture.Apply ();

		behindBarTexture = new Texture2D (1, 1);
		behindBarTexture.SetPixel (0, 0, behindBarColor);
		behindBarTexture.Apply ();

		lineTexture = new Texture2D (1, 1);
		lineTexture.SetPixel (0, 0, lineColor);
		lineTexture.Apply ();
	}

	void OnGUI ()
	{
		// Drawn only while the details panel shows "comments".
		if (OffModeAppManagerGUI.isOnDetailsPanel && OffModeNavigationScriptGUI.isOnPanel == "comments") {

			GUI.depth = -10;

			// Uses the full screen width for touch, while the content width uses width.
			rectMainView = new Rect (Screen.width * left, Screen.height * top, Screen.width, Screen.height * height); //max rect area in which the comments can up or down
			// heightScrollView comes from the previous OnGUI call because it is measured in the
			// loop below.
			scrollPosition = GUI.BeginScrollView (rectMainView, scrollPosition, new Rect (0, 0, Screen.width * width, heightScrollView));

			boxStyle.fontSize = (Screen.width + Screen.height) / 50;
			boxStyleNameAndDate.fontSize = (Screen.width + Screen.height) / 70;
			float totalHeight = 0;
			foreach (Comment com in comments) {
				boxAvatarTexture.normal.background = com.avatar;
				boxAvatarTexture.fontSize = (Screen.width + Screen.height) / 40;

				// With no avatar URL, the box shows the capitalised first letter of the name. An
				// empty name gets a blank box, which avoids indexing an empty string.
				if (com.avatarURLisNull) {
					if (!string.IsNullOrEmpty (com.name)) {
						GUI.Box (new Rect (0, totalHeight + (Screen.height * 0.005f), Screen.width * 0.11f, Screen.height * 0.06f), com.name [0].ToString ().ToUpper (), boxAvatarTexture);
					} else {
						GUI.Box (new Rect (0, totalHeight + (Screen.height * 0.005f), Screen.width * 0.11f, Screen.height * 0.06f), string.Empty, boxAvatarTexture);
					}
				} else {
					GUI.Box (new Rect (0, totalHeight + (Screen.height * 0.005f), Screen.width * 0.11f, Screen.height * 0.06f), string.Empty, boxAvatarTexture);
				}

				//compute the size of the comment box

				GUIContent helper = new GUIContent ();
				helper.text = com.text; 
				// Measured at the same 0.68 width the labels are drawn with, so the heights match.
				float heightOfComment = boxStyle.CalcHeight (helper, Screen.width * 0.68f);

				helper.text = com.name + ", " + com.date;
				float heightOfNameAndDate = boxStyleNameAndDate.CalcHeight (helper, Screen.width * 0.68f);

				GUI.Label (new Rect (Screen.width * 0.13f, totalHeight, Screen.width * 0.68f, heightOfNameAndDate), helper.text, boxStyleNameAndDate);

				// Each comment takes the name/date height, a 0.003 gap, a 0.003 line, the comment
				// height and a 0.05 gap. Example at height 1000: 20 + 3 + 3 + 60 + 50 = 136.
				totalHeight += heightOfNameAndDate + (Screen.height * 0.003f);

				GUI.DrawTexture (new Rect (Screen.width * 0.13f, totalHeight, Screen.width * 0.68f, Screen.height * 0.003f), lineTexture); //draw the black line
				totalHeight += Screen.height * 0.003f;
				//draw the commment
				GUI.Label (new Rect (Screen.width * 0.13f, totalHeight, Screen.width * 0.68f, heightOfComment), com.text, boxStyle);

				totalHeight += (Screen.height * 0.05f) + heightOfComment; //add to the total height the computed size of the comment box
			}

			// Drops 0.03 of the last comment's trailing gap.
			heightScrollView = totalHeight - Screen.height * 0.03f;

			GUI.EndScrollView ();

			heightBar = 0.05f;
			// The same mapping as the recipe list, with a thumb that is 0.05 of the screen tall.
			topBar = top + (scrollPosition.y * (height - heightBar)) / (heightScrollView - Screen.height * height);

			//bar for scroll
			if (heightScrollView / Screen.height > height) {
				barRect = new Rect (Screen.width * (left + width + 0.02f), Screen.height * (topBar), Screen.width * 0.01f, Screen.height * heightBar);

				GUI.DrawTexture (new Rect (Screen.width * (left + width + 0.02f), Screen.height * (top), Screen.width * 0.01f, Screen.height * height), behindBarTexture);
				GUI.DrawTexture (barRect, barTexture);
			}
		
		} else {
			// Stops any coast so it does not resume when the panel is shown again.
			speed = 0;
		}
		if (showComments) {
			foreach (Comment com in comments) {
				// Strips line breaks from the shared Comment objects once. The flag is cleared so
				// this runs once per request.
				com.text = com.text.Replace ("\n", string.Empty);
			}

			showComments = false;
		}
		//check if there are some comments
		if (GameObject.Find ("COMMENTS_PANEL") != null && comments.Count > 0) {
			showGUI = true;
		} else {
			showGUI = false;
		}
		if (OffModeAppManagerGUI.isOnDetailsPanel && OffModeNavigationScriptGUI.isOnPanel == "comments") {
			if (scrollPosition.y == 0) {
				lastScrollPoz = 0;
			}
			//manage the touchs from the user in the scroll rect
			if (Input.GetMouseButtonDown (0)) {
				//checks area of touch
				Vector2 holdingMousePoz = Input.mousePosition;
				holdingMousePoz.y = Screen.height - holdingMousePoz.y;

				//checks if the touch is inside the scroll area
				if (rectMainView.Contains (GUIUtility.ScreenToGUIPoint (holdingMousePoz)) == true) {
					move = true; //set move to true so we can manipulate the finger movement
					speed = 0.0f; //put the current speed to 0
					firstHit = Input.mousePosition.y; //first hit point of the user
					firstHitPoz = Input.mousePosition; //first poz hitted
					firstTimeTouch = Time.time; //first time hitted
					positionsOfMouse.Clear (); //clear the variable to take only the last part of the movement
					positionsOfMouse.Add (firstHitPoz);

				}
			}
			//when we move our finger
			if (move) {
				scrollPosition = new Vector2 (0, lastScrollPoz - firstHit + Input.mousePosition.y); //holding the first tap point in mind you reduce all the distance from the mouse y position to firstHitMouse position to have the distance to scroll
				lastHitPoz = Input.mousePosition; //first poz hitted
				positionsOfMouse.Add (lastHitPoz);
			}
			//when we end our movement
			if (Input.GetMouseButtonUp (0) && move) {
				move = false; //put move to false so we can no longer control with the touch
				lastScrollPoz = scrollPosition.y;//add the last scroll position to the position 
				time = Time.time - firstTimeTouch; //calculates the time to the last point
				if (positionsOfMouse.Count > 20) {
					distance = Vector3.Distance (positionsOfMouse [positionsOfMouse.Count - 20], lastHitPoz);
				} else {
					distance = Vector3.Distance (firstHitPoz, lastHitPoz);
				}
				speed = time > 0 ? distance / time : 0; //calculates the speed
				//calculate the finishPoz so it has a movement when we leave the finger
				if (firstHitPoz.y > lastHitPoz.y) {
					finishPoz = new Vector3 (scrollPosition.x, scrollPosition.y - speed, Input.mousePosition.z);
				} else {
					finishPoz = new Vector3 (scrollPosition.x, scrollPosition.y + speed, Input.mousePosition.z);
				}
			}
			//move the scroll view with the remaining speed
			if (speed != 0 && !move) {
				scrollPosition = Vector3.MoveTowards (scrollPosition, finishPoz, speed * Time.deltaTime); //move our movement to the finish position
				lastScrollPoz = scrollPosition.y; //save the scroll y
				speed = Mathf.Lerp (speed, 0, Time.deltaTime); //lerp the speed of the scrolling , a deceleration
			}
		}
	}

}
