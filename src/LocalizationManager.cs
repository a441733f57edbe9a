using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The texts of the current language, read from the resource Localization/identifier (lines key=value).
/// </summary>
public class LocalizationManager : MonoBehaviour
{
	private Dictionary<string, string> texts = new Dictionary<string, string> ();

	public void setCurrentLanguage (LanguageInformation lang)
	{
		texts.Clear ();
		TextAsset txtFile = Resources.Load ("Localization/" + lang.identifier) as TextAsset;
		foreach (string line in txtFile.text.Split ('\n')) {
			int separator = line.IndexOf ('=');
			if (separator > 0) {
				texts [line.Substring (0, separator).Trim ()] = line.Substring (separator + 1).Trim ();
			}
		}
	}

	public string getText (string key)
	{
		string text;
		texts.TryGetValue (key, out text);
		return text;
	}
}
