using UnityEngine;

/// <summary>
/// Empty behaviour with no logic yet.
/// </summary>
public class UICarTitle : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
