using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using EngineHost;
using UObject = UnityEngine.Object;

/// <summary>
/// The start: boots the game into the garage, then plays a person's actions, one a line from
/// standard input, and prints what changes on the screen. The first argument names a folder that
/// keeps the saved game; without it each run is a new player.
/// </summary>
public static class Program
{
	static Dictionary<string, string> seen = new Dictionary<string, string>();
	// The messages the garage's buttons send; the rest only the game's code or the SDK's answers send.
	static string[] buttonMsgs = { "ShowMainMenu", "ShowSelectLevel", "ShowShopDlg", "ShowFreeCoinDlg", "ShowMissionDlg", "ShowSettingDlg",
		"ShowRankDlg", "ShowLoginRewardDlg", "ShowMaintainTimerDlg", "ShowNoticeDlg" };
	static string scene = "";

	public static void Main(string[] args)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Host.reset();
		Host.setPrefsFolder(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N")));
		Scenes.registerAll();
		Scenes.boot();
		changes();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			if (line == "quit")
				break;
			try
			{
				act(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("  ! " + (e is TargetInvocationException ? e.InnerException : e).Message);
			}
			changes();
		}
	}

	static void act(string line)
	{
		string[] w = line.Split(new[] { ' ' }, 2);
		string arg = w.Length > 1 ? w[1] : null;
		switch (w[0])
		{
		case "wait":
			Host.step(float.Parse(arg));
			return;
		case "screen":
			foreach (Transform t in UObject.FindObjectsOfType<Transform>())
				if (t.parent == null && t.GetComponents<Canvas>().Length > 0)
					print(t, "  ");
			return;
		case "press":
			Host.pointerDown(find(arg));
			break;
		case "release":
			Host.pointerUp(find(arg));
			break;
		case "click":
			GameObject b = find(arg);
			tappable(b);
			Host.click(b);
			break;
		case "tilt":
			Host.acceleration = new Vector3(float.Parse(arg), 0, -1);
			break;
		case "key":
			Host.pressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg));
			break;
		case "msg":
			// as a button of the garage screen sends it: only those that open a screen or dialog
			string[] m = arg.Split(new[] { ' ' }, 2);
			if (Application.loadedLevelName != XGlobal.XReadOnly.GARAGE_SCENE_NAME || Array.IndexOf(buttonMsgs, m[0]) < 0)
				throw new Exception("no button here sends " + m[0]);
			MsgFacade.sendMsg((MsgFacade.MsgType)Enum.Parse(typeof(MsgFacade.MsgType), m[0]), m.Length < 2 ? null : value(m[1]));
			break;
		case "type":
			InputField f = UObject.FindObjectOfType<InputField>();
			if (f == null)
				throw new Exception("no active input field");
			f.text = arg ?? "";
			break;
		default:
			tap(w[0], arg);
			break;
		}
		Host.frame();
	}

	// A handler as the inspector wires a button to it: "Type.method args" on the first active
	// component of that type, "Type#2.method" on the third. A GameObject argument is the button of
	// that name; the words of args go to the parameters in turn, the last one taking the rest.
	// The button, where the line names it or the scene wired it to the handler, must be tappable.
	static void tap(string what, string arg)
	{
		int dot = what.LastIndexOf('.');
		string[] tn = what.Substring(0, dot).Split('#');
		Type type = typeof(XGlobal).Assembly.GetType(tn[0]);
		if (type == null || !typeof(Component).IsAssignableFrom(type))
			throw new Exception("no component " + tn[0]);
		MethodInfo mi = type.GetMethod(what.Substring(dot + 1));
		if (mi == null || mi.IsStatic)
			throw new Exception("no handler " + what);
		List<UObject> found = new List<UObject>(UObject.FindObjectsOfType(type));
		int n = tn.Length > 1 ? int.Parse(tn[1]) : 0;
		if (n >= found.Count)
			throw new Exception("no active " + what.Substring(0, dot));
		Component c = (Component)found[n];
		Button wired = Host.buttonOf(c, mi.Name);
		if (wired != null)
			tappable(wired.gameObject);
		ParameterInfo[] ps = mi.GetParameters();
		string[] args = arg == null ? new string[0] : arg.Split(new[] { ' ' }, Math.Max(1, ps.Length));
		object[] a = new object[ps.Length];
		GameObject temp = null;
		for (int i = 0; i < ps.Length; i++)
		{
			Type p = ps[i].ParameterType;
			if (i >= args.Length)
				a[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
			else if (p == typeof(GameObject))
			{
				Transform t = named(c.transform, args[i]);
				if (t != null)
					tappable(t.gameObject);
				a[i] = t != null ? t.gameObject : temp = new GameObject(args[i]);
			}
			else
				a[i] = p.IsEnum ? Enum.Parse(p, args[i]) : p == typeof(object) ? value(args[i]) : Convert.ChangeType(args[i], p);
		}
		mi.Invoke(c, a);
		if (temp != null)
			UObject.Destroy(temp);
	}

	// a person taps only a shown button that is interactable
	static void tappable(GameObject b)
	{
		Selectable[] s = b.GetComponents<Selectable>();
		if (!b.activeInHierarchy || s.Length > 0 && !s[0].interactable)
			throw new Exception(b.name + " is " + (b.activeInHierarchy ? "disabled" : "hidden") + ": no one can tap it");
	}

	// a number (also an enum's value) or a text
	static object value(string s)
	{
		int n;
		return int.TryParse(s, out n) ? (object)n : s;
	}

	static Transform named(Transform t, string name)
	{
		if (t.name == name)
			return t;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform r = named(t.GetChild(i), name);
			if (r != null)
				return r;
		}
		return null;
	}

	// the active object of that name, "name#2" the third one
	static GameObject find(string name)
	{
		string[] p = name.Split('#');
		int n = p.Length > 1 ? int.Parse(p[1]) : 0;
		foreach (Transform t in UObject.FindObjectsOfType<Transform>())
			if (t.name == p[0] && n-- == 0)
				return t.gameObject;
		throw new Exception("no active " + name);
	}

	static void print(Transform t, string indent)
	{
		if (!t.gameObject.activeSelf)
			return;
		Text x = t.GetComponents<Text>().Length > 0 ? t.GetComponent<Text>() : null;
		Console.WriteLine(indent + t.name + (x != null && x.text != "" ? ": " + x.text : ""));
		for (int i = 0; i < t.childCount; i++)
			print(t.GetChild(i), indent + " ");
	}

	static string path(Transform t)
	{
		return t.parent == null ? t.name : path(t.parent) + "/" + t.name;
	}

	// What a person sees change: the scene, dialogs that open or close, texts that appear or change.
	static void changes()
	{
		if (Application.loadedLevelName != scene)
			Console.WriteLine("  scene " + (scene = Application.loadedLevelName));
		Dictionary<string, string> now = new Dictionary<string, string>();
		foreach (BaseUI d in UObject.FindObjectsOfType<BaseUI>())
			if (d.isShow)
				now["[" + d.name + "]"] = null;
		foreach (Text t in UObject.FindObjectsOfType<Text>())
		{
			string p = path(t.transform), k = p;
			for (int i = 2; now.ContainsKey(k); i++)
				k = p + "#" + i;
			now[k] = t.text;
		}
		foreach (string k in seen.Keys)
			if (k.StartsWith("[") && !now.ContainsKey(k))
				Console.WriteLine("  closed " + k);
		foreach (KeyValuePair<string, string> kv in now)
		{
			string old;
			if (kv.Value == null && !seen.ContainsKey(kv.Key))
				Console.WriteLine("  opened " + kv.Key);
			else if (!string.IsNullOrEmpty(kv.Value) && (!seen.TryGetValue(kv.Key, out old) || old != kv.Value))
				Console.WriteLine("  " + kv.Key + ": " + kv.Value);
		}
		seen = now;
	}
}
