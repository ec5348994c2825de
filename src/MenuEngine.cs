using UnityEngine;
using System.Text;

public class MenuEngine : MonoBehaviour {

	public static string VERSION = "1.0";
	public static string KEY = "Quavirel";

	public static bool done = false;

	void Start () {
		done = true;
	}

	// The text's UTF-8 bytes XOR the key's bytes in turn, in Base64; the web API decrypts it the same way
	public static string Encrypt(string text, string key)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		byte[] keyBytes = Encoding.UTF8.GetBytes(key);

		for (int i = 0; i < bytes.Length; i++) {
			bytes[i] ^= keyBytes[i % keyBytes.Length];
		}

		return System.Convert.ToBase64String(bytes);
	}
}
