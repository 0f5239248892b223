// Stand-in for the Unity engine: an empty MonoBehaviour and PlayerPrefs over an in-memory dictionary,
// with only the members that src/ calls. Nothing is written to disk.
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour
	{
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object> ();

		public static bool HasKey (string key)
		{
			return prefs.ContainsKey (key);
		}

		public static string GetString (string key)
		{
			return prefs.TryGetValue (key, out object value) && value is string s ? s : "";
		}

		public static void SetString (string key, string value)
		{
			prefs [key] = value;
		}

		public static int GetInt (string key)
		{
			return prefs.TryGetValue (key, out object value) && value is int i ? i : 0;
		}

		public static void SetInt (string key, int value)
		{
			prefs [key] = value;
		}

		public static void DeleteKey (string key)
		{
			prefs.Remove (key);
		}

		public static void DeleteAll ()
		{
			prefs.Clear ();
		}
	}
}
