// Stand-in for the Unity engine: a plain stand-in, not a rebuild, with only the members that src/,
// example/ and tests/ call. Host is the host program's side: the scene table, the frames, the keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
#pragma warning disable 660, 661

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public string name;

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator == (Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : (object)a == (object)b;
		}

		public static bool operator != (Object a, Object b) => !(a == b);

		public static Object FindObjectOfType (Type type) => FindObjectsOfType (type).FirstOrDefault ();

		public static Object[] FindObjectsOfType (Type type) => Host.Live ().Where (type.IsInstanceOfType).ToArray ();

		/// <summary>
		/// Position and rotation are ignored because the stub has no transform; Unity places the
		/// clone at them.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = new GameObject (original.name + "(Clone)");
			foreach (Component component in ((GameObject)original).components) {
				copy.Add ((Component)component.MemberwiseClone ());
			}
			foreach (Component component in copy.components.ToArray ()) {
				Host.Call (component, "Awake");
			}
			return copy;
		}

		/// <summary>
		/// Only a GameObject can be passed, and it goes at once; Unity also accepts components and
		/// destroys at the end of the frame.
		/// </summary>
		public static void Destroy (Object obj)
		{
			GameObject gameObject = (GameObject)obj;
			gameObject.destroyed = true;
			gameObject.components.ForEach (component => component.destroyed = true);
			Host.objects.Remove (gameObject);
		}

		public static void DontDestroyOnLoad (Object target) => ((GameObject)target).keep = true;
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool keep;

		public bool activeSelf { get; private set; } = true;

		public GameObject (string name)
		{
			this.name = name;
			Host.objects.Add (this);
		}

		internal Component Add (Component component)
		{
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		// A component added at run time wakes at once; one added while a scene loads wakes with the scene.
		public T AddComponent<T> () where T : Component, new()
		{
			T component = (T)Add (new T ());
			if (!Host.loading && Host.objects.Contains (this)) {
				Host.Call (component, "Awake");
			}
			return component;
		}

		public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();

		/// <summary>
		/// Sets only this object's flag; Unity also deactivates the object's children, which the
		/// stub doesn't have.
		/// </summary>
		public void SetActiveRecursively (bool state) => activeSelf = state;

		/// <summary>
		/// A component that lacks the method is skipped silently, whereas Unity by default logs an
		/// error when nothing receives the message.
		/// </summary>
		public void SendMessage (string methodName, object value = null)
		{
			foreach (Component component in components.ToArray ()) {
				Host.Call (component, methodName, value);
			}
		}
	}

	public class Component : Object
	{
		internal bool started;

		public GameObject gameObject { get; internal set; }

		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();

		public void SendMessage (string methodName, object value = null) => gameObject.SendMessage (methodName, value);
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine (string methodName) => StartCoroutine ((IEnumerator)Host.Call (this, methodName));

		public void StartCoroutine (IEnumerator routine) => Host.Step (this, routine);
	}

	public static class Host
	{
		public static readonly List<(string name, Action build)> scenes = new List<(string name, Action build)> ();
		public static KeyCode? keyUp;
		public static bool quit;
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static bool loading;
		static readonly List<(MonoBehaviour owner, IEnumerator routine, float until)> coroutines = new List<(MonoBehaviour, IEnumerator, float)> ();
		static float time;
		const float step = 1f / 16;

		// A prefab stays outside the scene: nothing finds it and only its clones wake.
		public static GameObject Prefab (string name)
		{
			GameObject prefab = new GameObject (name);
			objects.Remove (prefab);
			return prefab;
		}

		// Start once before the first Update, then Update, then the coroutines that are due; a
		// coroutine resumes in a later frame than the one it yielded in.
		public static void Frame ()
		{
			time += step;
			foreach (Component component in Live ().Where (c => !c.started && !c.destroyed)) {
				component.started = true;
				Call (component, "Start");
			}
			foreach (Component component in Live ().Where (c => c.started && !c.destroyed)) {
				Call (component, "Update");
			}
			foreach (var coroutine in coroutines.ToArray ()) {
				if (coroutine.until < time && !coroutine.owner.destroyed) {
					coroutines.Remove (coroutine);
					Step (coroutine.owner, coroutine.routine);
				}
			}
			coroutines.RemoveAll (coroutine => coroutine.owner.destroyed);
			keyUp = null;
		}

		public static void Run (float seconds)
		{
			for (float end = time + seconds; time < end && !quit;) {
				Frame ();
			}
		}

		// A fresh start: every object destroyed, no coroutine left.
		public static void Reset ()
		{
			objects.ToList ().ForEach (Object.Destroy);
			coroutines.Clear ();
			quit = false;
		}

		internal static Component[] Live () => objects.Where (o => o.activeSelf).SelectMany (o => o.components).ToArray ();

		internal static void Step (MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext ()) {
				coroutines.Add ((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
			}
		}

		internal static object Call (Component target, string method, object value = null)
		{
			MethodInfo info = target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			object[] parameters = info?.GetParameters ().Length > 0 ? new[] { value } : null;
			return info == null || target.destroyed ? null : info.Invoke (target, BindingFlags.DoNotWrapExceptions, null, parameters, null);
		}

		internal static void Load (int index)
		{
			objects.Where (o => !o.keep).ToList ().ForEach (Object.Destroy);
			int first = objects.Count;
			loading = true;
			scenes [index].build ();
			loading = false;
			foreach (Component component in objects.Skip (first).SelectMany (o => o.components).ToArray ()) {
				Call (component, "Awake");
			}
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; }
		public static string persistentDataPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "Storybook");

		public static SystemLanguage systemLanguage {
			get {
				SystemLanguage language;
				return Enum.TryParse (CultureInfo.CurrentUICulture.EnglishName.Split (' ') [0], out language) ? language : SystemLanguage.Unknown;
			}
		}

		public static void LoadLevel (string name)
		{
			// The new scene is built and woken before LoadLevel returns; Unity loads it later in
			// the frame.
			loadedLevel = Host.scenes.FindIndex (scene => scene.name == name);
			loadedLevelName = name;
			Host.Load (loadedLevel);
		}

		public static void Quit ()
		{
			Console.WriteLine ("Application.Quit");
			Host.quit = true;
		}

		public static void OpenURL (string url) => Console.WriteLine ("Application.OpenURL " + url);
	}

	public static class Input
	{
		public static bool GetKeyUp (KeyCode key) => Host.keyUp == key;
	}

	public static class Resources
	{
		public static Object Load (string path)
		{
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists (file) ? new TextAsset { text = File.ReadAllText (file) } : null;
		}
	}

	public static class Handheld
	{
		// Nothing is shown here: the movie's name is printed.
		public static void PlayFullScreenMovie (string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) => Console.WriteLine ("Handheld.PlayFullScreenMovie " + path);
	}

	public class TextAsset : Object { public string text; }

	public class AnimationClip : Object { }

	public sealed class Animation : Component
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip> ();
		string playing;

		public void AddClip (AnimationClip clip, string newName) => clips [newName] = clip;

		public AnimationClip GetClip (string name) => clips.GetValueOrDefault (name);

		/// <summary>
		/// IsPlaying stays true for the last name played, whereas Unity's turns false when the clip
		/// ends.
		/// </summary>
		public void Play (string animation) => playing = animation;

		public bool IsPlaying (string name) => playing == name;
	}

	public sealed class AudioSource : Component
	{
		public AudioRolloffMode rolloffMode;
		public bool mute;

		public bool isPlaying { get; private set; }

		/// <summary>
		/// There is no clip, so isPlaying stays true once set, whereas Unity's turns false when the
		/// clip ends.
		/// </summary>
		public void Play () => isPlaying = true;
	}

	public sealed class TextMesh : Component { public string text; }

	public sealed class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds (float seconds) => this.seconds = seconds;
	}

	public struct Vector3 { public static readonly Vector3 zero; }

	public struct Quaternion { public static readonly Quaternion identity; }

	public struct Color { public static readonly Color black; }

	public enum KeyCode { Escape }

	public enum AudioRolloffMode { Linear }

	public enum FullScreenMovieControlMode { CancelOnInput }

	public enum FullScreenMovieScalingMode { Fill }

	// Only the game's languages; any other reads as Unknown.
	public enum SystemLanguage { English, French, German, Unknown }
}
