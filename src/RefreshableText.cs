using UnityEngine;

/// <summary>
/// A text shown in the current language: its TextMesh shows the localized text of key.
/// </summary>
public class RefreshableText : MonoBehaviour
{
	public string key;

	void Start ()
	{
		refreshText ();
	}

	public void refreshText ()
	{
		GetComponent<TextMesh> ().text = DataManager.GetInstance ().getLocalizationManager ().getText (key);
	}
}
