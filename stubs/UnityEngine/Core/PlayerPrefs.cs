// Stand-in for the Unity engine: UnityEngine.PlayerPrefs. The keys live in the text file "PlayerPrefs.txt" in
// Application.persistentDataPath, one key a line: type (i, f or s), key and value separated by tabs, with
// backslash, tab, newline and carriage return escaped. The file is read on first use and written on Save and at
// the end of each frame that changed a key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string c_FileName = "PlayerPrefs.txt";

		struct Entry
		{
			public char m_Type;
			public string m_Value;
		}

		static Dictionary<string, Entry> s_Values;
		static string s_FilePath;
		static bool s_bDirty;

		public static void SetInt(string key, int value)
		{
			Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			Entry e;
			int v;
			if (TryGet(key, 'i', out e) && int.TryParse(e.m_Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
			{
				return v;
			}
			return defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			Entry e;
			float v;
			if (TryGet(key, 'f', out e) && float.TryParse(e.m_Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
			{
				return v;
			}
			return defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Set(key, 's', value ?? "");
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			Entry e;
			if (TryGet(key, 's', out e))
			{
				return e.m_Value;
			}
			return defaultValue;
		}

		public static bool HasKey(string key)
		{
			return key != null && Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (key != null && Values.Remove(key))
			{
				s_bDirty = true;
			}
		}

		public static void Save()
		{
			Load();
			Write();
		}

		static Dictionary<string, Entry> Values
		{
			get
			{
				Load();
				return s_Values;
			}
		}

		static void Set(string key, char type, string value)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			Entry e;
			e.m_Type = type;
			e.m_Value = value;
			Values[key] = e;
			s_bDirty = true;
		}

		static bool TryGet(string key, char type, out Entry e)
		{
			if (key != null && Values.TryGetValue(key, out e) && e.m_Type == type)
			{
				return true;
			}
			e = default(Entry);
			return false;
		}

		static void Load()
		{
			if (s_Values != null)
			{
				return;
			}
			s_Values = new Dictionary<string, Entry>();
			s_FilePath = Path.Combine(Application.persistentDataPath, c_FileName);
			s_bDirty = false;
			if (!File.Exists(s_FilePath))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(s_FilePath, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3 || parts[0].Length != 1)
				{
					continue;
				}
				Entry e;
				e.m_Type = parts[0][0];
				e.m_Value = Unescape(parts[2]);
				s_Values[Unescape(parts[1])] = e;
			}
		}

		static void Write()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, Entry> kv in s_Values)
			{
				sb.Append(kv.Value.m_Type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.m_Value)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(s_FilePath));
			string temp = s_FilePath + ".tmp";
			File.WriteAllText(temp, sb.ToString(), new UTF8Encoding(false));
			File.Move(temp, s_FilePath, true);
			s_bDirty = false;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			if (s.IndexOf('\\') < 0)
			{
				return s;
			}
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		// End of frame and quit: write what changed.
		internal static void Flush()
		{
			if (s_Values != null && s_bDirty)
			{
				Write();
			}
		}

		// Engine.Reset: write what changed, then forget the keys so that they are read again from the file of the
		// current GAME_DATA_DIR.
		internal static void ResetCache()
		{
			Flush();
			s_Values = null;
			s_FilePath = null;
			s_bDirty = false;
		}
	}
}
