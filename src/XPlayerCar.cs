using UnityEngine;

/// <summary>
/// The player's driver: feeds the touch buttons or the tilt that GameUI assigned to the car.
/// </summary>
public class XPlayerCar : MonoBehaviour
{
	private XCarController ctrl;

	void Awake()
	{
		ctrl = GetComponent<XCarController>();
		ctrl.car = this;
	}

	void Update()
	{
		// GameUI assigns the inputs in its Start, which may come after this car's first frame.
		if (ctrl.inputSteerL == null)
		{
			return;
		}
		ctrl.steer = ctrl.inputSteerR.inputValue - ctrl.inputSteerL.inputValue;
		ctrl.brake = ctrl.inputBrake.pressed;
	}
}
