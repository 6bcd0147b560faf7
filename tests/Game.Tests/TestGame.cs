using System.IO;
using EngineHost;
using Xunit;

// The game keeps static state (PlayerPrefs, singletons, the message list), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on a fresh engine with empty PlayerPrefs, booted as the host program boots.
/// </summary>
public static class TestGame
{
	public static void fresh()
	{
		Host.reset();
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		Host.setPrefsFolder(dir);
	}

	public static void boot()
	{
		fresh();
		Scenes.registerAll();
		Scenes.boot();
	}
}
