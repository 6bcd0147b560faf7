// Part of the Unity engine stand-in: Animator (no animation runs, and no caller reads its state back).
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public void Play(string stateName) { }
		public void Play(int stateNameHash) { }
		public void SetInteger(string name, int value) { }
	}
}
