/*
 * Enum of look-at targets: none, the next path node, or a transform.
 */
using UnityEngine;


public enum GoLookAtType
{
	None,
	NextPathNode,
	TargetTransform
}
