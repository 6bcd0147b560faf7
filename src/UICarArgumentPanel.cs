/*
 * Holds four progress bars, topSpd, acc, nosSpd and handle, set in the Inspector, with no logic.
 */
using UnityEngine;

public class UICarArgumentPanel : MonoBehaviour {

	public UIProgressBar topSpd, acc, nosSpd, handle;
}
