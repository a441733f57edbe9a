using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The splash screen: it loads a scene and tells the new scene's listeners when it is ready.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	public string levelToLoad;
	public event Action splashScreenOver;

	private void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	void Start ()
	{
		StartSplash (levelToLoad);
	}

	public void StartSplash (string levelName)
	{
		// The listeners of the scene being left are destroyed with it.
		splashScreenOver = null;
		Application.LoadLevel (levelName);
		StartCoroutine (EndSplash ());
	}

	private IEnumerator EndSplash ()
	{
		// One frame later the new scene's Start has run, so its listeners have subscribed.
		yield return 0;
		if (splashScreenOver != null) {
			splashScreenOver ();
		}
	}
}
