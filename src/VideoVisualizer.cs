/*
 * Plays the movies in videoNamesToPlay full screen, one after another, then loads the scene in
 * sceneToLoad. Each movie can be cancelled by input. Awake adds an AudioSource with linear
 * rolloff. With standAloneComponent set, Start begins playback on its own.
 */
using UnityEngine;
using System.Collections;

public class VideoVisualizer : MonoBehaviour {

	public bool standAloneComponent;
	public string sceneToLoad;
	AudioSource audioSource;

	public string[] videoNamesToPlay;
	public float[] videoDurations;

	DataManager dataManager;
	bool skippedExternalSplash = false;
	bool videoCanBeSkipped = false;
	bool skipped = false;
	
	
	private void Awake () {
		audioSource = this.gameObject.AddComponent<AudioSource>();
		audioSource.rolloffMode = AudioRolloffMode.Linear;
		dataManager = DataManager.GetInstance();
	}

	void Start()
	{
		if(standAloneComponent)
		{
			videoCanBeSkipped = true;
			playCurrentVideos(null, null, sceneToLoad);
		}
	}
	void playCurrentVideos(
		Object[] videos, Object[] audioClips, string sceneToLoadAfterwards)
	{
		StartCoroutine("playIphoneMovies");
	}
	
	IEnumerator playIphoneMovies()
	{
		for(int i=0 ; i < videoNamesToPlay.Length; i++)
		{
			Handheld.PlayFullScreenMovie(videoNamesToPlay[i], Color.black,
			                             FullScreenMovieControlMode.CancelOnInput,
			                             FullScreenMovieScalingMode.Fill);
			// Waits one frame before starting the next movie.
			yield return 0;
		}

		Application.LoadLevel(sceneToLoad);
	}
	private void OnGUI()
	{
	}
}
