using UnityEngine;


/// <summary>
/// How a looping tween behaves at the end of each cycle.
/// </summary>
public enum GoLoopType
{
	RestartFromBeginning, // jumps back to startValue but first property change is to endValue
	PingPong // reverses the direction
}
