/*
 * Holds one control's analog value and pressed flag, with maxValue as its cap; the Fire methods
 * raise press events to any subscribers.
 */
using UnityEngine;
using System;

public class XCarInput : MonoBehaviour
{
	public float inputValue;
	[NonSerialized]
	public bool pressed;
	public float maxValue = 1;
	
	public delegate void PressDelegate (XCarInput sender);
	public event PressDelegate OnPressDown;
	public event PressDelegate OnPressUp;

	public void FirePressDown ()
	{
		if (OnPressDown != null)
			OnPressDown (this);
	}

	public void FirePressUp ()
	{
		if (OnPressUp != null)
			OnPressUp (this);
	}
}
