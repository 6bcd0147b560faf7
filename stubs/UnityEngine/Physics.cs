// Engine stand-in: colliders for trigger checks only (no solver): OnTriggerEnter/Exit when spheres start/stop overlapping.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		internal virtual float worldRadius { get { return 0; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// after each FixedUpdate; the message goes to every script on both objects, disabled ones too
		internal static void triggers()
		{
			List<Collider> l = new List<Collider>();
			foreach (GameObject g in Engine.objects)
				if (!g.dead && g.activeInHierarchy)
					foreach (Component c in g.comps) if (c is Collider && !c.dead && ((Collider)c).enabled) l.Add((Collider)c);
			for (int i = 0; i < l.Count; i++)
				for (int j = i + 1; j < l.Count; j++)
				{
					Collider a = l[i], b = l[j];
					if (!a.isTrigger && !b.isTrigger || a.go == b.go) continue;
					bool now = Vector3.Distance(a.transform.position, b.transform.position) <= a.worldRadius + b.worldRadius, was = touching.Contains((a, b));
					if (now == was) continue;
					if (now) touching.Add((a, b)); else touching.Remove((a, b));
					string m = now ? "OnTriggerEnter" : "OnTriggerExit";
					tell(a, m, b);
					tell(b, m, a);
				}
			touching.RemoveWhere(p => p.Item1.dead || p.Item2.dead);
		}
		static void tell(Collider c, string m, Collider other)
		{
			foreach (Component k in c.go.comps.ToArray()) if (k is MonoBehaviour && !k.dead && !k.waiting) Engine.send(k, m, other);
		}
	}
}
