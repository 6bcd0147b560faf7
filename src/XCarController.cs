using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The car: plain kinematics on the transform. Its driver (XPlayerCar or XAICar, held in car) sets
/// steer and brake each frame; the car gives gas by itself from its go on.
/// </summary>
public class XCarController : MonoBehaviour
{
	public enum CarState
	{
		Idle,
		Run,
		Drift,
	}

	public enum NosState
	{
		None,
		Nos,
	}

	// The scene's road-side barriers: no car gets farther than this from the node line. AI lanes lie
	// within AI_OFFSET_MAX_X of it.
	private const float ROAD_HALF_WIDTH = 12f;
	private const float BRAKE_ACC = 12f;
	// Degrees per second of heading change for each degree of steer angle, at full steer.
	private const float STEER_RATE = 3f;
	private const float NITRO_FILL = 4f;
	private const float NITRO_USE = 25f;

	public Renderer bodyRenderer;
	public Transform wheelFL;
	public Transform wheelFR;
	public Transform wheelRL;
	public Transform wheelRR;

	public float topSpeedKPH = 100f;
	// m/s²
	public float maxAcceleration = 5f;
	public float maxSteerAngle = 25f;
	public float nitroAddMaxSpeed = 20f;

	[HideInInspector]
	public int carIdx;
	[HideInInspector]
	public string carName;
	[HideInInspector]
	public XGameConfigs.CarRange carRange;
	[HideInInspector]
	public string playerName;
	[HideInInspector]
	public bool isAI = true;
	// Gives gas even before the go.
	[HideInInspector]
	public bool autoGas;
	[HideInInspector]
	public bool nightLightOn;
	// Off the ground; plain kinematics has no jumps, so it stays false.
	[HideInInspector]
	public bool floating;
	[HideInInspector]
	public bool eliminated;

	[NonSerialized]
	public Transform trans;
	[NonSerialized]
	public MonoBehaviour car;
	[NonSerialized]
	public XCarInput inputSteerL;
	[NonSerialized]
	public XCarInput inputSteerR;
	[NonSerialized]
	public XCarInput inputBrake;
	[NonSerialized]
	public XCarInput inputNitro;
	// Set by the driver: -1 full left .. 1 full right.
	[NonSerialized]
	public float steer;
	[NonSerialized]
	public bool brake;

	[NonSerialized]
	public float currentSpeedKPH;
	[NonSerialized]
	public float totalRunTime;
	[NonSerialized]
	public int curTargetIdx;
	[NonSerialized]
	public int rankIdx;
	// The nodes passed in this lap, and those of the laps done, in the order they were passed.
	[NonSerialized]
	public List<int> curLapDetectList = new List<int>();
	[NonSerialized]
	public List<int> totalLapDetectList = new List<int>();

	private CarState state = CarState.Idle;
	private NosState nosState = NosState.None;
	private float nitro;
	private int lap;
	private bool timing;
	private float driftDis;
	private float wheelRoll;
	private XCarInput nitroListened;
	// The player's car: not hit again while it flashes; seconds since the last hit, for the safe drive;
	// whether the drift going on has been hit; the cars now within BRUSH_PAST_DISTANCE, and whether
	// each has touched it.
	private bool flashing;
	private float safeDriveTime;
	private bool driftHit;
	private Dictionary<XCarController, bool> nearCars = new Dictionary<XCarController, bool>();

	void Awake()
	{
		trans = transform;
		car = GetComponent<XAICar>();
	}

	void Update()
	{
		float dt = Time.deltaTime;
		float speed = currentSpeedKPH * XGlobal.XReadOnly.Kph2Mps;
		if (state != CarState.Idle)
		{
			bool drift = brake && Mathf.Abs(steer) > 0.1f && currentSpeedKPH > 50f;
			if (drift != (state == CarState.Drift))
			{
				SetState(drift ? CarState.Drift : CarState.Run);
			}
		}
		bool nos = nosState != NosState.None;
		float top = (topSpeedKPH + (nos ? nitroAddMaxSpeed : 0f)) * XGlobal.XReadOnly.Kph2Mps;
		if (brake || (state == CarState.Idle && !autoGas))
		{
			speed -= BRAKE_ACC * (state == CarState.Drift ? 0.3f : 1f) * dt;
		}
		else if (speed < top)
		{
			speed = Mathf.Min(speed + maxAcceleration * (nos ? 1.5f : 1f) * dt, top);
		}
		else
		{
			// Back down to the top speed after the nitro.
			speed = Mathf.Max(speed - BRAKE_ACC * 0.2f * dt, top);
		}
		speed = Mathf.Max(speed, 0f);
		// Below 10 m/s the heading turns with the speed, as a car cannot turn on the spot.
		float turn = steer * maxSteerAngle * STEER_RATE * Mathf.Min(1f, speed * 0.1f) * (state == CarState.Drift ? 1.5f : 1f) * dt;
		trans.rotation = Quaternion.AngleAxis(turn, Vector3.up) * trans.rotation;
		trans.position += trans.forward * (speed * dt);
		if (speed > 0f)
		{
			keepOnRoad(ref speed);
		}
		if (timing && !isAI)
		{
			checkCars(ref speed);
			safeDriveTime += dt;
			if (safeDriveTime >= XGlobal.XReadOnly.SAFE_DRIVE_TIME)
			{
				safeDriveTime = 0f;
				GameUI.instance.safeDriveCount++;
				GameUI.instance.resetTip(GameUI.TipType.SafeDrive, true);
			}
		}
		currentSpeedKPH = speed * XGlobal.XReadOnly.Mps2Kph;
		if (timing)
		{
			totalRunTime += dt;
		}
		if (state != CarState.Idle)
		{
			updateNitro(dt);
			if (state == CarState.Drift && !isAI)
			{
				driftDis += speed * dt;
				GameUI.instance.totalDriftDis += speed * dt;
				GameUI.instance.updateDriftDis(driftDis);
			}
		}
		wheelRoll = (wheelRoll + speed * dt * 160f) % 360f;
		Quaternion roll = Quaternion.Euler(wheelRoll, 0f, 0f);
		Quaternion steerRot = Quaternion.Euler(0f, steer * maxSteerAngle, 0f);
		wheelFL.localRotation = steerRot * roll;
		wheelFR.localRotation = steerRot * roll;
		wheelRL.localRotation = roll;
		wheelRR.localRotation = roll;
	}

