/*
 * Enum of spline shapes: straight line, quadratic and cubic Bézier, and Catmull-Rom.
 */
using UnityEngine;


public enum GoSplineType
{
	StraightLine,
	QuadraticBezier,
	CubicBezier,
	CatmullRom
}
