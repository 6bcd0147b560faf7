/*
 * Enum choosing between linear and spherical interpolation for smoothing.
 */
using UnityEngine;


public enum GoSmoothingType
{
	Lerp,
	Slerp
}
