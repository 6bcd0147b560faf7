// Engine stand-in: UnityEngine.Object, the base of every engine object (null on destroy, Instantiate, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool dead;
		string nm = "";
		public virtual string name { get { return nm; } set { nm = value; } }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		internal static bool alive(Object o) { return !ReferenceEquals(o, null) && !o.dead; }
		public static implicit operator bool(Object o) { return alive(o); }
		// as Unity's: null equals any destroyed object, but two objects (destroyed or not) are equal only when the same
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return !alive(a) && !alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && !alive(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		// a copy of an object that is not a GameObject tree (material, sprite...); override where fields need their own copy
		protected internal virtual Object clone() { return (Object)MemberwiseClone(); }

		public static void Destroy(Object o) { if (alive(o) && !Engine.toDestroy.Contains(o)) Engine.toDestroy.Add(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = Engine.goOf(o);
			if (g != null) g.transform.root.gameObject.kept = true;
		}

		public static Object Instantiate(Object original) { return Engine.instantiate(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.instantiate(original); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type t) { foreach (Object o in Engine.findAll(t)) return o; return null; }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> l = new List<T>();
			foreach (Object o in Engine.findAll(typeof(T))) l.Add((T)o);
			return l.ToArray();
		}
		public static Object[] FindObjectsOfType(Type t) { return new List<Object>(Engine.findAll(t)).ToArray(); }
	}
}
