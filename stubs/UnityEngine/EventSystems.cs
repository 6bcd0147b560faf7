// Part of the Unity engine stand-in: UnityEngine.EventSystems (pointer handlers and event data).
namespace UnityEngine.EventSystems
{
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

	public class UIBehaviour : MonoBehaviour
	{
		public bool IsDestroyed() { return this == null; }
	}

	public class PointerEventData { }
}
