using UnityEngine;

/// <summary>
/// The race camera (tagged MainCamera): follows the player's car from the end of the countdown on,
/// from one of its view offsets in the car's space.
/// </summary>
public class XCarCamera : MonoBehaviour
{
	public static XCarCamera instance;

	private Vector3[] camOffsets = { new Vector3(0f, 2.5f, -6f), new Vector3(0f, 4f, -10f), new Vector3(0f, 1.2f, 0.5f) };

	public Transform[] completeFx;

	private int camMode;

	void Awake()
	{
		instance = this;
	}

	void LateUpdate()
	{
		// Until then the start camera path moves it.
		if (!GameUI.isReady)
		{
			return;
		}
		Transform car = RaceScene.instance.playerCarEngine.trans;
		transform.position = car.TransformPoint(camOffsets[camMode]);
		transform.LookAt(car.position + car.forward * 10f);
	}

	public void changeCamMode()
	{
		camMode = (camMode + 1) % camOffsets.Length;
	}

	public void showCompleteFx()
	{
		GameUI.instance.showCompleteFx(completeFx);
	}
}
