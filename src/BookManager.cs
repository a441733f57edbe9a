using UnityEngine;

/// <summary>
/// One in each scene of a book, the menu being its page 0. It plays the page's narration.
/// </summary>
public class BookManager : MonoBehaviour
{
	public int bookId;
	public int pageId;
	private DataManager dataManager;

	private void Awake ()
	{
		dataManager = DataManager.GetInstance ();
		dataManager.SetCurrentBookAndPageById (bookId, pageId);
	}

	void Start ()
	{
		LoadingScreen loadingScreen = FindObjectOfType (typeof(LoadingScreen)) as LoadingScreen;
		loadingScreen.splashScreenOver += OnLoadingScreenComplete;
	}

	private void OnLoadingScreenComplete ()
	{
		AudioSource narration = GetComponent<AudioSource> ();
		narration.mute = !dataManager.voiceOn;
		narration.Play ();
	}

	public void setVoiceOn (bool voiceOn)
	{
		GetComponent<AudioSource> ().mute = !voiceOn;
	}
}
