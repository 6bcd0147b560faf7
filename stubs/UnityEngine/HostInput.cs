// Part of the engine stand-in's host API: a person's pointer on a UI object.
using UnityEngine;
using UnityEngine.EventSystems;

namespace EngineHost
{
	public static partial class Host
	{
		public static void pointerDown(GameObject g) { send<IPointerDownHandler>(g, (h, e) => h.OnPointerDown(e)); }
		public static void pointerUp(GameObject g) { send<IPointerUpHandler>(g, (h, e) => h.OnPointerUp(e)); }
		// Button and Toggle are click handlers themselves: a click invokes onClick or flips isOn.
		public static void click(GameObject g) { send<IPointerClickHandler>(g, (h, e) => h.OnPointerClick(e)); }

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
