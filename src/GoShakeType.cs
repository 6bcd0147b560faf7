/*
 * A [Flags] enum with one bit per member, so Position | Eulers combines to 5.
 */
using System;
using UnityEngine;


[Flags]
public enum GoShakeType
{
	Position = 1 << 0,
	Scale = 1 << 1,
	Eulers = 1 << 2
}
