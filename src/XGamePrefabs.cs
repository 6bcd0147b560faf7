/*
 * Holds prefab and list-item references; every Awake overwrites the static instance, so the last
 * object to wake is what callers reach.
 */
using UnityEngine;

public class XGamePrefabs : MonoBehaviour
{
	public static XGamePrefabs instance;
	public UnityEngine.Object uiPaintListItem;
	public UnityEngine.Object uiMatchListItem;
	public UnityEngine.Object projector;
	public UnityEngine.Object fxImpact;
	public UnityEngine.Object fxDriftSmoke;
	public GameObject[] obstacleAiCar;
	public UnityEngine.Object uiWheelListItem;
	public UnityEngine.Object uiTailListItem;

	void Awake ()
	{
		instance = this;
	}
}
