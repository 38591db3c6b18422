// Stand-in of Unity's PlayerPrefs: keys kept in memory and in a file under Application.persistentDataPath, written by Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) prefs[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				return prefs;
			}
		}
		internal static void Reload() { prefs = null; }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void SetInt(string key, int value) { Prefs[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Prefs[key] = value.ToString("R", CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return Prefs.ContainsKey(key) && int.TryParse(Prefs[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { float v; return Prefs.ContainsKey(key) && float.TryParse(Prefs[key], NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		/// <summary>
		/// Every value is kept as text, so GetString on a key set by SetInt gives its digits here,
		/// where Unity gives the default.
		/// </summary>
		public static string GetString(string key, string defaultValue) { return Prefs.ContainsKey(key) ? Prefs[key] : defaultValue; }

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			List<string> lines = new List<string>();
			// Newlines in a value are saved as spaces, which Unity does not do.
			foreach (var p in Prefs) lines.Add(p.Key + "\t" + (p.Value ?? "").Replace("\n", " "));
			File.WriteAllLines(FilePath, lines);
		}
	}
}
