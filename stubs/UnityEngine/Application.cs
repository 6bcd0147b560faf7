// Engine stand-in: Application (scene loads through the host's scene builders), Screen, QualitySettings, Random.
namespace UnityEngine
{
	public static class Application
	{
		internal static string level = "";
		public static string loadedLevelName { get { return level; } }
		public static bool isPlaying { get { return true; } }
		public static string version = "1.0";
		public static int targetFrameRate = -1;
		public static bool runInBackground;

		// the load happens at the start of the next frame: every object not kept is destroyed, the scene's builder runs
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.loads.Add(new System.Collections.Generic.KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}
		public static void OpenURL(string url) { EngineHost.Host.log("Open URL: " + url); }
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public static class QualitySettings
	{
		public static int antiAliasing;
	}

	public static class Random
	{
		static System.Random r = new System.Random(0);
		internal static void reset() { r = new System.Random(0); }
		public static int Range(int min, int max) { return max <= min ? min : r.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)r.NextDouble() * (max - min); }
	}
}
