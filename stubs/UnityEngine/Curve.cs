// Engine stand-in: AnimationCurve and Keyframe (Hermite evaluation with flat tangents, clamped at both ends).
using System;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value;
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public float Evaluate(float t)
		{
			int n = keys.Length;
			if (n == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			if (t >= keys[n - 1].time) return keys[n - 1].value;
			int i = 0;
			while (t > keys[i + 1].time) i++;
			Keyframe a = keys[i], b = keys[i + 1];
			float s = (t - a.time) / (b.time - a.time);
			return a.value + (b.value - a.value) * s * s * (3 - 2 * s);
		}
	}
}
