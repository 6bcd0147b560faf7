// Part of the engine stand-in's host API: a person's pointer on a UI object.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EngineHost
{
	public static partial class Host
	{
		public static void pointerDown(GameObject g) { send<IPointerDownHandler>(g, (h, e) => h.OnPointerDown(e)); }
		public static void pointerUp(GameObject g) { send<IPointerUpHandler>(g, (h, e) => h.OnPointerUp(e)); }
		// Button and Toggle are click handlers themselves: a click invokes onClick or flips isOn.
		public static void click(GameObject g) { send<IPointerClickHandler>(g, (h, e) => h.OnPointerClick(e)); }

		// The button under the handler's object (hidden ones too) whose onClick the scene wired to that handler, else null.
		public static Button buttonOf(Component handler, string method) { return buttonOf(handler.transform, handler, method); }
		static Button buttonOf(Transform t, Component handler, string method)
		{
			foreach (Button b in t.GetComponents<Button>())
				if (b.onClick.calls.Exists(c => ReferenceEquals(c.Target, handler) && c.Method.Name == method)) return b;
			for (int i = 0; i < t.childCount; i++)
			{
				Button r = buttonOf(t.GetChild(i), handler, method);
				if (r != null) return r;
			}
			return null;
		}

		// As Unity's ExecuteEvents: only an object in the active hierarchy is hit, and only its enabled behaviours hear it.
		static void send<T>(GameObject g, System.Action<T, PointerEventData> call) where T : class
		{
			if (!g.activeInHierarchy) return;
			PointerEventData e = new PointerEventData();
			foreach (Component c in g.GetComponents<Component>())
			{
				Behaviour b = c as Behaviour;
				if (c is T && (b == null || b.isActiveAndEnabled)) call(c as T, e);
			}
		}
	}
}
