/*
 * Stores reachability in the static internet value: -1 until the probe started in Start finishes,
 * then 0 on a request error and 1 otherwise.
 */
using UnityEngine;
using System.Collections;

public class CheckInternetConnection : MonoBehaviour {

	public static int internet = -1;

	public static IEnumerator Check_Internet_Connection()
	{
		WWW www = new WWW ("http://google.com");
		yield return www;
		if(www.error != null)
		{
			internet = 0;
		}
		else 
		{
			internet = 1;
		}
	}

	void Start () 
	{
		StartCoroutine(Check_Internet_Connection());	
	}
}
