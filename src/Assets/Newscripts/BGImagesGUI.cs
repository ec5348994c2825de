/*
 * Draws a full-screen background image behind the other GUI and picks that image once per run,
 * keeping it in the static staticBG so later instances reuse it. On the first Start, an offline
 * device takes a random image from the Backgrounds folder, or the inspector default if that folder
 * is empty. An online device runs a coroutine that asks the server for the image list, downloads
 * new or newer images into per-index folders, and then picks one at random. The static done flag
 * turns true once either path has chosen a texture.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Linq;
using SimpleJSON;

public class BGImagesGUI : MonoBehaviour {

	/// <summary>
	/// Shared across instances and scene loads, so null means no background has been chosen yet in
	/// this run.
	/// </summary>
	public static Texture2D staticBG = null;
	public Texture2D defaultBG;

	private string path;

	/// <summary>
	/// Set only after staticBG holds its final texture, either in the offline branch of Start or at
	/// the end of the download coroutine.
	/// </summary>
	public static bool done = false;

	string totalNrLinks = "total_links";
	string linkNr = "link_nr";
	string pictureNr = "picture_nr";

	void Start() {
		if (staticBG == null) {
						if (Application.internetReachability == NetworkReachability.NotReachable) 
						{ 
								if (Get_Total_Number_Of_Backgrounds () > 0) {
										staticBG = Get_Random_Bg_Texture_From_Device ();
								} else {
										staticBG = defaultBG;
								}
								// OnGUI draws defaultBG, so the chosen texture is copied into it
								// here.
								defaultBG = staticBG;
								done = true;
						} 
						else {
								StartCoroutine (Set_Backgrounds_To_Device_And_Take_One_Random ());
						}
				} else {
			defaultBG = staticBG;
		}
	}
	
	void OnGUI() {
		// Higher depth values draw behind lower ones, so 1000 keeps the background under other
		// OnGUI output.
		GUI.depth = 1000;
		// ScaleAndCrop fills the whole screen while keeping the aspect ratio, cropping whatever
		// overflows.
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), defaultBG, ScaleMode.ScaleAndCrop);
	}

	// Downloads the background images from the server into the Backgrounds folder, one folder per image with src.txt and version.txt
	IEnumerator Set_Backgrounds_To_Device_And_Take_One_Random()
	{
		string path = RecipesInOfflineMode.Get_Device_File_Path () + "Backgrounds";
		
		DirectoryInfo dir = new DirectoryInfo(path);
		if(!dir.Exists)
		{
			dir.Create();
		}
		
		// Counted before downloading; an index i below this count is treated as an existing folder
		// named bg_i.
		string[] backgrounds = Directory.GetDirectories(path);

		string adress = DownloadRecipes.URL + WWW.EscapeURL(MenuEngine.Encrypt("function=background_images&device_id="+SystemInfo.deviceUniqueIdentifier+"&version="+MenuEngine.VERSION, MenuEngine.KEY));
		WWW www = new WWW(adress);
		
		yield return www;
		
		// The response is read as an "images" array whose entries carry "src" and "version"; if
		// parsing fails, the loop below is skipped and a random stored image is still chosen.
		var json = JSON.Parse(www.text); 
		www.Dispose();
		
		for(int i=0;json != null && i<json["images"].AsArray.Count;i++) {	
			if(i < Enumerable.Count(backgrounds))
			{				
				// Example: if version.txt holds 3 and the server reports 4, the image is
				// downloaded again; if the server reports 3 or less, the stored copy is kept.
				int version = int.Parse(File.ReadAllText(path + "/bg_" + i + "/version.txt"));
				
				if(version < json["images"][i]["version"].AsInt)
				{		
					www = new WWW(json["images"][i]["src"]);
					yield return www;	
					Texture2D photo = www.texture;
					// Despite its name, src.txt holds JPG-encoded image bytes, which
					// Get_Random_Bg_Texture_From_Device loads back with LoadImage.
					byte[] bytes = photo.EncodeToJPG();			
					File.WriteAllBytes(path + "/bg_" + i + "/src.txt", bytes);
					// The version is written after the image, so an interruption between the two
					// writes leaves the old version and the image is fetched again next time.
					File.WriteAllText(path + "/bg_" + i + "/version.txt", json["images"][i]["version"]);
					
					Destroy(photo);
					www.Dispose();
				}	
			}
			else 
			{
				www = new WWW(json["images"][i]["src"]);
				yield return www;	
				
				Texture2D photo = www.texture;
				byte[] bytes = photo.EncodeToJPG();
				
				Directory.CreateDirectory(path + "/bg_" + i);			
				File.WriteAllBytes(path + "/bg_" + i + "/src.txt", bytes);
				File.WriteAllText(path + "/bg_" + i + "/version.txt", json["images"][i]["version"]);
				
				Destroy(photo);
				www.Dispose();
			}							
		}
		
		// Runs after every entry is processed, so the pick may be any stored folder, not only one
		// updated in this pass.
		staticBG = Get_Random_Bg_Texture_From_Device();
		defaultBG = staticBG;

		done = true;
	}
	
	private Texture2D Get_Random_Bg_Texture_From_Device()
	{
		string path = RecipesInOfflineMode.Get_Device_File_Path () + "Backgrounds";
		
		string[] backgrounds = Directory.GetDirectories(path);
		
		if(backgrounds.Length == 0)
		{
			// With no stored folders, the current defaultBG is returned unchanged.
			return defaultBG;
		}
		
		// The integer Range excludes its maximum, so the index runs from 0 to Length - 1.
		int rand = UnityEngine.Random.Range(0, backgrounds.Length);
		
		byte[] bytes = File.ReadAllBytes(backgrounds[rand] + "/src.txt");
		
		// The 0x0 size is a placeholder; LoadImage resizes the texture to the decoded image.
		Texture2D bgTexture = new Texture2D(0, 0);
		bgTexture.LoadImage(bytes);
		
		return bgTexture;
	}
	
	private int Get_Total_Number_Of_Backgrounds()
	{
		string path = RecipesInOfflineMode.Get_Device_File_Path () + "Backgrounds";

		// The offline path in Start can call this before the folder has ever been created, so a
		// missing folder counts as zero.
		if(!Directory.Exists(path))
		{
			return 0;
		}

		return Directory.GetDirectories(path).Length;
	}
}
