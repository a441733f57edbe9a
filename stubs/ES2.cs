// Stand-in for Easy Save 2 (ES2): a small working replacement that really saves. A path is
// "file?tag=name"; a file holds its tags as a JSON object of texts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

public class ES2
{
	public enum SaveLocation { PlayerPrefs }

	public static void Save<T> (T value, string path)
	{
		Dictionary<string, string> tags = Tags (path);
		tags [Tag (path)] = Convert.ToString (value, CultureInfo.InvariantCulture);
		Directory.CreateDirectory (Path.GetDirectoryName (FileOf (path)));
		File.WriteAllText (FileOf (path), JsonSerializer.Serialize (tags));
	}

	public static bool Exists (string path) => Tags (path).ContainsKey (Tag (path));

	public static T Load<T> (string path) => (T)Convert.ChangeType (Tags (path) [Tag (path)], typeof(T), CultureInfo.InvariantCulture);

	static string FileOf (string path) => path.Remove (path.IndexOf ("?tag="));

	static string Tag (string path) => path.Substring (path.IndexOf ("?tag=") + 5);

	static Dictionary<string, string> Tags (string path) => File.Exists (FileOf (path))
		? JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (FileOf (path))) : new Dictionary<string, string> ();
}

public class ES2Settings
{
	public bool encrypt;
	public string pcDataPath;
	public ES2.SaveLocation saveLocation;
}

