// Stand-in for the Unity engine's PlayerPrefs (UnityEngine): keys kept in a text file in the GAME_DATA folder, written for this project.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class PlayerPrefs {
		const string FileName = "playerprefs.txt";
		static Dictionary<string, object> _values;

		static Dictionary<string, object> Values {
			get {
				if (_values == null) {
					// Values are read from the text file on first access, while Unity keeps them
					// in each platform's own store, such as the registry on Windows.
					Load();
				}
				return _values;
			}
		}

		static string FilePath {
			get { return Path.Combine(Application.dataPath, FileName); }
		}

		public static int GetInt(string key) {
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue) {
			return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static string GetString(string key) {
			return Values.TryGetValue(key, out object v) && v is string s ? s : "";
		}

		public static void SetInt(string key, int value) {
			Values[key] = value;
		}

		public static void SetString(string key, string value) {
			Values[key] = value ?? "";
		}

		public static void DeleteAll() {
			Values.Clear();
		}

		// One line per key: type letter, tab, escaped key, tab, escaped value.
		public static void Save() {
			var text = new StringBuilder();
			foreach (var pair in Values) {
				string type = pair.Value is int ? "i" : "s";
				string value = pair.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : (string)pair.Value;
				text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(FilePath, text.ToString());
		}

		internal static void Load() {
			_values = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) {
				return;
			}
			foreach (string line in File.ReadAllLines(FilePath)) {
				string[] parts = line.Split('\t');
				if (parts.Length != 3) {
					continue;
				}
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) {
					_values[key] = i;
				} else if (parts[0] == "s") {
					_values[key] = value;
				}
			}
		}

		static string Escape(string s) {
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s) {
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\' && i + 1 < s.Length) {
					char c = s[++i];
					b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				} else {
					b.Append(s[i]);
				}
			}
			return b.ToString();
		}
	}
}
