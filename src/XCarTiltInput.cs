/*
 * Turns sideways device tilt into steering values each frame, writing the left or right input and
 * zeroing the other, with tilt inside ±0.05 zeroing both. During a forced guide, steps ordered
 * before Direction keep both inputs at zero. Steering past the dead zone dismisses the Direction
 * guide, or the Drift guide only while the player's brake is pressed.
 */
using UnityEngine;

public class XCarTiltInput : XCarInput
{
	public XCarInput leftInput;
	public XCarInput rightInput;
	
	private bool leftDown;
	private bool rightDown;
	public float deltaPerSecond = 2;
	public bool simulate = true;
	
	
	void Update ()
	{
		if (GuideItem.forceGuiding) {
			// This compares enum values, so any guide type with a lower value than Direction
			// disables steering.
			if (GuideItem.curGuideType < GuideItem.GuideType.Direction) {
				leftInput.inputValue = 0;
				rightInput.inputValue = 0;
			} else if (Input.acceleration.x > 0.05f) {
				// The value is scaled and then clamped: with deltaPerSecond 2, x 0.3 gives 0.6,
				// while x 0.7 gives 1.4 and is cut to maxValue 1.
				rightInput.inputValue = Input.acceleration.x * deltaPerSecond;
				if (rightInput.inputValue > rightInput.maxValue)
					rightInput.inputValue = rightInput.maxValue;
				leftInput.inputValue = 0;
				
				if (GuideItem.curGuideType == GuideItem.GuideType.Direction)
					GameUI.instance.hideGuide ();
				else if (GuideItem.curGuideType == GuideItem.GuideType.Drift && RaceScene.instance.playerCarEngine.inputBrake.pressed)
					GameUI.instance.hideGuide ();
			} else if (Input.acceleration.x < -0.05f) {
				leftInput.inputValue = -Input.acceleration.x * deltaPerSecond;
				if (leftInput.inputValue > leftInput.maxValue)
					leftInput.inputValue = leftInput.maxValue;
				rightInput.inputValue = 0;
				
				if (GuideItem.curGuideType == GuideItem.GuideType.Direction)
					GameUI.instance.hideGuide ();
				else if (GuideItem.curGuideType == GuideItem.GuideType.Drift && RaceScene.instance.playerCarEngine.inputBrake.pressed)
					GameUI.instance.hideGuide ();
			} else {
				leftInput.inputValue = 0;
				rightInput.inputValue = 0;
			}
		} else {
			if (Input.acceleration.x > 0.05f) {
				rightInput.inputValue = Input.acceleration.x * deltaPerSecond;
				if (rightInput.inputValue > rightInput.maxValue)
					rightInput.inputValue = rightInput.maxValue;
				leftInput.inputValue = 0;

			} else if (Input.acceleration.x < -0.05f) {
				leftInput.inputValue = -Input.acceleration.x * deltaPerSecond;
				if (leftInput.inputValue > leftInput.maxValue)
					leftInput.inputValue = leftInput.maxValue;
				rightInput.inputValue = 0;
				
			} else {
				leftInput.inputValue = 0;
				rightInput.inputValue = 0;
			}
		}
	}
}
