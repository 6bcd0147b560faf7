using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs an action after a delay: start() is the enumerator a caller hands to its own StartCoroutine,
/// delayDo() runs it on a runner of its own that survives scene loads.
/// </summary>
public class DelayInvoke : MonoBehaviour
{
	private static DelayInvoke runner;

	public static IEnumerator start(Action action, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}

	public static void delayDo(Action action, float seconds)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("DelayInvoke");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<DelayInvoke>();
		}
		runner.StartCoroutine(start(action, seconds));
	}
}
