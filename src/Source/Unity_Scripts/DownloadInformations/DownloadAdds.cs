/*
 * Fetches advertisements once when the component starts. It sends an encrypted, URL-escaped
 * request built from the device id and version, waits for it to finish, parses the JSON reply and
 * adds each entry's text and url to the shared static list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class Advertisement {
	public string text;
	public string url;

	public Advertisement(string text, string url) {
		this.text = text;
		this.url = url;
	}
}

public class DownloadAdds : MonoBehaviour {

	public static List<Advertisement> adds = new List<Advertisement>();

	public Texture2D textureIn;
	private Texture2D textureOut;
	public static int index = 0;

	IEnumerator Start () {

		string adress  = DownloadRecipes.URL+WWW.EscapeURL( 
				MenuEngine.Encrypt("function=ads&device_id="+SystemInfo.deviceUniqueIdentifier+"&version="+MenuEngine.VERSION,
					MenuEngine.KEY));
		
		WWW www = new WWW(adress);
		yield return www;
		
		JSONNode json = JSON.Parse (www.text);

		// If the reply fails to parse, the loop is skipped. Entries are only appended and are not
		// cleared anywhere in this class.
		for (int i=0; json != null && i<json["ads"].AsArray.Count; ++i) {
			adds.Add(new Advertisement(json["ads"][i]["text"] , json["ads"][i]["url"]));
		}

	}
}
