using UnityEngine;

/// <summary>
/// Drives its car along the path nodes in a lane of its own. A racer detects the nodes as it passes
/// them; a traffic car (one that is not among the race's ranked racers) loops the path the way
/// clockwise says (index order when true) from the end of the countdown on.
/// </summary>
public class XAICar : MonoBehaviour
{
	public bool clockwise = true;

	private XCarController ctrl;
	private XRoadSystem road;
	// A traffic car, not a ranked racer.
	[System.NonSerialized]
	public bool obstacle;
	private bool going;
	private float offset;

	void Awake()
	{
		ctrl = GetComponent<XCarController>();
	}

	void Start()
	{
		road = XRoadSystem.instance;
		obstacle = System.Array.IndexOf(RaceScene.instance.getAllRankedRacers(), ctrl) < 0;
		offset = Random.Range((float)XGlobal.XReadOnly.AI_OFFSET_MIN_X, (float)XGlobal.XReadOnly.AI_OFFSET_MAX_X);
		ctrl.curTargetIdx = road.GetNearestPathNode(ctrl.trans.position, 3f);
		if (ctrl.trans.InverseTransformPoint(road.pathNodes[ctrl.curTargetIdx].position).z < 0f)
		{
			ctrl.curTargetIdx = nextIndex(ctrl.curTargetIdx);
		}
	}

	void Update()
	{
		if (!GameUI.isReady)
		{
			return;
		}
		// RaceScene starts the racers at the go; the traffic starts itself.
		if (obstacle && !going)
		{
			going = true;
			ctrl.readyGo();
		}
		Transform node = road.pathNodes[ctrl.curTargetIdx];
		float detectDis = RaceScene.instance.pathNodeDetectDistance;
		if ((node.position - ctrl.trans.position).sqrMagnitude < detectDis * detectDis)
		{
			if (!obstacle)
			{
				ctrl.addDetectedPoint(ctrl.curTargetIdx);
			}
			ctrl.curTargetIdx = nextIndex(ctrl.curTargetIdx);
			node = road.pathNodes[ctrl.curTargetIdx];
		}
		Vector3 aim = node.position + Vector3.Cross(Vector3.up, road.GetPathNodeDirection(ctrl.curTargetIdx)) * offset;
		Vector3 local = ctrl.trans.InverseTransformPoint(aim);
		float angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
		ctrl.steer = Mathf.Clamp(angle / 20f, -1f, 1f);
		// Slows down for a sharp turn.
		ctrl.brake = Mathf.Abs(angle) > 45f && ctrl.currentSpeedKPH > 60f;
	}

	private int nextIndex(int idx)
	{
		if (!obstacle)
		{
			return road.GetNextIndex(idx);
		}
		int count = road.pathNodes.Length;
		return clockwise ? (idx + 1) % count : (idx + count - 1) % count;
	}

	/// <summary>
	/// GameUI hands the player's car to its AI when the race is over.
	/// </summary>
	public void activeAI()
	{
		enabled = true;
	}

	/// <summary>
	/// Stops a traffic car; with onPath it is also put back on the node before its target, facing
	/// its way.
	/// </summary>
	public void resetObstacleCar(bool onPath)
	{
		ctrl.currentSpeedKPH = 0f;
		if (onPath)
		{
			int count = road.pathNodes.Length;
			int prev = clockwise ? (ctrl.curTargetIdx + count - 1) % count : (ctrl.curTargetIdx + 1) % count;
			ctrl.trans.position = road.pathNodes[prev].position;
			ctrl.trans.LookAt(road.pathNodes[ctrl.curTargetIdx].position);
		}
	}
}
