// Engine stand-in: Time, driven by the host's frames (deltaTime scaled by timeScale).
namespace UnityEngine
{
	public static class Time
	{
		static float dt, udt;
		internal static float fixedAcc;
		internal static int frameCount;
		public static float time, timeScale = 1, fixedDeltaTime = 0.02f;
		public static float deltaTime { get { return Engine.inFixed ? fixedDeltaTime : dt; } }
		public static float unscaledDeltaTime { get { return udt; } }

		internal static void advance(float d)
		{
			udt = d;
			// Unity caps deltaTime at maximumDeltaTime; here any host step passes in whole.
			dt = d * timeScale;
			time += dt;
			frameCount++;
		}
		internal static void reset()
		{
			dt = udt = fixedAcc = time = 0;
			timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0;
		}
	}
}
