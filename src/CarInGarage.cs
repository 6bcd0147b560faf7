/*
 * Holds renderer, axis and lens-flare references for a car model and can shift it by its center
 * axis.
 */
using UnityEngine;
using UnityEngine.UI;
using XUtils;
using UnityEngine.Events;

public class CarInGarage : MonoBehaviour {
	public MeshRenderer bodyRenderer;
	public MeshRenderer frontLightGlass;
	public Transform centerAxis;
	public LensFlare frontLightL;
	public LensFlare frontLightR;
	public LensFlare tailLightL;
	public LensFlare tailLightR;

	// Use this for initialization
	void Start () {
		
	}

	public void resetPosion()
	{
		// Each call subtracts the offset again, so this is meant to run once; the component
		// disables itself afterwards.
		this.transform.localPosition -= centerAxis.localPosition;
		this.enabled = false;
	}

}