	private void updateNitro(float dt)
	{
		if (nosState != NosState.None)
		{
			nitro -= NITRO_USE * dt;
			if (nitro <= 0f)
			{
				nitro = 0f;
				setNitroState(NosState.None, true);
			}
		}
		else
		{
			nitro = Mathf.Min(XGlobal.XReadOnly.MAX_NITRO, nitro + NITRO_FILL * (state == CarState.Drift ? 3f : 1f) * dt);
		}
		if (!isAI)
		{
			GameUI.instance.updateNitroBar(nitro, false);
		}
	}

	/// <summary>
	/// Stands in for the road-side barriers: a car beyond the road's edge is put back on it, turned
	/// along the road and slowed by how square it hit.
	/// </summary>
	private void keepOnRoad(ref float speed)
	{
		Transform[] nodes = XRoadSystem.instance.pathNodes;
		Vector3 pos = trans.position;
		Vector3 closest = pos;
		Vector3 roadDir = trans.forward;
		float minDis = float.MaxValue;
		for (int i = nodes.Length - 1; i >= 0; i--)
		{
			Vector3 a = nodes[i].position;
			Vector3 ab = nodes[(i + 1) % nodes.Length].position - a;
			ab.y = 0f;
			Vector3 p = a + ab * Mathf.Clamp01(Vector3.Dot(pos - a, ab) / ab.sqrMagnitude);
			p.y = pos.y;
			if ((pos - p).sqrMagnitude < minDis)
			{
				minDis = (pos - p).sqrMagnitude;
				closest = p;
				roadDir = ab.normalized;
			}
		}
		if (minDis <= ROAD_HALF_WIDTH * ROAD_HALF_WIDTH)
		{
			return;
		}
		if (Vector3.Dot(roadDir, trans.forward) < 0f)
		{
			roadDir = -roadDir;
		}
		speed *= 0.5f + 0.5f * Vector3.Dot(roadDir, trans.forward);
		trans.position = closest + (pos - closest).normalized * ROAD_HALF_WIDTH;
		trans.rotation = Quaternion.LookRotation(roadDir);
		onHit();
	}

	/// <summary>
	/// Plain distances stand in for the cars' colliders: a car within CAR_HIT_DISTANCE hits the
	/// player's car unless it flashes; one that comes within BRUSH_PAST_DISTANCE and leaves without
	/// touching it was brushed past.
	/// </summary>
	private void checkCars(ref float speed)
	{
		foreach (XCarController other in FindObjectsOfType<XCarController>())
		{
			if (other == this)
			{
				continue;
			}
			float dis = Vector3.Distance(other.trans.position, trans.position);
			bool touched;
			if (dis < XGlobal.XReadOnly.BRUSH_PAST_DISTANCE)
			{
				touched = dis < XGlobal.XReadOnly.CAR_HIT_DISTANCE;
				if (touched && !flashing)
				{
					speed *= 0.5f;
					onHit();
					StartCoroutine(flash());
					XAICar ai = other.car as XAICar;
					if (ai != null && ai.obstacle)
					{
						ai.resetObstacleCar(false);
					}
				}
				nearCars[other] = touched || nearCars.GetValueOrDefault(other);
			}
			else if (nearCars.Remove(other, out touched) && !touched)
			{
				GameUI.instance.brushPastCount++;
				GameUI.instance.resetTip(GameUI.TipType.BrushPast, true);
			}
		}
	}

	// A hit ends the player's safe drive and spoils its drift.
	private void onHit()
	{
		safeDriveTime = 0f;
		driftHit = true;
	}

