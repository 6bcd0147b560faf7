// Stands in for the GoKit tween library (Go, GoTween, GoTweenConfig, GoSpline) as far as the game calls it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Go
{
	private static List<GoTween> tweens = new List<GoTween>();
	private static GoRunner runner;

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		if (runner == null)
		{
			// A runner destroyed by an engine reset takes its tweens along.
			tweens.Clear();
			GameObject go = new GameObject("GoRunner");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<GoRunner>();
		}
		GoTween tween = new GoTween(target, duration, config);
		tweens.Add(tween);
		return tween;
	}

	/// <summary>
	/// The killed tweens stop where they are and never call their completion handler.
	/// </summary>
	public static void killAllTweensWithTarget(object target)
	{
		for (int i = tweens.Count - 1; i >= 0; i--)
		{
			if (tweens[i].target == target)
			{
				tweens[i].state = GoTweenState.Destroyed;
				tweens.RemoveAt(i);
			}
		}
	}

	internal static void update(float deltaTime)
	{
		// A copy, since handlers start and kill tweens while this runs.
		GoTween[] running = tweens.ToArray();
		for (int i = 0; i < running.Length; i++)
		{
			if (running[i].state == GoTweenState.Running)
				running[i].update(deltaTime);
			if (running[i].state != GoTweenState.Running)
				tweens.Remove(running[i]);
		}
	}
}

/// <summary>
/// Hidden object that ticks every tween once a frame, on scaled time.
/// </summary>
public class GoRunner : MonoBehaviour
{
	void Update()
	{
		Go.update(Time.deltaTime);
	}
}

public class GoTween
{
	public object target;
	public GoTweenState state = GoTweenState.Running;

	private float duration;
	private GoTweenConfig config;
	private float elapsed;
	private object[] startValues;
	private Action<GoTween> onComplete;

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
		startValues = new object[config.props.Count];
		for (int i = 0; i < startValues.Length; i++)
			startValues[i] = config.props[i].read(target);
	}

	public GoTween setOnCompleteHandler(Action<GoTween> onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	/// <summary>
	/// Moves the properties to this frame's point; at the end the state leaves Running.
	/// </summary>
	internal void update(float deltaTime)
	{
		// A tween whose object was destroyed (a scene change) ends without completing.
		UnityEngine.Object unityTarget = target as UnityEngine.Object;
		if (target is UnityEngine.Object && unityTarget == null)
		{
			state = GoTweenState.Destroyed;
			return;
		}
		elapsed += deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		for (int i = 0; i < startValues.Length; i++)
			config.props[i].apply(target, startValues[i], t);
		if (config.onUpdateAction != null)
			config.onUpdateAction(this);
		if (t < 1f)
			return;
		state = GoTweenState.Complete;
		if (onComplete != null)
			onComplete(this);
	}
}

public class GoTweenConfig
{
	/// <summary>
	/// One changed property: its start is read when the tween begins, then it is set at each point t (0..1).
	/// </summary>
	internal class Prop
	{
		public Func<object, object> read;
		public Action<object, object, float> apply;
	}

	internal List<Prop> props = new List<Prop>();
	internal Action<GoTween> onUpdateAction;

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		props.Add(new Prop {
			read = target => getMember(target, propertyName),
			apply = (target, start, t) => {
				float from = (float)start;
				setMember(target, propertyName, Mathf.Lerp(from, isRelative ? from + endValue : endValue, t));
			}
		});
		return this;
	}

	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
	{
		props.Add(new Prop {
			read = target => getMember(target, propertyName),
			apply = (target, start, t) => {
				Color from = (Color)start;
				setMember(target, propertyName, Color.Lerp(from, isRelative ? from + endValue : endValue, t));
			}
		});
		return this;
	}

	/// <summary>
	/// Moves a Transform along the path; it faces the path ahead or lookTarget as lookAtType says.
	/// </summary>
	public GoTweenConfig positionPath(GoSpline path, bool isRelative = false, GoLookAtType lookAtType = GoLookAtType.None, Transform lookTarget = null)
	{
		props.Add(new Prop {
			read = target => ((Transform)target).position,
			apply = (target, start, t) => {
				Transform trans = (Transform)target;
				Vector3 offset = isRelative ? (Vector3)start : Vector3.zero;
				trans.position = path.getPointOnPath(t) + offset;
				if (lookAtType == GoLookAtType.NextPathNode && t < 1f)
					trans.LookAt(path.getPointOnPath(Mathf.Min(1f, t + 0.01f)) + offset);
				else if (lookAtType == GoLookAtType.TargetTransform && lookTarget != null)
					trans.LookAt(lookTarget);
			}
		});
		return this;
	}

	public GoTweenConfig onUpdate(Action<GoTween> onUpdate)
	{
		onUpdateAction = onUpdate;
		return this;
	}

	private static object getMember(object target, string name)
	{
		PropertyInfo p = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		if (p != null)
			return p.GetValue(target, null);
		return target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	private static void setMember(object target, string name, object value)
	{
		PropertyInfo p = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		if (p != null)
			p.SetValue(target, value, null);
		else
			target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}
}

/// <summary>
/// A path through nodes: straight lines, or a smooth Catmull-Rom curve through every node; each
/// segment takes an equal share of t.
/// </summary>
public class GoSpline
{
	private Vector3[] nodes;
	private GoSplineType splineType;

	public GoSpline(Vector3[] nodes, bool useStraightLines = false)
	{
		this.nodes = nodes;
		splineType = useStraightLines || nodes.Length < 3 ? GoSplineType.StraightLine : GoSplineType.CatmullRom;
	}

	public Vector3 getPointOnPath(float t)
	{
		int last = nodes.Length - 1;
		if (last <= 0)
			return nodes[0];
		float u = Mathf.Clamp01(t) * last;
		int i = Mathf.Min((int)u, last - 1);
		float s = u - i;
		if (splineType == GoSplineType.StraightLine)
			return Vector3.Lerp(nodes[i], nodes[i + 1], s);
		Vector3 p0 = nodes[Mathf.Max(i - 1, 0)], p1 = nodes[i], p2 = nodes[i + 1], p3 = nodes[Mathf.Min(i + 2, last)];
		return 0.5f * (2f * p1 + (p2 - p0) * s + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (s * s) + (3f * p1 - p0 - 3f * p2 + p3) * (s * s * s));
	}
}
