using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game keeps static state (PlayerPrefs, singletons, the message list), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test as a new run of the program, booted as the host program boots, and holds what
/// the tests share: the money salt, a tapped object, what the screen shows, the log.
/// </summary>
public static class TestGame
{
	public const float salt = -928746f;
	static string prefs;

	// A new process: the engine, and the statics that the game or a test changes, as a start has them;
	// empty PlayerPrefs unless the saved game is kept.
	public static void fresh(bool keepPrefs = false)
	{
		if (keepPrefs)
			PlayerPrefs.Save();
		Host.reset();
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Host.log = System.Console.WriteLine;
		RiseSdk.paid = false;
		Screen.SetResolution(1280, 720, true);
		XGlobal.curBigLv = XGlobal.curSubLv = RatingDlg.curLevelStarNum = 0;
		GameUI.gamePause = false;
		BindingFlags s = BindingFlags.NonPublic | BindingFlags.Static;
		typeof(UILoading).GetField("gotoGame", s).SetValue(null, true);
		typeof(RaceScene).GetField("fpsChecked", s).SetValue(null, false);
		((System.Collections.IList)typeof(MsgFacade).GetField("mediators", s).GetValue(null)).Clear();
		if (!keepPrefs)
			Directory.CreateDirectory(prefs = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName()));
		Host.setPrefsFolder(prefs);
	}

	public static void boot(bool keepPrefs = false)
	{
		fresh(keepPrefs);
		Scenes.registerAll();
		Scenes.boot();
	}

	public static float gold()
	{
		return LocalDB.gold - salt;
	}

	public static float gems()
	{
		return LocalDB.diamond - salt;
	}

	// The sender of a tap, as the handlers read it by name.
	public static GameObject button(string name)
	{
		return new GameObject(name);
	}

	public static string text(Component root, string path)
	{
		return root.transform.Find(path).GetComponent<Text>().text;
	}

	public static bool on(Component root, string path = null)
	{
		return (path == null ? root.transform : root.transform.Find(path)).gameObject.activeSelf;
	}

	// The lines a person would see or hear from now on, till the test ends.
	public static List<string> logged()
	{
		List<string> l = new List<string>();
		Host.log = l.Add;
		return l;
	}
}
