// Stand-in for the Unity engine's PlayerPrefs: kept in a text file the host names (one "key<TAB>value" a line), see README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Only strings are kept here; Unity's PlayerPrefs also offers GetInt, GetFloat, HasKey,
	/// DeleteKey and Save.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;
		static bool changed;

		public static string GetString(string key)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : "";
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
			changed = true;
		}

		internal static void Load(string path)
		{
			file = path;
			values.Clear();
			if (!File.Exists(path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0)
				{
					values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
				}
			}
		}

		internal static void SaveIfChanged()
		{
			if (!changed || file == null)
			{
				return;
			}
			changed = false;
			var text = new StringBuilder();
			foreach (var pair in values)
			{
				text.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
			}
			try
			{
				File.WriteAllText(file, text.ToString(), new UTF8Encoding(false));
			}
			catch (Exception e)
			{
				Debug.LogError("PlayerPrefs: " + e.Message);
			}
		}

		static string Escape(string s)
		{
			return (s ?? "").Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			var result = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					result.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
				{
					result.Append(s[i]);
				}
			}
			return result.ToString();
		}
	}
}
