// Engine stand-in: Camera with a plain perspective projection; Camera.main.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		// the enabled camera tagged MainCamera
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.objects)
					if (!g.dead && g.tag == "MainCamera" && g.activeInHierarchy)
						foreach (Component c in g.comps) if (c is Camera && !c.dead && ((Camera)c).en) return (Camera)c;
				return null;
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 d = Quaternion.Inverse(t.rotation) * (p - t.position);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * d.z;
			// Aspect uses Screen size and ignores the camera's viewport rect, which Unity's
			// projection applies.
			float aspect = (float)Screen.width / Screen.height;
			if (h == 0) return new Vector3(0.5f, 0.5f, d.z);
			return new Vector3(d.x / (2 * h * aspect) + 0.5f, d.y / (2 * h) + 0.5f, d.z);
		}
	}
}
