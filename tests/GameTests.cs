/*
 * Drives the game through Program's scenes under xUnit, with no engine. Start resets the host,
 * rebuilds the scene table, loads a scene, optionally changes its inspector values first, and runs
 * simulated seconds; Play feeds a typed command and runs three seconds more. Results are read back
 * through FindObjectOfType: the title text, the narration's AudioSource, the activeSelf of HUD
 * objects, and lines the stubs print. The host, Application and the console are static and shared,
 * so tests don't run in parallel and the constructor resets what a test could leave behind.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test runs the game through the example's scenes, as the program joins them.
public class GameTests
{
	/// <summary>
	/// Collects everything printed, such as the stubs' movie and OpenURL lines, for the assertions.
	/// </summary>
	readonly StringWriter output = new StringWriter ();

	public GameTests ()
	{
		// xUnit creates a new instance for each fact, so each fact starts with an empty save
		// folder; swapping in another folder mid-test starts again with nothing saved.
		Application.persistentDataPath = Directory.CreateTempSubdirectory ().FullName;
		// Static, and left on by the direct-page test.
		Program.testPage = false;
		Console.SetOut (output);
	}

	// A new start; setup changes the inspector's values before the scene wakes.
	static void Start (string scene = "MainMenu", Action setup = null, float seconds = 3, string culture = "")
	{
		Host.Reset ();
		// Rebuilding the table drops any setup that an earlier Start wrapped in.
		Program.AddScenes ();
		// An empty name gives the invariant culture, whose English name begins with Invariant, so
		// systemLanguage reads Unknown; de-DE gives German (Germany), which reads as German.
		CultureInfo.CurrentUICulture = new CultureInfo (culture);
		int index = Host.scenes.FindIndex (s => s.name == scene);
		Action build = Host.scenes [index].build;
		// The wrapper runs setup inside the build, after the scene's objects exist and before Load
		// wakes them.
		Host.scenes [index] = (scene, () => {
			build ();
			setup?.Invoke ();
		});
		Application.LoadLevel (scene);
		Host.Run (seconds);
	}

	static void Play (string command)
	{
		Program.Play (command);
		Host.Run (3);
	}

	static T Find<T> () where T : Object => (T)Object.FindObjectOfType (typeof(T));

	static string Title () => Find<RefreshableText> ().GetComponent<TextMesh> ().text;

	static AudioSource Narration () => Find<BookManager> ().GetComponent<AudioSource> ();

	[Fact]
	public void IntroPlaysTheMoviesInOrderThenLoadsTheMenu ()
	{
		Start ("Intro");
		string text = output.ToString ();
		// The logo's line must be found and must come no later than the intro's.
		Assert.InRange (text.IndexOf ("studio_logo.mp4"), 0, text.IndexOf ("intro.mp4"));
		Assert.Equal ("MainMenu", Application.loadedLevelName);

		// With no movies and no seconds run, one frame is enough to reach the menu.
		Start ("Intro", () => Find<VideoVisualizer> ().videoNamesToPlay = new string[0], 0);
		Host.Frame ();
		Assert.Equal ("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void StartTakesTheSavedLanguageElseTheOsOneElseTheDefault ()
	{
		Start (culture: "de-DE");
		Assert.Equal ("german", DataManager.GetInstance ().getSavedLanguage ());
		Assert.Single (Object.FindObjectsOfType (typeof(DataManager)));
		// Under the invariant culture the title is still German, because German was saved.
		Start ();
		Assert.Equal ("Es war einmal", Title ());

		Application.persistentDataPath = Directory.CreateTempSubdirectory ().FullName;
		Start (setup: () => Find<DataManager> ().autoDetectOsLanguage = false, culture: "de-DE");
		Assert.Equal ("Once upon a time", Title ());
	}

	[Fact]
	public void AfterTheSplashTheNarrationPlaysAndThenThePageButtonsAppear ()
	{
		Start ();
		Program.Play ("start");
		// Half a second after starting, the narration plays while the page buttons are still
		// hidden; a second later both buttons show.
		Host.Run (0.5f);
		HudManager hud = Find<HudManager> ();
		Assert.True (Narration ().isPlaying);
		Assert.False (hud.nextButton.activeSelf);
		Host.Run (1);
		Assert.True (hud.previousButton.activeSelf && hud.nextButton.activeSelf);
	}

	[Fact]
	public void TheMenuHudTweensInAndShowsOnlyTheCurrentLanguage ()
	{
		Start ();
		HudManager hud = Find<HudManager> ();
		Assert.True (hud.fbButtonTween.forward && hud.crossPromoTween.forward);
		Assert.False (hud.previousButton.activeSelf || hud.nextButton.activeSelf);
		Assert.Equal (new[] { true, false, false }, hud.languageButtons.Select (button => button.activeSelf));

		Start (setup: () => Find<HudManager> ().disableLang = true);
		hud = Find<HudManager> ();
		Assert.False (hud.flagSlot.activeSelf || hud.languageButtons.Any (button => button.activeSelf));
	}

	[Fact]
	public void ChangingTheLanguageWrapsIsSavedAndRefreshesTheTexts ()
	{
		Start ();
		Play ("language");
		Assert.Equal ("Once upon a time", Title ());
		Assert.Equal (new[] { false, true, false }, Find<HudManager> ().languageButtons.Select (button => button.activeSelf));
		// Two more presses go to german and then french, wrapping back to the first language; the
		// fourth press lands on english, which the next Start restores.
		Play ("language");
		Play ("language");
		Assert.Equal ("Il était une fois", Title ());
		Play ("language");
		Start ();
		Assert.Equal ("Once upon a time", Title ());
	}

	[Fact]
	public void VoiceOffMutesTheNarrationSwapsTheButtonsAndIsRestored ()
	{
		Start ();
		Play ("voice");
		HudManager hud = Find<HudManager> ();
		Assert.False (DataManager.GetInstance ().voiceOn);
		Assert.True (Narration ().mute && hud.voiceButtonOff.activeSelf && !hud.voiceButtonOn.activeSelf);
		// A new start keeps the voice off, as it was saved.
		Start ();
		hud = Find<HudManager> ();
		Assert.True (Narration ().mute && hud.voiceButtonOff.activeSelf && !hud.voiceButtonOn.activeSelf);
		Play ("voice");
		Assert.True (!Narration ().mute && hud.voiceButtonOn.activeSelf && !hud.voiceButtonOff.activeSelf);
	}

	[Fact]
	public void TheBookIsReadPageByPageAndEndsOnTheMenu ()
	{
		Start ();
		// After each page turn, the camera checked is the one found before the turn, first the
		// menu's and then Page2's, in the scene that was left.
		Animation camera = Find<Animation> ();
		Play ("start");
		Assert.Equal ("Page1", Application.loadedLevelName);
		Assert.True (camera.IsPlaying ("pageForward"));
		Play ("next");
		camera = Find<Animation> ();
		Play ("previous");
		Assert.Equal ("Page1", Application.loadedLevelName);
		Assert.True (camera.IsPlaying ("pageBackward"));
		Assert.False (DataManager.GetInstance ().IsCurrentModeForward ());
		Play ("next");
		Play ("next");
		HudManager hud = Find<HudManager> ();
		Assert.Equal ("Page3", Application.loadedLevelName);
		Assert.True (hud.previousButton.activeSelf && hud.nextButton.activeSelf);
		Assert.False (hud.fbButtonTween.playing);
		Play ("next");
		Assert.Equal ("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void EscapeLeavesAPageForTheMenuAndQuitsFromTheMenu ()
	{
		Start ();
		Play ("start");
		Play ("escape");
		Assert.Equal ("MainMenu", Application.loadedLevelName);
		Assert.False (Host.quit);
		Play ("escape");
		Assert.True (Host.quit);
	}

	[Fact]
	public void TheFacebookButtonOpensTheStudiosPage ()
	{
		Start ();
		Play ("facebook");
		Assert.Contains ("Application.OpenURL http://facebook.com/examplestorystudio", output.ToString ());
	}

	[Fact]
	public void APagePlayedDirectlyIsToldThatLoadingIsComplete ()
	{
		Program.testPage = true;
		// Zero seconds leave the scene loaded with no frame run; one frame later the narration is
		// already playing.
		Start ("Page2", seconds: 0);
		Host.Frame ();
		Assert.True (Narration ().isPlaying);
		Host.Run (3);
		HudManager hud = Find<HudManager> ();
		Assert.True (hud.previousButton.activeSelf && hud.nextButton.activeSelf);
	}
}
