/*
 * Runs the story's on-screen controls: the page buttons, the voice toggle, the language flag and
 * the Escape key. Awake hides both page buttons and sets the voice toggle from saved state. Start
 * finds the LoadingScreen and subscribes to its splashScreenOver event. When that event fires, the
 * page buttons are shown after a delay based on currentPageId. Page changes update currentPageId,
 * play a camera clip and ask the loading screen for the new page's scene, so Start must run before
 * any page change.
 */
using UnityEngine;
using System.Collections;

public class HudManager : MonoBehaviour {
	private DataManager dataManager = null;
	private LoadingScreen loadingScreen = null;
	public GameObject previousButton = null;
	public GameObject nextButton = null;
	public Animation mainCameraAnimation = null;
	public string forwardAnimName;
	public string previousAnimName;
	public BookManager bookManager = null;
	public GameObject[] languageButtons = null;
	public GameObject flagSlot = null;
	public float timeToWaitBeforeDisplayHud = 1.0f;
	
	/// <summary>
	/// Index into dataManager.CurrentBook.pages; 0 is the first page, and it is reset to 0 whenever
	/// the main menu is loaded.
	/// </summary>
	private int currentPageId = 0;
	public TweenScale fbButtonTween;
	public TweenScale crossPromoTween;

	public GameObject voiceButtonOn;
	public GameObject voiceButtonOff;
	
	public bool disableLang;
	
	void Awake () {
		dataManager = DataManager.GetInstance();

		// Build index 1 or 8 plays the forward tween on the Facebook and cross-promotion buttons.
		if(Application.loadedLevel == 1 || Application.loadedLevel == 8)
		{
			fbButtonTween.Play(true);
			crossPromoTween.Play(true);
		}

		// Both page buttons start hidden; checkButtons shows them once the splash screen has
		// ended.
		previousButton.SetActiveRecursively(false);
		nextButton.SetActiveRecursively(false);
		if(dataManager.voiceOn)
		{
			voiceButtonOff.SetActiveRecursively(false);
			voiceButtonOn.SetActiveRecursively(true);
		}else
		{
			voiceButtonOff.SetActiveRecursively(true);
			voiceButtonOn.SetActiveRecursively(false);
		}
		if(Application.loadedLevelName.Contains("MainMenu"))
		{
			
			loadLanguage(dataManager.getCurrentLang());
		}
	}

	void Start () {
		loadingScreen = FindObjectOfType(typeof(LoadingScreen)) as LoadingScreen;
		// From here on, OnLoadingScreenComplete runs each time the splash screen finishes.
		loadingScreen.splashScreenOver += OnLoadingScreenComplete;
	}
	
