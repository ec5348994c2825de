/*
 * Loads the Menu scene once menu data, stored favorites and background images all report done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartSceneScript : MonoBehaviour
{
	
	private bool oneCourutine;
	
	private IEnumerator Go_To_Scene()
	{
		AsyncOperation async = Application.LoadLevelAsync("Menu");
		yield return async;
		
		
	}
	
	void Update()
	{
		if(MenuEngine.done && RecipesInOfflineMode.favCreated && BGImagesGUI.done)
		{
			// The guard keeps LoadLevel from being called again on later frames.
			if(!oneCourutine)
			{
				oneCourutine = true;
				Application.LoadLevel("Menu");
			}
		}
	}
	
}
