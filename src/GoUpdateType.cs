/*
 * Enum naming the Unity update loops, plus an option independent of time scale.
 */
using UnityEngine;


public enum GoUpdateType
{
	Update,
	LateUpdate,
	FixedUpdate,
	TimeScaleIndependentUpdate
}