	void Update() {
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(Application.loadedLevelName.Contains("MainMenu"))
			{
				Application.Quit();
			}else if(loadingScreen != null){
				loadingScreen.StartSplash("MainMenu");
			}
		}
	}

	public void onChangeLanguage()
	{
		LanguageInformation langInfo = dataManager.OnChangeLanguage();
		loadLanguage(langInfo);
	}
	
	private void loadLanguage(LanguageInformation lang)
	{
		if(disableLang)
		{
			flagSlot.SetActiveRecursively(false);
			foreach(GameObject go in this.languageButtons)
			{
				go.SetActiveRecursively(false);
			}
			return;
		}

		GameObject langToLaunch = null;
		// Hides every language button whose stringParam differs from lang.identifier and keeps the
		// matching one; buttons without ButtonMessageParameters are left as they are.
		foreach(GameObject go in this.languageButtons)
		{
			if(go.GetComponent<ButtonMessageParameters>() != null)
			{
				if(lang.identifier == go.GetComponent<ButtonMessageParameters>().stringParam)
				{
					langToLaunch = go;
				}else
				{
					go.SetActiveRecursively(false);
				}
			}
		}
		
		
		if(langToLaunch != null)
		{
			langToLaunch.SetActiveRecursively(true);
		}
	}

	private void OnLoadingScreenComplete()
	{
		if(dataManager.CurrentBook != null && dataManager.CurrentBook.CurrentPage != null)
		{
			currentPageId =  dataManager.CurrentBook.CurrentPage.id;
			
			if(Application.loadedLevelName.Contains("MainMenu"))
			{
				currentPageId = 0;
			}
			
			// The coroutine delays checkButtons by timeToWaitBeforeDisplayHud seconds so the
			// buttons appear after the new scene does.
			StartCoroutine("WaitAndCheckButtons");
		}
	}

	private IEnumerator WaitAndCheckButtons()
	{
		yield return new WaitForSeconds(timeToWaitBeforeDisplayHud);
		checkButtons();
	}

	private void checkButtons()
	{

		if(Application.loadedLevelName.Contains("MainMenu"))
		{
			return;
		}
		


		if(currentPageId > 0)
		{
			previousButton.SetActiveRecursively(true);
		}else
		{
			previousButton.SetActiveRecursively(false);
		}

		// With 5 pages, page 4 still shows the next button, because 4 + 1 <= 5; pressing it then
		// returns to the main menu in changePage.
		if(currentPageId + 1 <= dataManager.CurrentBook.pages.Length)
		{
			nextButton.SetActiveRecursively(true);
		}else
		{
			nextButton.SetActiveRecursively(false);
		}
	}

	private void changePage(GameObject sender)
	{
		if(sender != null)
		{
			ButtonMessageParameters buttonMessageParameters = sender.GetComponent<ButtonMessageParameters>();

			if(buttonMessageParameters != null)
			{
				int changeFactor = buttonMessageParameters.intParam;
				// intParam is the step: 1 for next, -1 for previous. For example, 2 + (-1) = 1
				// lies in range, so page 1 is loaded.
				if(currentPageId + changeFactor < dataManager.CurrentBook.pages.Length
				   && currentPageId + changeFactor >= 0)
				{
					
					currentPageId += changeFactor;
					checkButtons();
					
					changeCurrentPage(currentPageId, changeFactor);
				}else if(changeFactor == 1 && currentPageId + 1 == dataManager.CurrentBook.pages.Length){
					
					// Stepping forward from the last page, for example 4 + 1 == 5 with 5 pages,
					// ends the story and loads the main menu.
					loadingScreen.StartSplash("MainMenu");
				}
			}
		}
	}

	void enableSound()
	{
		string path = DataManager.es2Settings.pcDataPath + "/saves.txt";

		dataManager.voiceOn = !dataManager.voiceOn;
		bool value = dataManager.voiceOn;
		// The new setting is written under the voiceOn tag of saves.txt so it is kept for later
		// sessions.
		ES2.Save(value, path + "?tag=voiceOn");
		
		bookManager.setVoiceOn(value);

		if(value)
		{
			voiceButtonOff.SetActiveRecursively(false);
			voiceButtonOn.SetActiveRecursively(true);
		}else
		{
			voiceButtonOff.SetActiveRecursively(true);
			voiceButtonOn.SetActiveRecursively(false);
		}
	}
	
	void startFable()
	{
		int factor = 1;
		
		// startFable always goes to page 1 with a forward step, whatever the current page is.
		currentPageId = 1;
		checkButtons();
		
		changeCurrentPage(currentPageId, factor);
	}

	void goTOFaceBookPage()
	{
		Application.OpenURL("http://facebook.com/examplestorystudio");
	}
	
	void launchTale()
	{
	}
	
	void changeCurrentPage(int newPageId, int factor)
	{
		if(mainCameraAnimation != null)
		{
			bool doForwardAnim = (factor > 0);
			
			if(doForwardAnim && mainCameraAnimation.GetClip(forwardAnimName) != null)
			{
				mainCameraAnimation.Play(forwardAnimName);
			}else if(!doForwardAnim && mainCameraAnimation.GetClip(previousAnimName) != null){
				mainCameraAnimation.Play(previousAnimName);	
			}
		}
		// Records the direction of the move before the page's scene is requested.
		dataManager.setCurrentForwardMode(factor > 0);
		loadingScreen.StartSplash(dataManager.CurrentBook.pages[newPageId].sceneName);
	}
}
