/*
 * Drives recipe search from the touch keyboard. When another script sets the static search and
 * openKeyboard flags, OnGUI opens the keyboard. Each new entry of at least three characters
 * restarts the search on the DownloadRecipes component.
 */
using UnityEngine;

public class SearchGUI : MonoBehaviour
{
	public GUIStyle searchBarStyle;
	public Font font;
	
	public Texture2D searchTexture;
	public Texture2D inputSearch;
	
	static public bool search;
	static public  string input = "Gaseste o reteta";
	static public bool openKeyboard;
	
	public int textSize;
	
	public float overflowLeftInputSearchBar,overflowRightInputSearchBar;
	
	public float leftInputSearchBar,topInputSearchBar,widthInputSearchBar,heightInputSearchBar;
	public float leftSearchTexture,topSearchTexture,widthSearchTexture,heightSearchTexture;
	
	
	Rect rectInputSearchBar;
	Rect searchRectTexture;
	
	TouchScreenKeyboard keyboard;
	
	int totalResults;
	
	public GameObject searchPanel;
	
	int executat;
	
	string lastInput = string.Empty;
	
	void Start()
	{
		TouchScreenKeyboard.hideInput = false;
	}
	
	void OnGUI()
	{
		
		Set_Rects();
		
		// textSize must not be zero. With 1280+720 and textSize 40, the font is 50.
		searchBarStyle.fontSize = (Screen.width+Screen.height)/textSize;
		
		// Searching is paused while a "details_panel" object exists.
		if(search && GameObject.Find ("details_panel") == null)
		{
			if(openKeyboard)
			{
				openKeyboard = false;
				keyboard = TouchScreenKeyboard.Open("Gaseste o reteta",TouchScreenKeyboardType.Default,false,false,false);
			
			}
			
			// The text must differ from the placeholder and from the last search, and be at least
			// 3 characters, so "ab" triggers nothing.
			if(keyboard != null)
			if(keyboard.text!="Gaseste o reteta" && keyboard.text.Length>=3 && input != keyboard.text)
			{
				input = keyboard.text;
				
				// Stopping all coroutines first means only the newest query's results load, always
				// from page 1.
				transform.GetComponent<DownloadRecipes>().StopAllCoroutines();
				transform.GetComponent<DownloadRecipes>().StartCoroutine (DownloadRecipes.Download_Search(input,1));
			}
		}
		
	}
	
	/// <summary>
	/// Runs on every OnGUI call, so the rectangles follow changes in screen size.
	/// </summary>
	void Set_Rects()
	{
		rectInputSearchBar = new Rect(Screen.width*leftInputSearchBar,Screen.height*topInputSearchBar,Screen.width*widthInputSearchBar,Screen.height*heightInputSearchBar);
		searchRectTexture = new Rect(Screen.width*leftSearchTexture,Screen.height*topSearchTexture,Screen.width*widthSearchTexture,Screen.height*heightSearchTexture);
		
		searchBarStyle.overflow.left =(int) (Screen.width*overflowLeftInputSearchBar);
	}
}
