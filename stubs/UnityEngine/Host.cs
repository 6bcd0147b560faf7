// Engine stand-in: the host side (not Unity's): scene and prefab builders, frames, input, log, prefs folder.
using System;
using UnityEngine;

namespace EngineHost
{
	public static partial class Host
	{
		public static float frameTime = 1f / 30f;
		public static Vector3 acceleration = new Vector3(0, 0, -1);
		public static Action<string> log = Console.WriteLine;

		// destroys every object (kept ones too) and forgets builders, coroutines, time and input
		public static void reset()
		{
			Engine.reset();
			Time.reset();
			Input.pressed.Clear(); Input.down.Clear();
			acceleration = new Vector3(0, 0, -1);
			frameTime = 1f / 30f;
			Application.level = "";
			// the native size again: the game halves it by SetResolution and takes it at boot
			Screen.width = 1280;
			Screen.height = 720;
			UnityEngine.Random.reset();
		}
		public static void setPrefsFolder(string dir) { PlayerPrefs.open(dir); }
		public static void registerScene(string name, Action builder) { Engine.scenes[name] = builder; }
		public static void registerPrefab(string path, Func<GameObject> builder)
		{
			Engine.prefabBuilders[path] = builder;
			Engine.assets.Remove(path);
		}
		// runs a in the build phase: new objects wake when it returns
		public static void build(Action a) { Engine.build(a); }
		public static void frame() { Engine.frame(frameTime); }
		public static void step(float seconds) { for (float t = 0; t < seconds - 1e-4f; t += frameTime) frame(); }
		public static void pressKey(KeyCode k) { Input.pressed.Add(k); }
	}
}
