/*
 * Turns a light-ray mesh toward the camera around its own up axis and fades it by viewing angle.
 */
using UnityEngine;
using UnityEngine.UI;
using XUtils;
using UnityEngine.Events;

public class CarLightRay : MonoBehaviour {

	public AnimationCurve curve;
	public MeshRenderer meshRenderer;
	private Camera mainCam;
	public float maxAngle = 75.0f;

	void Start () {
		mainCam = Camera.main;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 toCamera=mainCam.transform.position-transform.position;
		Vector3 localP=this.transform.InverseTransformDirection (toCamera);
		// Dropping the local y component limits the turn to the object's up axis, so the ray faces
		// the camera without tilting.
		localP.y =0;
		toCamera = transform.TransformDirection (localP);
		transform.rotation = Quaternion.FromToRotation (transform.forward,toCamera) * transform.rotation;
	}

	void FixedUpdate(){
		float angle=Vector3.Angle (transform.up,mainCam.transform.forward );
		// The curve input is the angle over maxAngle: with the default 75, an angle of 37.5°
		// samples the curve at 0.5, and larger angles sample past 1.
		float alpha = curve.Evaluate (angle / maxAngle);
		Color c =meshRenderer.material.color;
		c.a = alpha;
		meshRenderer.material.color = c;
	}

}
