/*
 * Trigger volume that, the first time the player's car enters it, shows its guide via GameUI and
 * stores its type in the shared static curGuideType.
 */
using UnityEngine;

public class GuideItem : MonoBehaviour {
	public enum GuideType
	{
		None,
		GuideEnd,
		SelectControl,
		Direction,
		Nitro1,
		Nitro2,
		Brake,
		Drift,
		Null,
	}

	public static GuideType curGuideType;
	public GuideType guideType;

	private bool hittedCar;

	public static bool forceGuiding = false;

	void Awake () {
		hittedCar = false;
		forceGuiding = false;
		curGuideType = GuideType.None;
		this.enabled = false;
	}

	void OnTriggerEnter(Collider col) {
		if (hittedCar) { return; }
		Transform rootT = col.transform.root;
		// Comparing root transforms lets a hit on any child collider of the player's car count.
		if (rootT == RaceScene.instance.playerCarEngine.trans) {
			hittedCar = true;
			curGuideType = guideType;
			GameUI.instance.showGuide(guideType);
		}
	}

}
