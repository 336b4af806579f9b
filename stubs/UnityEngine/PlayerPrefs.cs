// Stand-in for Unity's PlayerPrefs: int, float and string values kept in a file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Small saved values by key. Every change is written at once to PlayerPrefs.txt in Application.persistentDataPath
	/// (one line per key: type, key, value); the file is read again after EngineHost.Reset or when that folder changes.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly object sync = new object();
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath
		{
			// Unity keeps these values in a store that depends on the platform, such as the
			// registry on Windows or a plist on macOS, rather than in a text file under
			// Application.persistentDataPath.
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object value = Get(key);
			return value is int ? (int)value : defaultValue;
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object value = Get(key);
			return value is float ? (float)value : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key) as string ?? defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Get(key) != null;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static void DeleteKey(string key)
		{
			lock (sync)
			{
				Load().Remove(key);
				Save();
			}
		}

		public static void DeleteAll()
		{
			lock (sync)
			{
				Load().Clear();
				Save();
			}
		}

		/// <summary>Writes the values to the file.</summary>
		public static void Save()
		{
			lock (sync)
			{
				var text = new StringBuilder();
				foreach (var pair in Load())
				{
					char type = pair.Value is int ? 'i' : pair.Value is float ? 'f' : 's';
					string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
					text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
				}
				File.WriteAllText(FilePath, text.ToString());
			}
		}

		/// <summary>Forgets the values read, so the next use reads the file again.</summary>
		internal static void ClearCache()
		{
			lock (sync)
			{
				values = null;
				loadedFrom = null;
			}
		}

		static object Get(string key)
		{
			lock (sync)
			{
				object value;
				return Load().TryGetValue(key, out value) ? value : null;
			}
		}

		static void Set(string key, object value)
		{
			lock (sync)
			{
				Load()[key] = value;
				// Each Set writes the whole file at once; Unity keeps changes in memory until Save
				// is called or the application quits.
				Save();
			}
		}

		static Dictionary<string, object> Load()
		{
			string path = FilePath;
			if (values != null && loadedFrom == path)
				return values;
			values = new Dictionary<string, object>();
			loadedFrom = path;
			if (!File.Exists(path))
				return values;
			foreach (var line in File.ReadAllLines(path))
			{
				var parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				if (parts[0] == "i")
					values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "f")
					values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else
					values[key] = value;
			}
			return values;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			var result = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length)
				{
					result.Append(s[i]);
					continue;
				}
				char next = s[++i];
				result.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next);
			}
			return result.ToString();
		}
	}
}