	// The car blinks: its layer goes to the flash layer and back every FLASH_INTERVAL.
	private IEnumerator flash()
	{
		int normal = LayerMask.NameToLayer(XGlobal.XReadOnly.CAR_NORMAL_LAYER);
		flashing = true;
		for (float t = 0f; t < XGlobal.XReadOnly.FLASH_TIME; t += XGlobal.XReadOnly.FLASH_INTERVAL)
		{
			gameObject.layer = gameObject.layer == normal ? LayerMask.NameToLayer(XGlobal.XReadOnly.CAR_FLASH_LAYER) : normal;
			yield return new WaitForSeconds(XGlobal.XReadOnly.FLASH_INTERVAL);
		}
		gameObject.layer = normal;
		flashing = false;
	}

	// An item on the road (on the item layer) breaks as the player's car drives through it.
	void OnTriggerEnter(Collider col)
	{
		if (!isAI && timing && col.gameObject.layer == LayerMask.NameToLayer(XGlobal.XReadOnly.ITEM_LAYER))
		{
			Destroy(col.gameObject);
			GameUI.instance.cityBreakCount++;
			GameUI.instance.resetTip(GameUI.TipType.CityBreak, true);
		}
	}

	public void readyGo()
	{
		SetState(CarState.Run);
		timing = true;
	}

	public void SetState(CarState s)
	{
		if (!isAI && s != state)
		{
			if (s == CarState.Drift)
			{
				driftDis = 0f;
				driftHit = false;
				GameUI.instance.resetTip(GameUI.TipType.DriftDis, true);
			}
			else if (state == CarState.Drift)
			{
				GameUI.instance.resetTip(GameUI.TipType.DriftDis, false);
				if (!driftHit)
				{
					GameUI.instance.perfectDrift++;
				}
			}
		}
		state = s;
	}

	public void setNitroState(NosState s, bool showFx)
	{
		nosState = s;
		if (showFx && !isAI)
		{
			GameUI.instance.showNitro1Bg(s != NosState.None);
		}
	}

	/// <summary>
	/// Listens to the nitro button that GameUI has just assigned, instead of the one before.
	/// </summary>
	public void resetInputNitro()
	{
		if (nitroListened != null)
		{
			nitroListened.OnPressDown -= onNitroDown;
		}
		nitroListened = inputNitro;
		inputNitro.OnPressDown += onNitroDown;
	}

	private void onNitroDown(XCarInput sender)
	{
		if (state == CarState.Idle || nosState != NosState.None || nitro < 1f)
		{
			return;
		}
		// Firing a full bar is a perfect nitro, which the rating scores.
		if (nitro >= XGlobal.XReadOnly.MAX_NITRO)
		{
			GameUI.instance.perfectNitroCount++;
			GameUI.instance.resetTip(GameUI.TipType.PerfectNitro, true);
		}
		setNitroState(NosState.Nos, true);
	}

	/// <summary>
	/// Records a passed node. A lap is done when every node of the loop has been passed; the car's
	/// clock stops at the match's last lap, and the player's last lap ends the race.
	/// </summary>
	public void addDetectedPoint(int idx)
	{
		if (curLapDetectList.Contains(idx))
		{
			return;
		}
		curLapDetectList.Add(idx);
		if (curLapDetectList.Count < XRoadSystem.instance.pathNodes.Length)
		{
			return;
		}
		totalLapDetectList.AddRange(curLapDetectList);
		curLapDetectList.Clear();
		lap++;
		if (lap == XGlobal.instance.curCfgMatch.lap)
		{
			timing = false;
			if (!isAI)
			{
				GameUI.instance.gameOver();
			}
		}
		else if (!isAI && lap < XGlobal.instance.curCfgMatch.lap)
		{
			GameUI.instance.updateLap(lap);
		}
	}

	public void removeDetectedPoint(int idx)
	{
		curLapDetectList.Remove(idx);
	}

	public int getCurLap()
	{
		return lap;
	}

	public void updateRankIdx(int idx)
	{
		if (!isAI && idx != rankIdx)
		{
			GameUI.instance.updateRankIdx(idx, rankIdx > 0 && idx < rankIdx);
		}
		rankIdx = idx;
	}

	/// <summary>
	/// Puts the car back on the road at the last node it passed, at rest, facing on.
	/// </summary>
	public void resetCar()
	{
		XRoadSystem road = XRoadSystem.instance;
		int idx = curTargetIdx;
		if (curLapDetectList.Count > 0)
		{
			idx = curLapDetectList[curLapDetectList.Count - 1];
		}
		else if (totalLapDetectList.Count > 0)
		{
			idx = totalLapDetectList[totalLapDetectList.Count - 1];
		}
		curTargetIdx = road.GetNextIndex(idx);
		trans.position = road.pathNodes[idx].position;
		trans.rotation = Quaternion.LookRotation(road.GetPathNodeDirection(curTargetIdx));
		currentSpeedKPH = 0f;
	}

	/// <summary>
	/// Out of an Elimination race: the clock stops, an AI car stops, and the player's race ends.
	/// </summary>
	public void elimination()
	{
		eliminated = true;
		timing = false;
		if (isAI)
		{
			car.enabled = false;
			SetState(CarState.Idle);
		}
		else
		{
			GameUI.instance.gameOver();
		}
	}
}
