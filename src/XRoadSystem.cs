using UnityEngine;

/// <summary>
/// The race track: a closed loop of path nodes and the start points. The racers drive the nodes in
/// index order, or in reverse order when antiClockwise is set.
/// </summary>
public class XRoadSystem : MonoBehaviour
{
	public static XRoadSystem instance;

	public Transform[] pathNodes;

	public Transform[] startingPoints;

	public bool antiClockwise;

	private float splineLength = -1f;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The node nearest to position among those whose height differs by at most tolerance, so that a
	/// road passing above or below is not taken; -1 when no node fits.
	/// </summary>
	public int GetNearestPathNode(Vector3 position, float tolerance)
	{
		int result = -1;
		float minDis = float.MaxValue;
		for (int i = pathNodes.Length - 1; i >= 0; i--)
		{
			Vector3 d = pathNodes[i].position - position;
			if (Mathf.Abs(d.y) > tolerance)
			{
				continue;
			}
			d.y = 0f;
			if (d.sqrMagnitude < minDis)
			{
				minDis = d.sqrMagnitude;
				result = i;
			}
		}
		return result;
	}

	public int GetNextIndex(int idx)
	{
		int count = pathNodes.Length;
		return antiClockwise ? (idx + count - 1) % count : (idx + 1) % count;
	}

	/// <summary>
	/// The driving direction on the way into node idx, from the node before it.
	/// </summary>
	public Vector3 GetPathNodeDirection(int idx)
	{
		int count = pathNodes.Length;
		int prev = antiClockwise ? (idx + 1) % count : (idx + count - 1) % count;
		return (pathNodes[idx].position - pathNodes[prev].position).normalized;
	}

	/// <summary>
	/// The length of one lap along the node loop, measured once.
	/// </summary>
	public float getSplineLength()
	{
		if (splineLength < 0f)
		{
			splineLength = 0f;
			for (int i = pathNodes.Length - 1; i >= 0; i--)
			{
				splineLength += Vector3.Distance(pathNodes[i].position, pathNodes[(i + 1) % pathNodes.Length].position);
			}
		}
		return splineLength;
	}
}
