using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A car button of the touch controls: pressed while the pointer is down on it. During the forced
/// guide, pressing the button that the current step asks for ends the step.
/// </summary>
public class XCarButtonInput : XCarInput, IPointerDownHandler, IPointerUpHandler
{
	public void OnPointerDown(PointerEventData eventData)
	{
		// The guide locks the buttons it has not taught yet.
		Button btn = GetComponent<Button>();
		if (btn != null && !btn.interactable)
		{
			return;
		}
		pressed = true;
		inputValue = maxValue;
		FirePressDown();
		if (GuideItem.forceGuiding)
		{
			checkGuide();
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (!pressed)
		{
			return;
		}
		pressed = false;
		inputValue = 0f;
		FirePressUp();
	}

	private void checkGuide()
	{
		GuideItem.GuideType step = GuideItem.curGuideType;
		bool steerBtn = isSteer(name);
		bool brakeBtn = name.StartsWith("BtnBrake");
		// Drift wants a steer and a brake button down together.
		if (step == GuideItem.GuideType.Direction && steerBtn
			|| (step == GuideItem.GuideType.Nitro1 || step == GuideItem.GuideType.Nitro2) && name.StartsWith("BtnNitro")
			|| step == GuideItem.GuideType.Brake && brakeBtn
			|| step == GuideItem.GuideType.Drift && (steerBtn || brakeBtn) && otherPressed(!steerBtn))
		{
			GameUI.instance.hideGuide();
		}
	}

	private static bool isSteer(string btnName)
	{
		return btnName == "BtnL" || btnName == "BtnR";
	}

	private bool otherPressed(bool findSteer)
	{
		foreach (Transform t in transform.parent)
		{
			XCarInput input = t.GetComponent<XCarInput>();
			if (input != null && input.pressed && (findSteer ? isSteer(t.name) : t.name.StartsWith("BtnBrake")))
			{
				return true;
			}
		}
		return false;
	}
}
