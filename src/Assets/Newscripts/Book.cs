/*
 * Holds one book's listing data; Download_Picture, run as a coroutine by the caller, fetches the
 * thumbnail URL into picture.
 */
using UnityEngine;
using System.Collections;

public class Book
{
	public string title;
	public string description;
	public string thumbnail;
	public string downloadURL;

	public Texture2D picture;

	public Book(string title, string description, string thumbnail, string downloadURL)
	{
		this.title = title;
		this.description = description;
		this.thumbnail = thumbnail;
		this.downloadURL = downloadURL;
	}

	public IEnumerator Download_Picture()
	{		
		WWW www = new WWW(this.thumbnail);	
		yield return www;
		// The 2x2 size is a placeholder that LoadImageIntoTexture replaces with the image's own
		// size.
		picture = new Texture2D(2, 2);	
		www.LoadImageIntoTexture(picture);
		www.Dispose();
	}
		
	public string Get_All()
	{
		return title + " " + thumbnail + " " + downloadURL;
	}
}
