// Engine stand-in: GameObject, LayerMask, Component, Behaviour and MonoBehaviour (components, activation, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal RectTransform tr;
		internal bool act = true, kept, asset;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			// Every object gets a RectTransform here, even one built with no component types; in
			// Unity a plain GameObject gets an ordinary Transform, and a RectTransform only when
			// one is asked for.
			tr = new RectTransform();
			tr.go = this;
			comps.Add(tr);
			Engine.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return act; } }
		public bool activeInHierarchy { get { return act && (tr.par == null ? !asset : tr.par.go.activeInHierarchy); } }
		public void SetActive(bool v) { Engine.setActive(this, v); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t) { return Engine.addComponent(this, t); }

		internal Component find(Type t)
		{
			foreach (Component c in comps) if (!c.dead && t.IsInstanceOfType(c)) return c;
			return null;
		}
		// a missing engine component is added (the scene had it); the game's own types give null
		internal Component findOrAdd(Type t)
		{
			Component c = find(t);
			// Unlike Unity, where GetComponent returns null when the object lacks the component,
			// this stub adds a missing engine component on the spot, so the call can create and
			// wake a new component.
			if (c == null && Engine.isEngineComponent(t)) c = AddComponent(t);
			return c;
		}
		public T GetComponent<T>() { return (T)(object)findOrAdd(typeof(T)); }
		public Component GetComponent(Type t) { return findOrAdd(t); }
		public T GetComponentInParent<T>()
		{
			for (Transform p = tr; p != null; p = p.par)
			{
				Component c = p.go.find(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in comps) if (!c.dead && c is T) l.Add((T)(object)c);
			return l.ToArray();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that was never set on any object gives null in this stub, unlike Unity, which
			// throws for a tag not defined in the project.
			foreach (GameObject g in Engine.objects) if (!g.dead && g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}
	}

	// the project's layer names, numbered as they are first asked for; 0 is Default
	public static class LayerMask
	{
		static List<string> names = new List<string> { "Default" };
		/// <summary>
		/// A name not yet seen is added and given the next number here, so this never returns -1,
		/// unlike Unity, which returns -1 for a layer name that is not defined.
		/// </summary>
		public static int NameToLayer(string name)
		{
			if (!names.Contains(name)) names.Add(name);
			return names.IndexOf(name);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool waiting; // made in a build phase, wakes when it ends
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool en = true, awoken, started;
		public bool enabled { get { return en; } set { Engine.setEnabled(this, value); } }
		public bool isActiveAndEnabled { get { return en && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startCoroutine(this, routine); }
		public void StopCoroutine(Coroutine c) { if (c != null) c.done = true; }
		public void StopAllCoroutines() { Engine.stopCoroutines(this); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal int frame, fixedStep;
		internal bool done;
	}
	public sealed class WaitForSeconds
	{
		internal float s;
		public WaitForSeconds(float seconds) { s = seconds; }
	}
	public sealed class WaitForFixedUpdate { }
	public class AsyncOperation
	{
		public bool isDone;
		public float progress;
	}
}
