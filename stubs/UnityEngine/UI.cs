// Part of the Unity engine stand-in: UnityEngine.UI components (no drawing; they keep what is set on them).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		Material m_Material;
		static Material defaultMaterial;
		public Material material
		{
			get
			{
				if (m_Material != null) return m_Material;
				if (defaultMaterial == null) defaultMaterial = new Material(Shader.Find("UI/Default"));
				return defaultMaterial;
			}
			set { m_Material = value; }
		}
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable) onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool m_IsOn;
		ToggleGroup m_Group;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				// Unity's rule: turning on switches the others of the group off; the last one on stays on (allowSwitchOff false).
				if (m_Group != null && isActiveAndEnabled && (m_IsOn || !m_Group.AnyTogglesOn()))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this);
				}
				onValueChanged.Invoke(m_IsOn);
			}
		}

		public ToggleGroup group { get { return m_Group; } set { setGroup(value, true); } }

		// As Unity: only active toggles belong to their group.
		void OnEnable() { setGroup(m_Group, false); }
		void OnDisable() { setGroup(null, false); }

		void setGroup(ToggleGroup g, bool member)
		{
			if (m_Group != null) m_Group.toggles.Remove(this);
			if (member) m_Group = g;
			if (g == null || !isActiveAndEnabled) return;
			g.toggles.Add(this);
			if (m_IsOn) g.NotifyToggleOn(this);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable) isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		public List<Toggle> toggles = new List<Toggle>();

		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle t in toggles.ToArray())
				if (t != toggle) t.isOn = false;
		}

		public bool AnyTogglesOn() { return toggles.Find(t => t.isOn) != null; }

		public IEnumerable<Toggle> ActiveToggles() { return toggles.FindAll(t => t.isOn); }
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		float m_Value;

		public float value
		{
			get { return m_Value; }
			set
			{
				// The range is fixed at 0 to 1: this stub has no minValue, maxValue or
				// wholeNumbers, by which Unity's Slider clamps and rounds.
				float v = Mathf.Clamp01(value);
				if (m_Value == v) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
	}

	public class InputField : Selectable
	{
		/// <summary>
		/// A plain field: setting it sends no onValueChanged event and applies no character limit,
		/// unlike Unity's InputField.text setter.
		/// </summary>
		public string text = "";
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public static class RectTransformUtility
	{
		// Screen pixels from the camera's viewport projection; without a camera the world point is in pixels.
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
			Vector3 v = cam.WorldToViewportPoint(worldPoint);
			return new Vector2(v.x * Screen.width, v.y * Screen.height);
		}

		// The rectangle is taken to cover the screen (a screen-space canvas), so the point maps proportionally.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Rect r = rect.rect;
			localPoint = new Vector2(r.x + screenPoint.x / Screen.width * r.width, r.y + screenPoint.y / Screen.height * r.height);
			return true;
		}
	}
}
