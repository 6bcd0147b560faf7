// Stands in for iTween's FloatUpdate, the one iTween member the game calls.
using UnityEngine;

public class iTween
{
	/// <summary>
	/// One frame's step of current towards target: the gap shrinks by speed * deltaTime of itself,
	/// so the value eases in and never overshoots.
	/// </summary>
	public static float FloatUpdate(float current, float target, float speed)
	{
		return current + (target - current) * Mathf.Clamp01(speed * Time.deltaTime);
	}
}
