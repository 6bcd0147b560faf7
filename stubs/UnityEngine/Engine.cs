// Engine stand-in: the inner loop: object lists, messages by name, coroutines, destroy, build phase, scene loads, copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Behaviour> behaviours = new List<Behaviour>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static List<KeyValuePair<string, AsyncOperation>> loads = new List<KeyValuePair<string, AsyncOperation>>();
		internal static int building, fixedCount;
		internal static bool inFixed;
		static List<Component> built = new List<Component>();
		static readonly Assembly engineAsm = typeof(Object).Assembly;
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void reset()
		{
			foreach (GameObject g in objects.ToArray()) if (!g.dead && g.tr.par == null) destroyNow(g);
			objects.Clear(); behaviours.Clear(); routines.Clear(); toDestroy.Clear();
			scenes.Clear(); prefabBuilders.Clear(); assets.Clear(); loads.Clear(); built.Clear();
			building = 0; fixedCount = 0; inFixed = false;
		}

		internal static bool isEngineComponent(Type t)
		{
			return t.Assembly == engineAsm && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract
				&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
		}
		internal static GameObject goOf(Object o) { Component c = o as Component; return c != null ? c.go : o as GameObject; }
		internal static IEnumerable<Object> findAll(Type t)
		{
			foreach (GameObject g in objects.ToArray())
			{
				if (g.dead || !g.activeInHierarchy) continue;
				if (t.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.comps.ToArray()) if (!c.dead && t.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- messages by name
		static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal static MethodInfo method(Type t, string name)
		{
			Dictionary<string, MethodInfo> d;
			if (!methods.TryGetValue(t, out d)) methods[t] = d = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (d.TryGetValue(name, out m)) return m;
			for (Type b = t; b != null && m == null; b = b.BaseType)
				foreach (MethodInfo x in b.GetMethods(All))
					if (x.Name == name && x.GetParameters().Length <= 1 && !x.IsAbstract) { m = x; break; }
			return d[name] = m;
		}
		internal static bool send(Component c, string name, object arg = null)
		{
			MethodInfo m = method(c.GetType(), name);
			if (m == null) return false;
			IEnumerator r = call(c, m, arg) as IEnumerator;
			// Any message that returns an enumerator is started as a coroutine here; Unity allows
			// this for Start and some event messages but not for Update.
			if (r != null && c is MonoBehaviour) startCoroutine((MonoBehaviour)c, r);
			return true;
		}
		static object call(Component c, MethodInfo m, object arg)
		{
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}
		static bool live(Behaviour b) { return !b.dead && !b.waiting && b.en && b.go.activeInHierarchy; }
		static void start(Behaviour b)
		{
			if (b.started || !live(b)) return;
			b.started = true;
			send(b, "Start");
		}
		internal static void run(string name)
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (b.dead || method(b.GetType(), name) == null && b.started) continue;
				start(b);
				if (live(b)) send(b, name);
			}
		}

		// ---- lifecycle
		internal static Component addComponent(GameObject g, Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = g;
			g.comps.Add(c);
			if (c is Behaviour) behaviours.Add((Behaviour)c);
			if (building > 0)
			{
				c.waiting = true;
				built.Add(c);
				fill(c, true);
			}
			else wake(c);
			return c;
		}
		static void wake(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b.dead || b.awoken || !b.go.activeInHierarchy) return;
			b.awoken = true;
			send(b, "Awake");
			if (live(b)) send(b, "OnEnable");
		}
		internal static void setActive(GameObject g, bool v)
		{
			if (g.act == v) return;
			bool was = g.activeInHierarchy;
			g.act = v;
			if (was != g.activeInHierarchy) activeChanged(g, !was);
		}
		internal static void activeChanged(GameObject g, bool now)
		{
			foreach (Component c in g.comps.ToArray())
			{
				if (g.dead || g.activeInHierarchy != now) return;
				Behaviour b = c as Behaviour;
				if (b == null || b.dead || b.waiting) continue;
				if (now)
				{
					if (!b.awoken) { b.awoken = true; send(b, "Awake"); }
					if (live(b)) send(b, "OnEnable");
				}
				else
				{
					if (b.en && b.awoken) send(b, "OnDisable");
					stopCoroutines(b);
				}
			}
			foreach (Transform k in g.tr.kids.ToArray()) if (!k.dead && k.go.act) activeChanged(k.go, now);
		}
		internal static void setEnabled(Behaviour b, bool v)
		{
			if (b.en == v) return;
			b.en = v;
			if (b.waiting || !b.awoken || !b.go.activeInHierarchy) return;
			send(b, v ? "OnEnable" : "OnDisable");
		}

		// ---- build phase: Awake waits until the builder returns; null serialised fields get the serializer's values
		internal static void build(Action a)
		{
			building++;
			List<Component> all = new List<Component>();
			try
			{
				a();
				while (built.Count > 0)
				{
					List<Component> l = new List<Component>(built);
					built.Clear();
					all.AddRange(l);
					foreach (Component c in l) if (!c.dead) fill(c, false);
				}
			}
			finally { building--; }
			if (building > 0) { built.AddRange(all); return; }
			foreach (Component c in all) c.waiting = false;
			foreach (Component c in all) wake(c);
		}
		// early, at AddComponent: strings, arrays, lists and [Serializable] classes, so a builder can fill them;
		// late, when the builder returns: engine object references still null become children named after the field
		static void fill(Component c, bool early)
		{
			if (c.GetType().Assembly != engineAsm) fillObj(c, c.go, 0, early);
		}
		static void fillObj(object o, GameObject g, int depth, bool early)
		{
			foreach (FieldInfo f in fields(o.GetType()))
			{
				if (f.DeclaringType.Assembly == engineAsm) continue;
				object v = f.GetValue(o);
				if (v == null)
				{
					v = fillValue(f.FieldType, f.Name, g, depth, early);
					if (v != null) f.SetValue(o, v);
				}
				else if (!early && depth < 7 && serialClass(f.FieldType)) fillObj(v, g, depth + 1, false);
			}
		}
		static object fillValue(Type t, string name, GameObject g, int depth, bool early)
		{
			if (!early)
			{
				// A reference field still null after the builder returns is filled from the child
				// named after the field; Unity leaves an unassigned reference null.
				if (t == typeof(GameObject)) return g.tr.Find(name).go;
				if (typeof(Component).IsAssignableFrom(t) && isEngineComponent(t)) return g.tr.Find(name).go.GetComponent(t);
				return null;
			}
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType) return Activator.CreateInstance(t);
			if (depth >= 7 || !serialClass(t)) return null;
			object o;
			try { o = Activator.CreateInstance(t, true); } catch (MissingMethodException) { return null; }
			fillObj(o, g, depth + 1, true);
			return o;
		}
		static bool serialClass(Type t)
		{
			if (t.IsValueType || t.IsAbstract || t.IsArray || t.IsGenericType) return false;
			if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.Assembly == engineAsm || t.IsDefined(typeof(SerializableAttribute), false);
		}
		static bool serialType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && serialType(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && serialType(t.GetGenericArguments()[0]);
			return t.IsValueType || serialClass(t);
		}
		// the fields Unity serialises (the public ones) for the game's types; all fields for engine types
		static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] fields(Type t)
		{
			FieldInfo[] r;
			if (fieldCache.TryGetValue(t, out r)) return r;
			List<FieldInfo> l = new List<FieldInfo>();
			for (Type b = t; b != null && b != typeof(object) && b != typeof(Object)
				&& b != typeof(Component) && b != typeof(Behaviour) && b != typeof(MonoBehaviour); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(All))
				{
					if (f.IsLiteral) continue;
					if (b.Assembly == engineAsm) l.Add(f);
					else if (f.IsPublic && !f.IsInitOnly && !f.IsNotSerialized && serialType(f.FieldType)) l.Add(f);
				}
			return fieldCache[t] = l.ToArray();
		}

		// ---- Instantiate: a deep copy whose references inside the copied tree point at the copies
		internal static Object instantiate(Object orig)
		{
			GameObject src = goOf(orig);
			if (src == null)
			{
				Object o = orig.clone();
				o.name = orig.name + "(Clone)";
				return o;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> olds = new List<Component>();
			GameObject root = copyGo(src, map, olds);
			foreach (Component o in olds)
			{
				Component k = (Component)map[o];
				if (o is Behaviour) ((Behaviour)k).en = ((Behaviour)o).en;
				foreach (FieldInfo f in fields(o.GetType())) f.SetValue(k, copyValue(f.GetValue(o), map));
			}
			root.name = src.name + "(Clone)";
			root.tr.lp = src.tr.position; root.tr.lr = src.tr.rotation;
			if (building > 0) foreach (Component o in olds) built.Add((Component)map[o]);
			else
			{
				foreach (Component o in olds) ((Component)map[o]).waiting = false;
				foreach (Component o in olds) wake((Component)map[o]);
			}
			return (Object)map[orig];
		}
		static GameObject copyGo(GameObject src, Dictionary<object, object> map, List<Component> olds)
		{
			GameObject n = new GameObject(src.name);
			n.tag = src.tag; n.layer = src.layer; n.act = src.act;
			map[src] = n; map[src.tr] = n.tr;
			n.tr.copyFrom(src.tr);
			foreach (Component c in src.comps)
			{
				if (c.dead || c == src.tr) continue;
				Component k = (Component)Activator.CreateInstance(c.GetType(), true);
				k.go = n; k.waiting = true;
				n.comps.Add(k);
				if (k is Behaviour) behaviours.Add((Behaviour)k);
				map[c] = k;
				olds.Add(c);
			}
			foreach (Transform t in src.tr.kids)
			{
				if (t.dead) continue;
				GameObject k = copyGo(t.go, map, olds);
				k.tr.par = n.tr;
				n.tr.kids.Add(k.tr);
			}
			return n;
		}
		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object copyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			object m;
			if (map.TryGetValue(v, out m)) return m;
			if (v is Object) return v;
			if (v is Delegate)
			{
				Delegate r = null;
				foreach (Delegate x in ((Delegate)v).GetInvocationList())
				{
					bool inTree = x.Target != null && map.TryGetValue(x.Target, out m);
					r = Delegate.Combine(r, inTree ? Delegate.CreateDelegate(x.GetType(), m, x.Method) : x);
				}
				return r;
			}
			Array a = v as Array;
			if (a != null && a.Rank == 1)
			{
				Array n = (Array)a.Clone();
				map[v] = n;
				for (int i = 0; i < n.Length; i++) n.SetValue(copyValue(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object x in (IList)v) n.Add(copyValue(x, map));
				return n;
			}
			// An object of a class that is not serialisable is shared between original and copy;
			// Unity's Instantiate does not carry such a value into the copy.
			if (!serialClass(t)) return v;
			// Every instance field of a nested serialisable object is copied, private and
			// non-serialised ones included, and delegates whose target lies in the copied tree are
			// rebound to the copies; Unity's Instantiate copies only the serialised fields.
			object o = memberwise.Invoke(v, null);
			map[v] = o;
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(All)) if (!f.IsLiteral && !f.IsStatic) f.SetValue(o, copyValue(f.GetValue(v), map));
			return o;
		}

		// ---- destroy
		internal static void destroyNow(Object o)
		{
			if (o.dead) return;
			GameObject g = o as GameObject;
			if (g != null)
			{
				kill(g, g.activeInHierarchy);
				if (g.tr.par != null) g.tr.par.kids.Remove(g.tr);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (o is Component)
			{
				Component c = (Component)o;
				end(c, c.go.activeInHierarchy);
				c.go.comps.Remove(c);
			}
			else o.dead = true;
		}
		static void kill(GameObject g, bool active)
		{
			foreach (Component c in g.comps.ToArray()) end(c, active);
			foreach (Transform k in g.tr.kids.ToArray()) kill(k.go, active && k.go.act);
			g.dead = true;
		}
		static void end(Component c, bool active)
		{
			Behaviour b = c as Behaviour;
			if (b != null && b.awoken && !b.waiting)
			{
				if (active && b.en) send(b, "OnDisable");
				send(b, "OnDestroy");
			}
			c.dead = true;
			if (b != null) stopCoroutines(b);
		}
		internal static void stopCoroutines(Behaviour b) { foreach (Coroutine c in routines) if (c.owner == b) c.done = true; }

		// ---- coroutines
		internal static Coroutine startCoroutine(MonoBehaviour mb, IEnumerator e)
		{
			if (e == null) return null;
			if (!mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb };
			c.stack.Push(e);
			routines.Add(c);
			resume(c);
			return c;
		}
		static void resume(Coroutine c)
		{
			c.wait = null; c.frame = Time.frameCount; c.fixedStep = fixedCount;
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					c.done = true;
					break;
				}
				if (c.done) break;
				if (!more)
				{
					c.stack.Pop();
					c.done = c.stack.Count == 0;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) c.until = Time.time + ((WaitForSeconds)y).s;
				c.wait = y;
				break;
			}
		}
		// phase 0: after FixedUpdate, 1: after Update
		static bool ready(Coroutine c, int phase)
		{
			object w = c.wait;
			if (w is WaitForFixedUpdate) return phase == 0 && c.fixedStep < fixedCount;
			if (phase != 1 || c.frame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= c.until;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			return true;
		}
		static void routinesAt(int phase)
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done || c.owner.dead) { c.done = true; continue; }
				if (ready(c, phase)) resume(c);
			}
			routines.RemoveAll(c => c.done);
		}

		// ---- scenes and frames
		internal static void load(string name)
		{
			foreach (GameObject g in objects.ToArray()) if (!g.dead && g.tr.par == null && !g.kept && !g.asset) destroyNow(g);
			Application.level = name;
			Action b;
			if (scenes.TryGetValue(name, out b)) build(b);
			else Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder registered");
			cleanup();
		}
		static void cleanup()
		{
			objects.RemoveAll(g => g.dead);
			behaviours.RemoveAll(b => b.dead);
		}
		internal static void frame(float dt)
		{
			var l = loads.ToArray();
			loads.Clear();
			foreach (var x in l)
			{
				load(x.Key);
				x.Value.progress = 1; x.Value.isDone = true;
			}
			Time.advance(dt);
			Input.nextFrame();
			foreach (Behaviour b in behaviours.ToArray()) start(b);
			Time.fixedAcc += Time.deltaTime;
			while (Time.fixedAcc >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
			{
				Time.fixedAcc -= Time.fixedDeltaTime;
				inFixed = true;
				try
				{
					run("FixedUpdate");
					Physics.triggers();
					fixedCount++;
					routinesAt(0);
				}
				finally { inFixed = false; }
			}
			run("Update");
			routinesAt(1);
			run("LateUpdate");
			while (toDestroy.Count > 0)
			{
				Object[] d = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in d) destroyNow(o);
			}
			cleanup();
		}
	}
}
