using UnityEngine;

// Hands the scene's loading picture to the scripts that draw it while something loads
public class LoadingScriptGUI : MonoBehaviour {

	public Texture2D loadingTexture;

	public static Texture2D texture;

	void Start () {
		texture = loadingTexture;
	}
}
