// The start: a console program that does the host's part, as Unity would. It holds the game's scenes,
// loads the first one, runs frames and turns typed commands into the player's clicks and keys.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	/// <summary>
	/// Copied into each page scene's DataManager as the scene is built; tests set it directly
	/// before they load a page.
	/// </summary>
	public static bool testPage;
	/// <summary>
	/// This order gives each page its id, from MainMenu 0 to Page3 3, and places these scenes after
	/// Intro in the scene table, at indexes 1 to 4.
	/// </summary>
	static readonly string[] pages = { "MainMenu", "Page1", "Page2", "Page3" };

	// Run with a scene's name to play that page directly, with DataManager's testPage on.
	public static void Main (string[] args)
	{
		AddScenes ();
		// An argument must be one of the scene names added above, because LoadLevel looks the name
		// up in that table.
		testPage = args.Length > 0;
		Application.LoadLevel (testPage ? args [0] : "Intro");
		// The first pass runs with an empty command, which matches nothing in Play, so the first
		// scene simply runs; the loop ends at end of input, when ReadLine gives null, or once the
		// game quits.
		for (string command = ""; command != null && !Host.quit; command = Console.ReadLine ()) {
			Play (command);
			// Three seconds of frames at a sixteenth of a second each, which is 48 frames.
			Host.Run (3);
			if (!Host.quit) {
				Console.WriteLine (Describe ());
			}
		}
	}

	// The scenes in build order.
	public static void AddScenes ()
	{
		// Cleared first so that every call, one per test start, leaves exactly five scenes.
		Host.scenes.Clear ();
		Host.scenes.Add (("Intro", Intro));
		foreach (string scene in pages) {
			// Each lambda captures its own loop variable, so every entry builds the page with its
			// own name.
			Host.scenes.Add ((scene, () => Page (scene)));
		}
	}

	// A click reaches the HUD as NGUI's button message; a hidden button can't be clicked.
	public static void Play (string command)
	{
		// Intro has no HUD, so hud is null there; each branch tests the command first, so an empty
		// or unknown command never touches hud.
		HudManager hud = Object.FindObjectOfType (typeof(HudManager)) as HudManager;
		if (command == "escape") {
			// Escape is a key rather than a message: Frame clears it after one frame, so only that
			// frame's GetKeyUp sees it.
			Host.keyUp = KeyCode.Escape;
		} else if (command == "start" && Application.loadedLevelName == "MainMenu") {
			hud.SendMessage ("startFable");
		} else if (command == "next" && hud.nextButton.activeSelf) {
			// The button object itself is the message's value, and its ButtonMessageParameters
			// holds its step of 1 or -1.
			hud.SendMessage ("changePage", hud.nextButton);
		} else if (command == "previous" && hud.previousButton.activeSelf) {
			hud.SendMessage ("changePage", hud.previousButton);
		} else if (command == "voice") {
			hud.SendMessage ("enableSound");
		} else if (command == "language") {
			hud.SendMessage ("onChangeLanguage");
		} else if (command == "facebook") {
			hud.SendMessage ("goTOFaceBookPage");
		}
	}

	// The scene's name, its active buttons, the title's text and the narration.
	public static string Describe ()
	{
		// When there is no HUD, as in Intro, only the scene's name is shown.
		HudManager hud = Object.FindObjectOfType (typeof(HudManager)) as HudManager;
		if (hud == null) {
			return Application.loadedLevelName;
		}
		GameObject[] buttons = new[] { hud.previousButton, hud.nextButton, hud.flagSlot, hud.voiceButtonOn, hud.voiceButtonOff };
		// Tweens count while they play and are listed first; then come the active buttons, with
		// the language buttons last, all by name and joined by spaces.
		string shown = string.Join (" ", new[] { hud.fbButtonTween, hud.crossPromoTween }.Where (tween => tween.playing).Select (tween => tween.gameObject)
			.Concat (buttons.Concat (hud.languageButtons).Where (button => button.activeSelf)).Select (button => button.name));
		RefreshableText title = Object.FindObjectOfType (typeof(RefreshableText)) as RefreshableText;
		AudioSource narration = hud.bookManager.GetComponent<AudioSource> ();
		return Application.loadedLevelName + " | buttons: " + shown + " | title: " + title.GetComponent<TextMesh> ().text
			+ " | narration: " + (narration.isPlaying ? (narration.mute ? "muted" : "playing") : "stopped");
	}

	/// <summary>
	/// Intro holds only the movie player, set to play two movies and then load MainMenu.
	/// </summary>
	static void Intro ()
	{
		VideoVisualizer videoVisualizer = new GameObject ("VideoVisualizer").AddComponent<VideoVisualizer> ();
		videoVisualizer.standAloneComponent = true;
		videoVisualizer.videoNamesToPlay = new[] { "studio_logo.mp4", "intro.mp4" };
		videoVisualizer.sceneToLoad = "MainMenu";
	}

	// What every scene of the book holds; the menu is page 0.
	static void Page (string scene)
	{
		// Objects wake in creation order once the build returns, so this object is made first and
		// wakes before BookManager's Awake asks DataManager for its instance.
		GameObject data = new GameObject ("DataManager");
		data.AddComponent<LocalizationManager> ();
		data.AddComponent<PlayerDataManager> ();
		DataManager dataManager = data.AddComponent<DataManager> ();
		dataManager.testPage = testPage;
		// Ids come from the array index: french 0, english 1, german 2.
		dataManager.languages = new[] { "french", "english", "german" }.Select ((identifier, id) => new LanguageInformation { id = id, identifier = identifier }).ToArray ();
		dataManager.books = new[] { new BookInformation { id = 0, pages = pages.Select ((sceneName, id) => new PageInformation { id = id, sceneName = sceneName }).ToArray () } };
		// A prefab is kept out of the scene, so its LoadingScreen neither wakes nor runs until a
		// clone is made.
		dataManager.splashScreenPrefab = Host.Prefab ("LoadingScreen");
		dataManager.splashScreenPrefab.AddComponent<LoadingScreen> ();

		Animation cameraAnimation = new GameObject ("Main Camera").AddComponent<Animation> ();
		// Empty clips under the names given to the HUD below as forwardAnimName and
		// previousAnimName.
		cameraAnimation.AddClip (new AnimationClip (), "pageForward");
		cameraAnimation.AddClip (new AnimationClip (), "pageBackward");

		BookManager bookManager = new GameObject ("BookManager").AddComponent<BookManager> ();
		// The page's index in pages: MainMenu is 0, Page2 is 2.
		bookManager.pageId = Array.IndexOf (pages, scene);
		bookManager.gameObject.AddComponent<AudioSource> ();

		HudManager hud = new GameObject ("HUD").AddComponent<HudManager> ();
		hud.previousButton = Button ("previous", null, -1);
		hud.nextButton = Button ("next", null, 1);
		// Each language button carries its identifier and a step of 0.
		hud.languageButtons = dataManager.languages.Select (lang => Button (lang.identifier, lang.identifier, 0)).ToArray ();
		hud.flagSlot = new GameObject ("flag");
		hud.voiceButtonOn = new GameObject ("voiceOn");
		hud.voiceButtonOff = new GameObject ("voiceOff");
		hud.fbButtonTween = new GameObject ("facebook").AddComponent<TweenScale> ();
		hud.crossPromoTween = new GameObject ("crossPromo").AddComponent<TweenScale> ();
		hud.mainCameraAnimation = cameraAnimation;
		hud.forwardAnimName = "pageForward";
		hud.previousAnimName = "pageBackward";
		hud.bookManager = bookManager;

		GameObject title = new GameObject ("Title");
		title.AddComponent<TextMesh> ();
		// The scene's name also serves as its title's localization key.
		title.AddComponent<RefreshableText> ().key = scene;
	}

	/// <summary>
	/// A named object whose ButtonMessageParameters holds the two values.
	/// </summary>
	static GameObject Button (string name, string stringParam, int intParam)
	{
		ButtonMessageParameters parameters = new GameObject (name).AddComponent<ButtonMessageParameters> ();
		parameters.stringParam = stringParam;
		parameters.intParam = intParam;
		return parameters.gameObject;
	}
}
