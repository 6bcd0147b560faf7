// Engine stand-in: PlayerPrefs, kept in a file (prefs.txt) in a folder the host sets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static string folder;
		static Dictionary<string, object> vals;
		static CultureInfo inv = CultureInfo.InvariantCulture;

		static Dictionary<string, object> v
		{
			get { if (vals == null) open(Path.Combine(AppContext.BaseDirectory, "save")); return vals; }
		}
		// one line a key: name, type (i, f, s) and value, tab separated, with \ escapes
		internal static void open(string dir)
		{
			folder = dir;
			vals = new Dictionary<string, object>();
			string f = Path.Combine(dir, "prefs.txt");
			if (!File.Exists(f)) return;
			foreach (string line in File.ReadAllLines(f))
			{
				string[] p = line.Split('\t');
				if (p.Length < 3) continue;
				string k = unesc(p[0]), s = unesc(p[2]);
				vals[k] = p[1] == "i" ? int.Parse(s, inv) : p[1] == "f" ? (object)float.Parse(s, inv) : s;
			}
		}
		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (var e in v)
				b.Append(esc(e.Key)).Append('\t').Append(e.Value is int ? "i" : e.Value is float ? "f" : "s").Append('\t')
					.Append(esc(Convert.ToString(e.Value, inv))).Append('\n');
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "prefs.txt"), b.ToString());
		}
		static string esc(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string unesc(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) { c = s[++i]; c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c; }
				b.Append(c);
			}
			return b.ToString();
		}
		/// <summary>
		/// Each Set writes the whole file at once, while Unity keeps changes in memory until Save
		/// is called or the application quits.
		/// </summary>
		static void set(string k, object o) { v[k] = o; Save(); }
		public static void SetInt(string k, int i) { set(k, i); }
		public static void SetFloat(string k, float f) { set(k, f); }
		public static void SetString(string k, string s) { set(k, s ?? ""); }
		public static int GetInt(string k, int d) { object o; return v.TryGetValue(k, out o) && o is int ? (int)o : d; }
		public static float GetFloat(string k, float d) { object o; return v.TryGetValue(k, out o) && o is float ? (float)o : d; }
		public static string GetString(string k) { return GetString(k, ""); }
		public static string GetString(string k, string d) { object o; return v.TryGetValue(k, out o) && o is string ? (string)o : d; }
		public static bool HasKey(string k) { return v.ContainsKey(k); }
	}
}
