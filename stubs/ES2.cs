// Stand-in for Easy Save 2 (ES2): a small working replacement that really saves. A path is
// "file?tag=name"; a file holds its tags as a JSON object of texts.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using ES2Types;

public class ES2
{
	public enum SaveLocation { PlayerPrefs }

	public static void Save<T> (T value, string path)
	{
		Dictionary<string, string> tags = Tags (path);
		tags [Tag (path)] = ES2Type.Write (value);
		Directory.CreateDirectory (Path.GetDirectoryName (FileOf (path)));
		File.WriteAllText (FileOf (path), JsonSerializer.Serialize (tags));
	}

	public static bool Exists (string path) => Tags (path).ContainsKey (Tag (path));

	public static T Load<T> (string path) => ES2Type.Read<T> (Tags (path) [Tag (path)]);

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

namespace ES2Types
{
	using System;
	using System.Globalization;

	// How a value is written as text and read back.
	public static class ES2Type
	{
		public static string Write (object value) => Convert.ToString (value, CultureInfo.InvariantCulture);

		public static T Read<T> (string text) => (T)Convert.ChangeType (text, typeof(T), CultureInfo.InvariantCulture);
	}
}
