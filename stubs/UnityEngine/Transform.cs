// Engine stand-in: Transform and RectTransform (every GameObject carries a RectTransform), real local/world math.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform par;
		internal List<Transform> kids = new List<Transform>();
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 position
		{
			get { return par == null ? lp : par.TransformPoint(lp); }
			set { lp = par == null ? value : par.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return par == null ? lr : par.rotation * lr; }
			set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}
		public Vector3 eulerAngles { set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// A componentwise product that ignores rotation; Unity's lossyScale also accounts for
		/// rotated parents with non-uniform scale.
		/// </summary>
		public Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			p = lp + lr * Vector3.Scale(ls, p);
			return par == null ? p : par.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (par != null) p = par.InverseTransformPoint(p);
			p = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(div(p.x, ls.x), div(p.y, ls.y), div(p.z, ls.z));
		}
		static float div(float a, float b) { return b == 0 ? 0 : a / b; }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public void LookAt(Transform t) { LookAt(t.position); }
		public void LookAt(Vector3 p)
		{
			Vector3 d = p - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
		}

		public Transform parent { get { return par; } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == par) return;
			bool was = go.activeInHierarchy;
			Vector3 wp = position, wsc = lossyScale;
			Quaternion wr = rotation;
			if (par != null) par.kids.Remove(this);
			par = p;
			if (p != null) p.kids.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 s = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(div(wsc.x, s.x), div(wsc.y, s.y), div(wsc.z, s.z));
			}
			if (was != go.activeInHierarchy) Engine.activeChanged(go, !was);
		}
		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.par != null) t = t.par;
				return t;
			}
		}
		public int childCount { get { return kids.Count; } }
		public Transform GetChild(int i) { return kids[i]; }
		public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }

		// Find makes the missing part of the path as empty GameObjects: the scene had them
		public Transform Find(string path)
		{
			// Unity's Transform.Find returns null when a child on the path is missing, and it
			// creates nothing.
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform n = null;
				foreach (Transform k in t.kids) if (!k.dead && k.go.name == part) { n = k; break; }
				if (n == null)
				{
					n = new GameObject(part).transform;
					n.SetParent(t, false);
				}
				t = n;
			}
			return t;
		}

		internal virtual void copyFrom(Transform o) { lp = o.lp; lr = o.lr; ls = o.ls; }
	}

	// anchors and pivot stay at the centre (no caller moves them), so anchoredPosition is the local position
	public sealed class RectTransform : Transform
	{
		internal Vector2 sd = new Vector2(100, 100);

		public Vector2 anchoredPosition
		{
			get { return lp; }
			set { lp = new Vector3(value.x, value.y, lp.z); }
		}
		public Vector2 sizeDelta { get { return sd; } set { sd = value; } }
		public Rect rect { get { return new Rect(-sd.x / 2, -sd.y / 2, sd.x, sd.y); } }
		internal override void copyFrom(Transform o)
		{
			base.copyFrom(o);
			sd = ((RectTransform)o).sd;
		}
	}
}
