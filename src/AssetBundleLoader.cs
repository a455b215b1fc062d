/*
 * Loads prefabs from asset bundles stored inside the Android application archive, building each
 * URL from the shared base path plus a bundle name. The two coroutines wait for the download,
 * instantiate the bundle's assets and then unload the bundle. Unload(false) keeps the instantiated
 * objects. The synchronous loader records any exception in SelectCharacter.exceptionInfo and
 * returns null.
 */
using UnityEngine;
using System;
using System.Collections;

public class AssetBundleLoader : MonoBehaviour {
	public static readonly string m_PathURL = "jar:file://" + Application.dataPath + "!/assets/";

	public UILabel errorMessage;

	public static IEnumerator LoadGameObjectPackedSeperated(string name){		
		WWW bundle = new WWW(m_PathURL + name);
		Debug.LogError(bundle.error);
		yield return bundle;
		yield return Instantiate(bundle.assetBundle.mainAsset);
		bundle.assetBundle.Unload(false);
	}

	public static GameObject LoadSingleGameObject(string name){
		WWW bundle = new WWW(m_PathURL + name);
		GameObject charObj = null;
		try
		{
			// Reads the bundle straight after creating the request, with no yield, so any
			// exception from reading or instantiating is caught below.
			charObj = Instantiate(bundle.assetBundle.mainAsset) as GameObject;
			bundle.assetBundle.Unload(false);
		}
		catch(System.Exception e){
			SelectCharacter.exceptionInfo = e.ToString();
			return null;
		}
		return charObj;
	}

	public static IEnumerator LoadGameObjectPackedTogether(string name){
		WWW bundle = new WWW(m_PathURL + name);
		yield return bundle;
		// Looks up three assets by the fixed names "One", "Two" and "Three" in one bundle.
		UnityEngine.Object one = bundle.assetBundle.Load("One");
		UnityEngine.Object two = bundle.assetBundle.Load("Two");
		UnityEngine.Object three = bundle.assetBundle.Load("Three");
		yield return Instantiate(one);
		yield return Instantiate(two);
		yield return Instantiate(three);
		bundle.assetBundle.Unload(false);
	}
}
