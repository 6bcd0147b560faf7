using UnityEngine;

namespace XUtils
{
	public class Tools
	{
		/// <summary>
		/// Milliseconds as minutes:seconds:hundredths, e.g. 83450 gives "01:23:45".
		/// </summary>
		public static string convertToMinuteTime(int ms)
		{
			return string.Format("{0:00}:{1:00}:{2:00}", ms / 60000, ms / 1000 % 60, ms / 10 % 100);
		}

		/// <summary>
		/// Milliseconds as hours:minutes:seconds, e.g. 3723000 gives "01:02:03".
		/// </summary>
		public static string convertToHourTime(int ms)
		{
			int s = ms / 1000;
			return string.Format("{0:00}:{1:00}:{2:00}", s / 3600, s / 60 % 60, s % 60);
		}

		public static bool FloatEqual(float a, float b, float eps = 0.001f)
		{
			return Mathf.Abs(a - b) < eps;
		}

		/// <summary>
		/// A copy of original under parent at the local position.
		/// </summary>
		public static GameObject Instantiate(Object original, Transform parent, Vector3 position)
		{
			GameObject go = (GameObject)Object.Instantiate(original);
			go.transform.SetParent(parent, false);
			go.transform.localPosition = position;
			return go;
		}

		public static RectTransform InstantiateRectTransform(RectTransform original, Transform parent, Vector2 anchoredPosition, Vector3 scale)
		{
			RectTransform rt = Object.Instantiate(original.gameObject).GetComponent<RectTransform>();
			rt.SetParent(parent, false);
			rt.anchoredPosition = anchoredPosition;
			rt.localScale = scale;
			return rt;
		}

		/// <summary>
		/// A copy of a UI prefab under parent, keeping the prefab's own layout values.
		/// </summary>
		public static GameObject instantiateUI(Object prefab, Transform parent)
		{
			GameObject go = (GameObject)Object.Instantiate(prefab);
			go.transform.SetParent(parent, false);
			return go;
		}

		public static void DestroyChildren(Transform trans)
		{
			for (int i = trans.childCount - 1; i >= 0; i--)
			{
				Object.Destroy(trans.GetChild(i).gameObject);
			}
		}
	}
}
