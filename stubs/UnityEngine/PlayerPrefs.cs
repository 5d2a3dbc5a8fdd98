// Stand-in for UnityEngine.PlayerPrefs: a file in Application.persistentDataPath, written at the end
// of a frame that changed it and on Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, object> values;
		static bool dirty;

		static string file {
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
		}

		static Dictionary<string, object> prefs {
			get {
				if(values == null) load();
				return values;
			}
		}

		static void load() {
			values = new Dictionary<string, object>();
			if(!File.Exists(file)) return;
			foreach(string line in File.ReadAllLines(file)) {
				string[] parts = line.Split('\t');
				if(parts.Length != 3) continue;
				string key = Uri.UnescapeDataString(parts[1]);
				string value = Uri.UnescapeDataString(parts[2]);
				if(parts[0] == "i") values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if(parts[0] == "f") values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else values[key] = value;
			}
		}

		internal static void reload() {
			values = null;
			dirty = false;
		}

		internal static void flush() {
			if(dirty) Save();
		}

		public static void Save() {
			StringBuilder text = new StringBuilder();
			foreach(KeyValuePair<string, object> pair in prefs) {
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				text.Append(type).Append('\t').Append(Uri.EscapeDataString(pair.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
			}
			File.WriteAllText(file, text.ToString());
			dirty = false;
		}

		static void set(string key, object value) {
			prefs[key] = value;
			dirty = true;
		}

		static T get<T>(string key, T defaultValue) {
			object value;
			return prefs.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static void SetInt(string key, int value) { set(key, value); }
		public static void SetFloat(string key, float value) { set(key, value); }
		public static void SetString(string key, string value) { set(key, value); }
		public static int GetInt(string key) { return get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return get(key, defaultValue); }
		public static float GetFloat(string key) { return get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return get(key, defaultValue); }
		public static string GetString(string key) { return get(key, ""); }
		public static string GetString(string key, string defaultValue) { return get(key, defaultValue); }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }

		public static void DeleteKey(string key) {
			if(prefs.Remove(key)) dirty = true;
		}

		public static void DeleteAll() {
			prefs.Clear();
			dirty = true;
		}
	}
}
