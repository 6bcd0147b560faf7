/*
 * Enum of tween lifecycle states: running, paused, complete and destroyed.
 */
using UnityEngine;


public enum GoTweenState
{
	Running,
	Paused,
	Complete,
	Destroyed
}
