/*
 * Holds one comment's author name, date, text and avatar texture. Download_Avatar keeps the
 * downloaded image only when the request succeeds and the URL ends in ".png" or ".jpg". Otherwise,
 * if avatar is null or named defaultAvatar, it becomes a one-pixel texture in the given colour,
 * and avatarURLisNull marks that a placeholder is in use.
 */
using UnityEngine;
using System.Collections;

public class Comment {
	
	public string name;
	public string date;
	public string text;
	public string avatarURL;
	public Texture2D avatar;

	public bool avatarURLisNull;


	public Comment(string name, string date, string text, Texture2D avatar)
	{
		this.name = name;
		this.date = date;
		this.text = text;
		this.avatar = avatar;
	}

	public Comment(string name, string date, string text, string avatarURL, Texture2D defaultAvatar)
	{
		this.name = name;
		this.date = date;
		this.text = text;
		this.avatarURL = avatarURL;
		this.avatar = defaultAvatar;
	}

	public Comment(string name, string date, string text)
	{
		this.name = name;
		this.date = date;
		this.text = text;
	}
	
	// Download avatar picture for comments
	public IEnumerator Download_Avatar(Color randomColor)
	{		
		WWW www = new WWW(avatarURL);	
		yield return www;

		if(string.IsNullOrEmpty(www.error))
		{
			// The comparison is case-sensitive, so a URL ending in ".PNG" takes the placeholder
			// path.
			if(avatarURL.Substring(avatarURL.Length - 4, 4) == ".png" || 
			   avatarURL.Substring(avatarURL.Length - 4, 4) == ".jpg")
			{
				avatarURLisNull = false;
				avatar = new Texture2D(2, 2);	
				www.LoadImageIntoTexture(avatar);
				www.Dispose();
				yield break;
			}
		}
		www.Dispose();

		// Put default avatar picture
		if(avatar == null || avatar.name == "defaultAvatar")
		{
			avatarURLisNull = true;
			avatar = new Texture2D(1, 1);
			avatar.SetPixel(0, 0, randomColor);
			avatar.Apply();
		}
	}

	public string Get_All()
	{
		return name + " " + date + " " + avatar;
	}
}
