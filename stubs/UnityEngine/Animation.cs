// Part of the Unity engine stand-in: Animator (no animation runs; the state played and the parameters are kept).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public string state;
		public List<string> paramNames = new List<string>();
		public List<float> paramValues = new List<float>();

		public void Play(string stateName) { state = stateName; }
		public void Play(int stateNameHash) { state = stateNameHash.ToString(); }
		public void SetInteger(string name, int value)
		{
			int i = paramNames.IndexOf(name);
			if (i < 0) { paramNames.Add(name); paramValues.Add(value); }
			else paramValues[i] = value;
		}
	}
}
