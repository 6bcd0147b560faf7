// Engine stand-in: colliders for trigger checks only (no solver): OnTriggerEnter when spheres start to overlap.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
		/// <summary>
		/// A plain Collider has no size here, so only SphereCollider pairs can meet; Unity's box,
		/// capsule and mesh colliders have real shapes.
		/// </summary>
		internal virtual float worldRadius { get { return 0; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override float worldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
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
					foreach (Component c in g.comps) if (c is Collider && !c.dead) l.Add((Collider)c);
			for (int i = 0; i < l.Count; i++)
				for (int j = i + 1; j < l.Count; j++)
				{
					Collider a = l[i], b = l[j];
					// No Rigidbody is needed here, unlike Unity, where one of the two colliders
					// must have one for trigger messages to be sent.
					if (!a.isTrigger && !b.isTrigger || a.go == b.go) continue;
					float d = Vector3.Distance(a.transform.position, b.transform.position);
					bool now = d <= a.worldRadius + b.worldRadius;
					if (now == touching.Contains((a, b))) continue;
					// Parting only forgets the pair: OnTriggerExit and OnTriggerStay, which Unity
					// sends, never are.
					if (!now)
					{
						touching.Remove((a, b));
						continue;
					}
					touching.Add((a, b));
					tell(a, b);
					tell(b, a);
				}
			touching.RemoveWhere(p => p.Item1.dead || p.Item2.dead);
		}
		static void tell(Collider c, Collider other)
		{
			foreach (Component k in c.go.comps.ToArray())
				if (k is MonoBehaviour && !k.dead && !k.waiting) Engine.send(k, "OnTriggerEnter", other);
		}
	}
}
