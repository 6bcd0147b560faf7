// Engine stand-in: Input (tilt and keys that the host sets), KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static Vector3 acceleration { get { return EngineHost.Host.acceleration; } }
		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }

		// a key pressed by the host is down during the next frame only
		internal static void nextFrame()
		{
			HashSet<KeyCode> t = down;
			down = pressed;
			pressed = t;
			pressed.Clear();
		}
	}
}
