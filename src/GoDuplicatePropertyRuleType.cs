using UnityEngine;


/// <summary>
/// Decides what happens when a tween property duplicates a running one.
/// </summary>
public enum GoDuplicatePropertyRuleType
{
	None,
	RemoveRunningProperty, // removes the running property and uses the new one
	DontAddCurrentProperty // discard the new property and keeps the running one
}
