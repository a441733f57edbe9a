/*
 * Holds one persistent instance that keeps app-wide settings: the current book and page, the
 * chosen language, sound and voice flags, and the page viewing mode. On Awake the first instance
 * sets up Easy Save and restores or picks the language, and any later copy destroys itself. Start
 * shows the splash screen, or in test mode signals the book and HUD managers directly. Language
 * changes go through saveLanguage, which updates the localization manager and writes the
 * identifier to storage.
 */
using System;
using UnityEngine;

public class DataManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake and read by every caller through GetInstance.
	/// </summary>
	private static DataManager instance;
	private PlayerDataManager playerDataManager;
	private LoadingScreen loadingScreen;
	private LocalizationManager localizationManager;
	/// <summary>
	/// Static so saveData and initParameters share the data path that prefixes every save key.
	/// </summary>
	public static ES2Settings es2Settings;

	public GameObject splashScreenPrefab;

	public LanguageInformation[] languages;
	public bool testPage; // make only when testing one page. Load book manager and hud manager
	public BookInformation[] books;
	private BookInformation currentBook;
	private int currentLangIndex;
	/// <summary>
	/// Fallback identifier, kept when no saved value, OS language or default file supplies one.
	/// </summary>
	private string currentLangIdentifier = "french";
	private bool soundOn = true;
	public bool voiceOn = true;
	public bool autoDetectOsLanguage = true;
	private bool isFwdMode = true; //the mode of current page being viewed

	private void Awake ()
	{
		// A second DataManager, for example from reloading a scene that contains one, is destroyed
		// so only the first keeps its state.
		if (GetInstance () != null) {
			Destroy (gameObject);
		} else {
			instance = this;
			DontDestroyOnLoad (gameObject);
			playerDataManager = GetComponent<PlayerDataManager> ();
			initParameters ();

		}

	}

	void Start ()
	{
		// Test mode skips the loading screen, so the managers that wait for its completion message
		// get it here instead.
		if(testPage) {
			BookManager bookManager = FindObjectOfType(typeof(BookManager)) as BookManager;
			bookManager.SendMessage("OnLoadingScreenComplete");
			HudManager hudManager = FindObjectOfType(typeof(HudManager)) as HudManager;
			hudManager.SendMessage("OnLoadingScreenComplete");
		} 

		//instantiate the splash screen if it does not exist
		if (FindObjectOfType(typeof(LoadingScreen)) == null) {
			GameObject splashScreen = (GameObject)Instantiate (splashScreenPrefab, Vector3.zero, Quaternion.identity);
			loadingScreen = splashScreen.GetComponent<LoadingScreen> ();
			// The splash screen is told to load the scene already open, so the game resumes where
			// it started.
			loadingScreen.levelToLoad = Application.loadedLevelName;
		}
	}

	public BookInformation CurrentBook {
		get {
			return currentBook;
		}
		set {
			currentBook = value;
		}
	}

	public void SetCurrentBookAndPageById (int bookId, int pageId)
	{
		foreach (BookInformation book in books) {
			// If no book id matches, CurrentBook keeps its earlier value and the page search runs
			// on that book.
			if (book.id == bookId) { //if we found our current book
				CurrentBook = book;
				break;
			}
		}
		foreach (PageInformation page in CurrentBook.pages) {
			if (page.id == pageId) { // if we found our current page
				CurrentBook.CurrentPage = page;
				break;
			}
		}
	}

	public LocalizationManager getLocalizationManager ()
	{
		return localizationManager;
	}

	public void saveLanguage (LanguageInformation lang)
	{
		currentLangIdentifier = lang.identifier;
		currentLangIndex = lang.id;
		localizationManager.setCurrentLanguage (lang);
		saveData (ElementsToSave.LANGUAGE);

	}

	public LanguageInformation OnChangeLanguage ()
	{
		// Steps through the languages and wraps at the end: with three, index 2 goes back to 0.
		if (currentLangIndex + 1 < languages.Length) {
			currentLangIndex++;
		} else {
			currentLangIndex = 0;
		}
		// The index is looked up by language id, not array position, so ids are expected to run
		// from 0 to the number of languages minus one.
		LanguageInformation newLang = getLanguage (currentLangIndex);
		saveLanguage(newLang);

		// Every RefreshableText in the scene redraws its text for the new language.
		UnityEngine.Object[] texts = FindObjectsOfType (typeof(RefreshableText));
		foreach (RefreshableText text in texts) {
			text.refreshText ();
		}
		return newLang;
	}

	public LanguageInformation getCurrentLang ()
	{
		return getLanguage (currentLangIndex);
	}

	public string getSavedLanguage ()
	{
		return currentLangIdentifier;
	}

	public LanguageInformation getLanguage (string identifier)
	{
		foreach (LanguageInformation lang in languages) {
			if (lang.identifier == identifier) {
				return lang;
			}
		}
		return null;
	}

	public LanguageInformation getLanguage (int id)
	{
		foreach (LanguageInformation lang in languages) {
			if (lang.id == id) {
				return lang;
			}
		}
		return null;
	}

	private void saveData (ElementsToSave toSave)
	{
		switch (toSave) {
		// Only the LANGUAGE case writes anything; OPTIONS and MUTE store nothing.
		case ElementsToSave.OPTIONS:
			break;
		case ElementsToSave.MUTE:
			break;
		case ElementsToSave.LANGUAGE:
			string fullPath = es2Settings.pcDataPath + "/saves.txt";
			// The tag query in the path picks the entry inside the save file, and initParameters
			// reads the same key back.
			ES2.Save (currentLangIdentifier, fullPath + "?tag=language");
			break;
		}
	}

	private void initParameters ()
	{
		//Easy Save 2 configure
		es2Settings = new ES2Settings ();
		es2Settings.encrypt = false;
		es2Settings.pcDataPath = Application.persistentDataPath;
		es2Settings.saveLocation = ES2.SaveLocation.PlayerPrefs;

		// Fetched before the language block because saveLanguage calls setCurrentLanguage on it.
		localizationManager = gameObject.GetComponent<LocalizationManager>();



		//load and assign value of the current language to be used.
		string fullPath = es2Settings.pcDataPath + "/saves.txt";
		if (ES2.Exists (fullPath + "?tag=language")) {
			currentLangIdentifier = ES2.Load<string> (fullPath + "?tag=language");
			currentLangIndex = getLanguage (currentLangIdentifier).id;
		} else {
			if (autoDetectOsLanguage) {
				// The OS language enum name is lowercased to match identifiers, so French becomes
				// "french"; with no match the field default stays.
				string langStr = Application.systemLanguage.ToString ();
				langStr = langStr.ToLower ();
				foreach (LanguageInformation lang in languages) {
					if (lang.identifier == langStr) {
						saveLanguage (lang);
						break;
					}
				}
			} else {
				TextAsset txtFile = Resources.Load ("defaultLanguage") as TextAsset;
				if (!System.String.IsNullOrEmpty (txtFile.text)) {
					// The resource text is trimmed so a trailing newline does not break the
					// identifier match.
					currentLangIdentifier = txtFile.text.Trim ();
					LanguageInformation lang = getLanguage (currentLangIdentifier);
					currentLangIndex = lang.id;
					saveLanguage (lang);
				}
			}
		}


		if (ES2.Exists (fullPath + "?tag=voiceOn")) {
			voiceOn = ES2.Load<bool> (fullPath + "?tag=voiceOn");
		}

		//load the localization of the current language and future changes
		localizationManager.setCurrentLanguage (getLanguage (currentLangIdentifier));
	
	}

	public bool isSoundOn ()
	{
		return soundOn;
	}

	public void saveSound (bool b)
	{
		// Sound is kept in memory only, since the MUTE case in saveData writes nothing.
		loadSound (b);
		saveData (ElementsToSave.MUTE);
	}

	public void loadSound (bool b)
	{
		soundOn = b;
	}

	public static DataManager GetInstance ()
	{
		return instance;
	}

	public PlayerDataManager getPlayerDataManager ()
	{
		return playerDataManager;
	}

	public void setCurrentForwardMode(bool currentFwdMode) {
		isFwdMode = currentFwdMode;
	}

	public bool IsCurrentModeForward() {
		return isFwdMode;
	}

}
