/*
 * Raises onClick with this button on each pointer click, so handlers can read the inherited
 * bindData.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIButton : UIDataCart, IPointerClickHandler
{
	public delegate void ClickDelegate(UIButton button);
	public event ClickDelegate onClick;
    

	public virtual void OnPointerClick(PointerEventData eventData)
	{
		if (onClick != null) onClick(this);
	}
}
