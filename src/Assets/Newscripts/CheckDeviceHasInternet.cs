/*
 * Contains a coroutine that probes a public web address and loads the Menu scene on success or
 * OfflineScene on error, skipping the load when that scene is already active. Update only advances
 * lastTime at intervals of more than five seconds.
 */
using UnityEngine;
using System.Collections;

public class CheckDeviceHasInternet : MonoBehaviour {

	private float lastTime = 0; 
	
	IEnumerator Device_Has_Internet()
	{
		WWW www = new WWW ("www.google.ro");
		yield return www;
		
		if(www.error == null)
		{
			Debug.Log("Device has internet");
			
			if(Application.loadedLevelName != "Menu")
			{
				Application.LoadLevel ("Menu");
			}
		}
		else 
		{
			Debug.Log("Device has not internet");

			if(Application.loadedLevelName != "OfflineScene")
			{
				Application.LoadLevel ("OfflineScene");
			}
		}
	}

	void Update () {
		if(Time.timeSinceLevelLoad > lastTime + 5 && Time.timeSinceLevelLoad != 0)
		{
			lastTime = Time.timeSinceLevelLoad;
		}
	}

	public float left;
	public float top;
	public float width;
	public float height;
	
	public Texture2D noInternetConnectionTexture;

	void OnGUI()
	{
	}
}
