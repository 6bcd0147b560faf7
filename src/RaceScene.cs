/*
 * Sets up and runs one race scene. Awake checks that the global game state exists, makes this
 * object the single instance, and spawns the player car, the configured AI racers and the obstacle
 * cars. It then fills rankedCars with the player first and the AI racers after. Once GameUI
 * reports ready, each Update tracks the player's path-node progress and wrong-way driving,
 * re-sorts the standings on a timer, and refreshes the gap to the car just ahead. Standings and
 * gaps both rest on each car's lists of detected path nodes. eliminateCar later removes the
 * lowest-ranked cars.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class RaceScene : MonoBehaviour
{
	private bool firstRecord = true;

	private const int INTERVAL_TIME = 1;

	/// <summary>
	/// Counted in checkPlayerTargetNode calls, which happen once per ready, unpaused frame. After
	/// 200 consecutive wrong-way calls the player car is reset.
	/// </summary>
	private const int MAX_REVERSE_TIME = 200;

	/// <summary>
	/// The heading test runs only when checkReverInterval exceeds 10, so it runs on every 11th
	/// call.
	/// </summary>
	private const int CHECK_REVERSE_INTERVAL = 10;

	/// <summary>
	/// Cached in Start. The gap calculation uses it to wrap node indices around the loop.
	/// </summary>
	private int pathNodesCount;

	private float oldFrontDis;

	public bool isNight;

	public Cubemap[] cubemaps;

	public string bgMusicName = "BGM_Racing";

	/// <summary>
	/// A node counts as reached when the player is within this distance of it. Awake squares it
	/// into sqrDetectDis so it can be compared with sqrMagnitude without a square root.
	/// </summary>
	public float pathNodeDetectDistance = 35f;

	public CameraPath startCamPath;

	public CameraPath startCamPath_OneVsOne;

	public Transform mapCamera;

	public Transform obstacleAiCarPoints;

	/// <summary>
	/// Holds no duplicates (see addObstacleCar). Every entry is reset together by
	/// resetAllObstacleCar.
	/// </summary>
	private List<XAICar> obstacleAiCars = new List<XAICar>();

    /// <summary>
    /// Filled in elimination order. getRacerCount subtracts its size in Elimination matches.
    /// </summary>
    private List<XCarController> eliminatedCars = new List<XCarController>();

	[HideInInspector]
	public XCarController playerCarEngine;

	/// <summary>
	/// aiCtrlList and aiCarList are parallel: slot j holds racer j's controller and its XAICar
	/// component.
	/// </summary>
	private XCarController[] aiCtrlList;

	private XAICar[] aiCarList;

	private float sqrDetectDis;

	/// <summary>
	/// Sized for the racers plus one. Slot 0 is the player until the first sort. sortCar then
	/// reorders the array in place, so position i holds the car ranked i + 1.
	/// </summary>
	private XCarController[] rankedCars;

	/// <summary>
	/// The car ranked directly ahead of the player. It is null while the player leads or before the
	/// first tip is shown.
	/// </summary>
	private XCarController frontCar;

	private XRoadSystem roadSystem;

	/// <summary>
	/// Squared distance from each car to its current target node, truncated to int. sortCar keeps
	/// it aligned with rankedCars when it swaps cars.
	/// </summary>
	private int[] rankedCarsTargetDis;

	private float sortInterval;

	[HideInInspector]
	public bool reverseDir;

	private int checkReverInterval;

	[HideInInspector]
	public float frontDis;

	/// <summary>
	/// Frame counter for the front-car tip. Starting at 5, it refreshes on the first frame after
	/// the delay, resets to 0, increments to 1, waits one frame at 2, then refreshes again. So the
	/// tip updates every other frame.
	/// </summary>
	private int frontCarDisInterval;

	/// <summary>
	/// Seconds of ready, unpaused time before the front-car tip may appear. checkRankIdx only picks
	/// a new front car once this falls below 0.05.
	/// </summary>
	private float showFrontCarDelay = 5f;

	private int reverseTime;

	[HideInInspector]
	private int[] TailSpritIdx;

	public XCarInput uiSteerL;

	public XCarInput uiSteerR;

	public XCarInput uiBrakeL;

	public XCarInput uiNitroL;

    public GameObject NosItem;

    public GameObject SpeedUpItem;

	/// <summary>
	/// Static, so once the quality check has run it stays set for later loads of this scene. After
	/// that, Update no longer samples frame rate.
	/// </summary>
	private static bool fpsChecked;

	/// <summary>
	/// Running sum of per-frame FPS samples. checkFps divides it by frames.
	/// </summary>
	private float accum;

	private float fps = 30f;

	private int frames;

	private float fpsCheckTime;

	public static RaceScene instance = null;

	private void Awake()
	{
		// Awake throws when the global state is missing or when a second RaceScene exists, so
		// nothing spawns in either case.
		if (XGlobal.instance == null)
		{
			throw new InvalidProgramException("XGlobal not initialize, please start game from scene: Garage");
		}
		if (instance != null)
		{
			throw new InvalidProgramException();
		}
		instance = this;
		if (roadSystem == null)
		{
			roadSystem = XRoadSystem.instance;
		}
		// The arrays must exist before the generate calls, because generateAiRacers writes
		// aiCtrlList and aiCarList by racer index.
		rankedCars = new XCarController[XGlobal.instance.curCfgMatch.racers.Length + 1];
		rankedCarsTargetDis = new int[XGlobal.instance.curCfgMatch.racers.Length + 1];
		aiCtrlList = new XCarController[XGlobal.instance.curCfgMatch.racers.Length];
		aiCarList = new XAICar[XGlobal.instance.curCfgMatch.racers.Length];
		generatePlayerCar();
		generateAiRacers();
		generateObstacleAi();
		rankedCars[0] = playerCarEngine;
		// If generateAiRacers stopped early for lack of start points, the unfilled AI slots are
		// null and are copied into rankedCars as null.
		for (int i = 0; i < aiCtrlList.Length; i++)
		{
			rankedCars[i + 1] = aiCtrlList[i];
		}
		// The one-vs-one intro path replaces the default only when it has at least one path set.
		// Otherwise the default path is kept.
		if (XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.OneVsOne && startCamPath_OneVsOne != null && startCamPath_OneVsOne.pathSet != null && startCamPath_OneVsOne.pathSet.Length > 0)
		{
			startCamPath = startCamPath_OneVsOne;
		}
		// initPath snapshots each node's position into the Vector3 array that showStartCam builds
		// its spline from.
		for (int j = startCamPath.pathSet.Length - 1; j >= 0; j--)
		{
			startCamPath.pathSet[j].initPath();
		}
		sqrDetectDis = pathNodeDetectDistance * pathNodeDetectDistance;
	}

	private void Start()
	{
		Application.runInBackground = false;
		Time.timeScale = 1f;

		AudioPlayer.instance.updateMusicState(LocalDB.musicOn);
		AudioPlayer.instance.updateSoundState(LocalDB.soundOn);

		AudioPlayer.instance.setMusicVolume(LocalDB.musicVolume);
		AudioPlayer.instance.setSoundVolume(LocalDB.soundVolume);


		// Picks the player's first target node near the spawn. checkPlayerTargetNode then advances
		// it if the car is already within detection range.
		playerCarEngine.curTargetIdx = roadSystem.GetNearestPathNode(playerCarEngine.trans.position, 3f);
		checkPlayerTargetNode();
		Transform targetNode = roadSystem.pathNodes[playerCarEngine.curTargetIdx];
		// A negative local z means the node lies behind the car. Stepping to the next index keeps
		// the player from chasing a node it has already passed.
		if (playerCarEngine.trans.InverseTransformPoint(targetNode.position).z < 0f)
		{
			playerCarEngine.curTargetIdx = roadSystem.GetNextIndex(playerCarEngine.curTargetIdx);
		}
		if (mapCamera != null)
		{
			mapCamera.gameObject.SetActive(true);
		}
		frontCar = null;
		// The second assignment wins. The tip therefore waits 5 seconds, counted only in frames
		// that reach that point in Update.
		showFrontCarDelay = 20f;

		frontCarDisInterval = 5;
		showFrontCarDelay = 5f;

		// Forced guidance is cleared first, so it is on only when LocalDB asks for it in this
		// race.
		GuideItem.forceGuiding = false;
		if (LocalDB.hasForceGuide)
		{
			GuideItem.forceGuiding = true;
			GameUI.instance.resetGuideBtn(false);
		}
        showItem();

		// Cached after the road system is ready. calcFrontCarDis depends on this value.
		pathNodesCount = roadSystem.pathNodes.Length;
	}

	private void Update()
	{
		// A pause or a finished level stops everything, including frame-rate sampling. Sampling
		// runs before the countdown, but race logic waits for isReady.
		if (GameUI.gamePause || GameUI.levelComplete)
		{
			return;
		}
		if (!fpsChecked)
		{
			checkFps();
		}
		if (!GameUI.isReady)
		{
			return;
		}
		checkPlayerTargetNode();
		// On the frame that sorts, the timer is zeroed without adding deltaTime. The sort
		// therefore repeats roughly every SORT_CAR_INTERVAL seconds plus one frame.
		if (sortInterval > XGlobal.XReadOnly.SORT_CAR_INTERVAL)
		{
			sortInterval = 0f;
			checkRankIdx();
		}
		else
		{
			sortInterval += Time.deltaTime;
		}
		if (showFrontCarDelay > 0f)
		{
			showFrontCarDelay -= Time.deltaTime;
		}
		else
		{
			if (frontCarDisInterval > 1)
			{
				frontCarDisInterval = 0;
				// The front car may still be null here because checkRankIdx sets it only after the
				// delay and only when the player is not leading.
				if (frontCar != null)
				{
					updateFrontCarDis();
				}
			}
			frontCarDisInterval++;
		}
	}

	public void StartRacing()
	{
		
		// The start sound plays 0.5 seconds into the countdown on a coroutine. The countdown
		// callback then starts the music, releases the player and every spawned AI, and enables
		// their XAICar steering.
		StartCoroutine(DelayInvoke.start(() => AudioPlayer.instance.playSound(XGlobal.GameSound.RaceStart.ToString()), 0.5f));
		GameUI.instance.startCountDown(delegate
		{
			AudioPlayer.instance.playMusic(bgMusicName);
			playerCarEngine.readyGo();
			for (int j = 0; j < aiCtrlList.Length; j++)
			{
				if (aiCtrlList[j] != null)
				{
					aiCtrlList[j].readyGo();
					aiCtrlList[j].GetComponent<XAICar>().enabled = true;
				}
			}
			// One second after the go, the player's current-lap detected nodes are added to every
			// ranked car, including the player.
			StartCoroutine(DelayInvoke.start(delegate
			{
				synchAllCarsDetectList();
			}, 1f));
		});
	}

	private static void playRaceStartSound()
	{
		AudioPlayer.instance.playSound(XGlobal.GameSound.RaceStart.ToString());
	}

	/// <summary>
	/// Performs the same steps as the callback that StartRacing passes to the countdown.
	/// </summary>
	private void onCountDownFinished()
	{
		AudioPlayer.instance.playMusic(bgMusicName);
		playerCarEngine.readyGo();
		for (int j = 0; j < aiCtrlList.Length; j++)
		{
			if (aiCtrlList[j] != null)
			{
				aiCtrlList[j].readyGo();
				aiCtrlList[j].GetComponent<XAICar>().enabled = true;
			}
		}
		StartCoroutine(DelayInvoke.start(delegate
		{
			synchAllCarsDetectList();
		}, 1f));

	}

	private void synchAllCarsDetectList()
	{
		// Walks the player's list from the end and adds each node to each entry in rankedCars.
		for (int i = this.playerCarEngine.curLapDetectList.Count - 1; i >= 0; i--)
		{
			for (int j = this.rankedCars.Length - 1; j >= 0; j--)
			{
				this.rankedCars[j].addDetectedPoint(this.playerCarEngine.curLapDetectList[i]);
			}
		}
	}

	private Transform[] GetChildren(Transform root)
	{
		// Returns the direct children in sibling order, or an empty array when there are none.
		Transform[] result = new Transform[root.childCount];
		for (int i = 0; i < root.childCount; i++)
		{
			result[i] = root.GetChild(i);
		}
		return result;
	}

	private void AssignCarArguments(XCarController car, XUser.CarData data)
	{
		car.carIdx = data.index;
		car.carName = data.carName;
		car.carRange = data.carRange;
		car.topSpeedKPH = data.TopSpeed;
		// maxAcceleration varies inversely with the Acc stat: doubling Acc halves the value
		// assigned here.
		car.maxAcceleration = XGlobal.XReadOnly.KMH2Acc / data.Acc;
		car.maxSteerAngle = data.Handle;
		car.nitroAddMaxSpeed = data.NosSpeed;
	}

	private void generatePlayerCar()
	{
		int curCarIdx = LocalDB.curCarIdx;
		XUser.CarData carData = XUser.instance.GetCarData(curCarIdx);
		UnityEngine.Object original = XGameConfigs.instance.cars[curCarIdx].lowpoly;
		// The player spawns at the configured start index. generateAiRacers excludes that index
		// from the AI pool.
		Transform startPoint = roadSystem.startingPoints[XGlobal.instance.curCfgMatch.playerStartIdx];
		playerCarEngine = XUtils.Tools.Instantiate(original, null, startPoint.position).GetComponent<XCarController>();
		playerCarEngine.transform.rotation = startPoint.rotation;

		// Body states above 9 select the decal texture and the car's decal colour. SetAIMod uses
		// the same cut, where body index 10 means decal. Lower states keep the normal texture
		// tinted with the saved colour.
		if (LocalDB.getCarCurSTATE(curCarIdx, LocalDB.UpStateCar.COLOR) > 9)
		{
			playerCarEngine.bodyRenderer.material.mainTexture = XGameConfigs.instance.cars[curCarIdx].bodyDecalTex;
			playerCarEngine.bodyRenderer.material.color = XGameConfigs.instance.cars[curCarIdx].decalColor;
		}
		else
		{
			playerCarEngine.bodyRenderer.material.mainTexture = XGameConfigs.instance.cars[curCarIdx].bodyNormalTex;
			playerCarEngine.bodyRenderer.material.color = carData.color;
		}
		var wheels = initRaceCarWheelandTail(
			LocalDB.getCarCurSTATE(curCarIdx, LocalDB.UpStateCar.WHEEL),
			LocalDB.getCarCurSTATE(curCarIdx, LocalDB.UpStateCar.TAIL),
			playerCarEngine.gameObject);

		// A transform comes back only when a numbered wheel set was activated. The controller's
		// wheel references are then pointed at that set's children. Otherwise the prefab's own
		// references stay.
		if (wheels != null)
		{
			playerCarEngine.wheelFL = wheels.Find("Wheel_L");
			playerCarEngine.wheelFR = wheels.Find("Wheel_R");
			playerCarEngine.wheelRL = wheels.Find("Wheel_Back_L");
			playerCarEngine.wheelRR = wheels.Find("Wheel_Back_R");
		}

		playerCarEngine.enabled = true;
		playerCarEngine.autoGas = false;
		playerCarEngine.nightLightOn = isNight;
		playerCarEngine.isAI = false;
		// The same prefab carries XAICar. It is disabled so that XPlayerCar alone drives the
		// player car.
		playerCarEngine.GetComponent<XAICar>().enabled = false;
		playerCarEngine.gameObject.AddComponent<XPlayerCar>();
		// Stats are copied last, after the visual setup.
		AssignCarArguments(playerCarEngine, carData);
	}

	private void generateAiRacers()
	{
		Transform startPoint = null;
		// Pool of free start-point indices. For example, with 6 points and the player at 2 the
		// pool is {0,1,3,4,5}, so at most 5 racers can be placed.
		var list = new List<int>();
	
		int startPointCount = roadSystem.startingPoints.Length;
		for (int i = 0; i < startPointCount; i++)
		{
			list.Add(i);
		}
		list.Remove(XGlobal.instance.curCfgMatch.playerStartIdx);
		XCarController xCarController = null;
		XGameConfigs.Racer[] racers = XGlobal.instance.curCfgMatch.racers;
		XAICar xAICar = null;
		int index = 0;
		int j = 0;
		int racerCount = racers.Length;
		while (j < racerCount)
		{
			// Once the pool is empty, the remaining racers are not spawned and their array slots
			// stay null.
			if (list.Count < 1)
			{
				Debug.LogError("AI数量多于开始点的个数");
				break;
			}
			index = UnityEngine.Random.Range(0, list.Count);
			// With a single racer the last free index is taken instead of a random one. For a pool
			// {0,1,3} that is start point 3.
			if (racerCount == 1)
			{
				index = list.Count - 1;
			}
			startPoint = roadSystem.startingPoints[list[index]];
			list.RemoveAt(index);

			GameObject prefab = XUtils.Tools.Instantiate(XGameConfigs.instance.cars[racers[j].carIndex].lowpoly, null, startPoint.position);
			XUser.CarData tempData = new XUser.CarData(racers[j]);
			prefab.transform.rotation = startPoint.rotation;
			
			//赋予AI车身颜色以及给车身装配贴图
			xCarController = prefab.GetComponent<XCarController>();

			// SetAIMod applies the body colour or decal by racer order and may give racer 0 a
			// random wheel or tail set.
			SetAIMod(j, xCarController, racers[j].carIndex);

			xCarController.nightLightOn = isNight;
			xCarController.isAI = true;
			xCarController.autoGas = false;
			xCarController.enabled = true;
			xCarController.playerName = racers[j].name;
			xAICar = xCarController.GetComponent<XAICar>();
			// Racer AI stays off until the countdown callback in StartRacing enables it.
			xAICar.enabled = false;
			AssignCarArguments(xCarController, tempData);
			aiCtrlList[j] = xCarController;
			aiCarList[j] = xAICar;
			j++;
		}
	}

	

	private void generateObstacleAi()
	{
		XGameConfigs.Match curCfgMatch = XGlobal.instance.curCfgMatch;
		int obstacleCount = curCfgMatch.obstacleAiCars.Length;
		List<int> list = new List<int>();
		// Pool of obstacle spawn children. Each configured obstacle car takes one at random while
		// any remain, and later entries are skipped without a log.
		for (int i = obstacleAiCarPoints.childCount - 1; i >= 0; i--)
		{
			list.Add(i);
		}
		int index = 0;
		XCarController xCarController = null;
		XAICar xAICar = null;
		int prefabCount = XGamePrefabs.instance.obstacleAiCar.Length;
		XGameConfigs.ObstacleAiCarSet obstacleAiCarSet = null;
		for (int j = 0; j < obstacleCount; j++)
		{
			if (list.Count > 0)
			{
				obstacleAiCarSet = curCfgMatch.obstacleAiCars[j];
				index = list[UnityEngine.Random.Range(0, list.Count)];
				// The prefab is chosen at random from XGamePrefabs for each car, independently of
				// the configuration entry.
				GameObject prefab = XUtils.Tools.Instantiate(XGamePrefabs.instance.obstacleAiCar[UnityEngine.Random.Range(0, prefabCount)], null, obstacleAiCarPoints.GetChild(index).position); 
				prefab.transform.eulerAngles = Vector3.zero;
				xCarController = prefab.GetComponent<XCarController>();
				xCarController.nightLightOn = isNight;
				xCarController.isAI = true;
				xCarController.autoGas = false;
				xCarController.enabled = true;
				xAICar = xCarController.GetComponent<XAICar>();
				// Unlike racers, obstacle cars start driving at once, in the direction the match
				// configuration sets for them. They are never added to rankedCars.
				xAICar.enabled = true;
				xAICar.clockwise = obstacleAiCarSet.clockwise;
				// This is List.Remove by value. index holds a child number taken from the list,
				// not a position in it.
				list.Remove(index);
				addObstacleCar(xAICar);
			}
		}
		
	}

	public void showStartCam(int camIndex)
	{
		// An index past the configured paths is ignored. Any running tween on the camera is killed
		// before the new 2-second flight along the path starts.
		if (camIndex >= startCamPath.pathSet.Length)
		{
			return;
		}
		Transform camTrans = XCarCamera.instance.transform;
		Go.killAllTweensWithTarget(camTrans);
		Transform lookAtTarget = null;
		// A look-at transform is passed only for TargetTransform entries that have a matching slot
		// in lookAtTarget.
		if (startCamPath.lookAtType[camIndex] == GoLookAtType.TargetTransform && camIndex < startCamPath.lookAtTarget.Length)
		{
			lookAtTarget = startCamPath.lookAtTarget[camIndex];
		}
		Go.to(camTrans, 2f, new GoTweenConfig().positionPath(new GoSpline(startCamPath.pathSet[camIndex].path, false), false, startCamPath.lookAtType[camIndex], lookAtTarget));
	}

	private void checkPlayerTargetNode()
	{
		// The counter increments in both modes, so the every-11th-call rhythm carries across mode
		// changes.
		checkReverInterval++;
		Transform targetNode = roadSystem.pathNodes[playerCarEngine.curTargetIdx];
		if (reverseDir)
		{
			int nearestNode = -1;
			// While the car is floating, the nearest-node lookup gets 20 instead of 3, the value
			// used on the ground.
			if (playerCarEngine.floating)
			{
				nearestNode = roadSystem.GetNearestPathNode(playerCarEngine.trans.position, 20f);
			}
			else
			{
				nearestNode = roadSystem.GetNearestPathNode(playerCarEngine.trans.position, 3f);
			}
			reverseTime++;
			// After 200 consecutive wrong-way calls the car is reset and reverse mode ends. The
			// nearest node, if found, is recorded as detected, so progress resumes from there.
			if (reverseTime > MAX_REVERSE_TIME)
			{
				playerCarEngine.resetCar();
				reverseDir = false;
				GameUI.instance.updateReverseState(false);
				if (nearestNode >= 0)
				{
					playerCarEngine.addDetectedPoint(nearestNode);
				}
				AudioPlayer.instance.stopSound(XGlobal.GameSound.sfx_countdown_warning_loop.ToString());
			}
			else if (nearestNode >= 0)
			{
				// A node behind a wrong-way car has been passed backwards, so it is removed from
				// the detected list and becomes the target again. For example, backing past node
				// 12 from 13 unrecords node 12.
				if (playerCarEngine.trans.InverseTransformPoint(roadSystem.pathNodes[nearestNode].position).z < 0f)
				{
					playerCarEngine.removeDetectedPoint(nearestNode);
					playerCarEngine.curTargetIdx = nearestNode;
				}
				if (checkReverInterval > CHECK_REVERSE_INTERVAL)
				{
					checkReverInterval = 0;
					// Leaving reverse needs an angle under 99°, while entering it needs one over
					// 101°. The gap keeps the warning from flickering near 100°.
					if (Vector3.Angle(playerCarEngine.trans.forward, roadSystem.GetPathNodeDirection(nearestNode)) < 99f)
					{
						reverseDir = false;
						GameUI.instance.updateReverseState(false);
						playerCarEngine.addDetectedPoint(nearestNode);
						AudioPlayer.instance.stopSound(XGlobal.GameSound.sfx_countdown_warning_loop.ToString());
					}
				}
			}
		}
		else
		{
			// Cleared on every normal-mode call, so MAX_REVERSE_TIME counts only unbroken
			// wrong-way streaks.
			reverseTime = 0;
			// At most one node is recorded per call. Reaching it moves the target to the next
			// node.
			if ((targetNode.position - playerCarEngine.trans.position).sqrMagnitude < sqrDetectDis)
			{
				playerCarEngine.addDetectedPoint(playerCarEngine.curTargetIdx);
				playerCarEngine.curTargetIdx = roadSystem.GetNextIndex(playerCarEngine.curTargetIdx);
				targetNode = roadSystem.pathNodes[playerCarEngine.curTargetIdx];
			}
			if (checkReverInterval > CHECK_REVERSE_INTERVAL)
			{
				checkReverInterval = 0;
				// A heading more than 101° off the path direction at the target turns on the
				// wrong-way warning.
				if (Vector3.Angle(playerCarEngine.trans.forward, roadSystem.GetPathNodeDirection(playerCarEngine.curTargetIdx)) > 101f)
				{
					reverseDir = true;
					GameUI.instance.updateReverseState(true);
				}
			}
		}
	}

	public int getPlayerRankIdx()
	{
		// Set through updateRankIdx in checkRankIdx. A value of 1 means first place.
		return playerCarEngine.rankIdx;
	}

	private void checkRankIdx()
	{
		sortCar(rankedCars);
		for (int i = this.rankedCars.Length - 1; i >= 0; i--)
		{
			// After sorting, position i is given rank i + 1.
			this.rankedCars[i].updateRankIdx(i + 1);
		}
		if (this.playerCarEngine.rankIdx > 1)
		{
			// The player's rank minus two is the array position directly ahead; for rank 3 that is
			// rankedCars[1]. The UI is re-initialised only when that car changes and the delay has
			// elapsed.
			if (this.showFrontCarDelay < 0.05f && this.frontCar != this.rankedCars[this.playerCarEngine.rankIdx - 1 - 1])
			{
				this.frontCar = this.rankedCars[this.playerCarEngine.rankIdx - 1 - 1];
				GameUI.instance.resetFrontCar(true, this.frontCar.playerName, this.frontCar.trans.position, (int)this.calcFrontCarDis());
			}
		}
		else if (this.frontCar != null)
		{
			this.frontCar = null;
			GameUI.instance.resetFrontCar(false, null, Vector3.zero, 0);
		}
	}

	private void sortCar(XCarController[] carList)
	{
		XCarController car = null;
		int i = 0;
		int count = carList.Length;
		while (i < count)
		{
			car = carList[i];
			// Squared distance to each car's own target node. It breaks ties only when two cars
			// share a target.
			rankedCarsTargetDis[i] = (int)Vector3.SqrMagnitude(car.trans.position - roadSystem.pathNodes[car.curTargetIdx].position);
			i++;
		}
		int k = 0;
		int swapDis = 0;
		XCarController other = null;
		bool swap = false;
		int totalDetected = 0;
		int lapDetected = 0;
		int otherTotalDetected = 0;
		int otherLapDetected = 0;
		int lap = 0;
		int otherLap = 0;
		// Pairwise exchange sort: each position j is compared with every later k, and the cars
		// swap when the later one should be ahead. The keys in order are not eliminated, then lap,
		// then total detected nodes, then current-lap detected nodes, then target node and
		// distance.
		for (int j = 0; j < count; j++)
		{
			k = j + 1;
			while (k < count)
			{
				swap = false;
				car = carList[j];
				other = carList[k];
				// An eliminated car always drops behind an active one. The next test lets cars be
				// compared further only when both share the same eliminated state.
				if (car.eliminated && !other.eliminated)
				{
					swap = true;
				}
				else if (!other.eliminated || car.eliminated)
				{
					lap = car.getCurLap();
					otherLap = other.getCurLap();
					if (lap < otherLap)
					{
						swap = true;
					}
					else if (lap == otherLap)
					{
						totalDetected = car.totalLapDetectList.Count;
						otherTotalDetected = other.totalLapDetectList.Count;
						if (totalDetected < otherTotalDetected)
						{
							swap = true;
						}
						else if (totalDetected == otherTotalDetected)
						{
							lapDetected = car.curLapDetectList.Count;
							otherLapDetected = other.curLapDetectList.Count;
							if (lapDetected < otherLapDetected)
							{
								swap = true;
							}
							else if (lapDetected == otherLapDetected)
							{
								// With the same target node, the car nearer to it ranks ahead.
								if (car.curTargetIdx == other.curTargetIdx)
								{
									if (rankedCarsTargetDis[j] > rankedCarsTargetDis[k])
									{
										swap = true;
									}
								}
								else if (roadSystem.antiClockwise)
								{
									if (car.curTargetIdx > other.curTargetIdx)
									{
										swap = true;
									}
								}
								else if (car.curTargetIdx < other.curTargetIdx)
								{
									swap = true;
								}
							}
						}
					}
				}
				if (swap)
				{
					carList[j] = other;
					carList[k] = car;
					// The distance entries swap with the cars so later comparisons read the right
					// values.
					swapDis = rankedCarsTargetDis[j];
					rankedCarsTargetDis[j] = rankedCarsTargetDis[k];
					rankedCarsTargetDis[k] = swapDis;
				}
				k++;
			}
		}
	}

	public int getRacerCount()
	{
		// Counts the racer slots plus the player, including slots that stayed null. Eliminated
		// cars are subtracted only in Elimination matches.
		int count = aiCarList.Length + 1;
		if (XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.Elimination)
		{
			count -= eliminatedCars.Count;
		}
		return count;
	}

	public XCarController[] getAllRankedRacers()
	{
		// Returns the live array, whose order changes with every sort.
		return rankedCars;
	}

	public void hideMapCam()
	{
		if (mapCamera != null)
		{
			mapCamera.gameObject.SetActive(false);
		}
	}

	public void updateFrontCarDis()
	{
		// Expects frontCar to be set. Update calls it only in that case.
		GameUI.instance.updateFrontCarTip(frontCar.trans.position, (int)calcFrontCarDis());
	}

	private float calcFrontCarDis()
	{
		// Returns the gap along the track in world units and stores it in frontDis. Each car's
		// node is the last one in its current-lap list, or else the last one in its total list, or
		// else 0.
		float dis = 0f;
		int lapLead = frontCar.getCurLap() - playerCarEngine.getCurLap();
		int playerDetectCount = playerCarEngine.curLapDetectList.Count;
		int frontDetectCount = frontCar.curLapDetectList.Count;
		if (roadSystem.antiClockwise)
		{
			int playerNode = playerDetectCount;
			if (playerNode > 0)
			{
				playerNode = playerCarEngine.curLapDetectList[playerNode - 1];
			}
			else if (playerCarEngine.totalLapDetectList.Count > 0)
			{
				playerNode = playerCarEngine.totalLapDetectList[playerCarEngine.totalLapDetectList.Count - 1];
			}
			int frontNode = frontDetectCount;
			if (frontNode > 0)
			{
				frontNode = frontCar.curLapDetectList[frontNode - 1];
			}
			else if (frontCar.totalLapDetectList.Count > 0)
			{
				frontNode = frontCar.totalLapDetectList[frontCar.totalLapDetectList.Count - 1];
			}
			// This case is when the front car is a lap up but has recorded fewer current-lap
			// nodes. The path is walked from the player's node to the front car's node, the
			// player's offset added and the front offset subtracted, then negated. Adding lapLead
			// times the spline length at the end turns it into the forward gap.
			if (lapLead > 0 && playerDetectCount > frontDetectCount)
			{
				if (playerNode == frontNode)
				{
					dis = roadSystem.getSplineLength();
				}
				else if (playerNode < frontNode)
				{
					for (int i = playerNode; i != frontNode; i++)
					{
						if (i >= pathNodesCount)
						{
							i = 0;
						}
						if (i + 1 >= pathNodesCount)
						{
							dis += Vector3.Magnitude(roadSystem.pathNodes[i].position - roadSystem.pathNodes[0].position);
						}
						else
						{
							dis += Vector3.Magnitude(roadSystem.pathNodes[i].position - roadSystem.pathNodes[i + 1].position);
						}
					}
				}
				dis += Vector3.Magnitude(playerCarEngine.trans.position - roadSystem.pathNodes[playerNode].position);
				dis -= Vector3.Magnitude(frontCar.trans.position - roadSystem.pathNodes[frontNode].position);
				dis = -dis;
			}
			else if (playerNode - frontNode < pathNodesCount * 0.3f)
			{
				dis = Vector3.Magnitude(playerCarEngine.trans.position - frontCar.trans.position);
			}
			else if (playerNode > frontNode)
			{
				// This walk sums segments from the player's node down to the front car's node,
				// wrapping from -1 to the last index. It then adds the front car's offset from its
				// node.
				for (int j = playerNode; j != frontNode; j--)
				{
					if (j < 0)
					{
						j = pathNodesCount - 1;
					}
					if (j - 1 < 0)
					{
						dis += Vector3.Magnitude(roadSystem.pathNodes[j].position - roadSystem.pathNodes[pathNodesCount - 1].position);
					}
					else
					{
						dis += Vector3.Magnitude(roadSystem.pathNodes[j].position - roadSystem.pathNodes[j - 1].position);
					}
				}
				dis += Vector3.Magnitude(frontCar.trans.position - roadSystem.pathNodes[frontNode].position);
			}
		}
		else
		{
			int playerNode = 0;
			if (playerDetectCount > 0)
			{
				playerNode = playerCarEngine.curLapDetectList[playerDetectCount - 1];
			}
			else if (playerCarEngine.totalLapDetectList.Count > 0)
			{
				playerNode = playerCarEngine.totalLapDetectList[playerCarEngine.totalLapDetectList.Count - 1];
			}
			int frontNode = 0;
			if (frontDetectCount > 0)
			{
				frontNode = frontCar.curLapDetectList[frontDetectCount - 1];
			}
			else if (frontCar.totalLapDetectList.Count > 0)
			{
				frontNode = frontCar.totalLapDetectList[frontCar.totalLapDetectList.Count - 1];
			}
			// Clockwise example with 40 nodes and a spline of 2000: player node 38, front node 2
			// with one lap more. The walk from 38 down to 2 sums 1900, player offset 10 and front
			// offset 5 give -1905, and the final line adds 2000 for a gap of 95.
			if (lapLead > 0 && playerDetectCount > frontDetectCount)
			{
				if (playerNode == frontNode)
				{
					dis = roadSystem.getSplineLength();
				}
				else if (playerNode > frontNode)
				{
					for (int k = playerNode; k != frontNode; k--)
					{
						if (k < 0)
						{
							k = pathNodesCount - 1;
						}
						if (k - 1 < 0)
						{
							dis += Vector3.Magnitude(roadSystem.pathNodes[k].position - roadSystem.pathNodes[pathNodesCount - 1].position);
						}
						else
						{
							dis += Vector3.Magnitude(roadSystem.pathNodes[k].position - roadSystem.pathNodes[k - 1].position);
						}
					}
				}
				dis += Vector3.Magnitude(playerCarEngine.trans.position - roadSystem.pathNodes[playerNode].position);
				dis -= Vector3.Magnitude(frontCar.trans.position - roadSystem.pathNodes[frontNode].position);
				dis = -dis;
			}
			else if (frontNode - playerNode < pathNodesCount * 0.3f)
			{
				dis = Vector3.Magnitude(playerCarEngine.trans.position - frontCar.trans.position);
			}
			else if (playerNode < frontNode)
			{
				// The index wraps from the last node back to 0, and the last segment joins the
				// final node to node 0.
				for (int l = playerNode; l != frontNode; l++)
				{
					if (l >= pathNodesCount)
					{
						l = 0;
					}
					if (l + 1 >= pathNodesCount)
					{
						dis += Vector3.Magnitude(roadSystem.pathNodes[l].position - roadSystem.pathNodes[0].position);
					}
					else
					{
						dis += Vector3.Magnitude(roadSystem.pathNodes[l].position - roadSystem.pathNodes[l + 1].position);
					}
				}
				dis += Vector3.Magnitude(frontCar.trans.position - roadSystem.pathNodes[frontNode].position);
			}
		}
		// Each lap of lead adds one full spline length.
		frontDis = dis + lapLead * roadSystem.getSplineLength();
		return frontDis;
	}

	private void addObstacleCar(XAICar car)
	{
		// Duplicates are ignored, so each obstacle car is reset once per resetAllObstacleCar call.
		if (!obstacleAiCars.Contains(car))
		{
			obstacleAiCars.Add(car);
		}
	}

	public void resetAllObstacleCar()
	{
		for (int i = obstacleAiCars.Count - 1; i >= 0; i--)
		{
			obstacleAiCars[i].resetObstacleCar(true);
		}
	}

	private float calcVsCarDis(XCarController front, XCarController back)
	{
		// For the player and the car tracked ahead of it, the cached player gap is returned,
		// negated.
		if (this.frontCar != null && front == this.frontCar && back == this.playerCarEngine)
		{
			return -this.frontDis;
		}
		// Uses the same three cases as calcFrontCarDis, with back in place of the player. It reads
		// the node count from the road system at each call rather than the cached count.
		float dis = 0f;
		int lapLead = front.getCurLap() - back.getCurLap();
		int backDetectCount = back.curLapDetectList.Count;
		int frontDetectCount = front.curLapDetectList.Count;
		int nodeCount = this.roadSystem.pathNodes.Length;
		if (this.roadSystem.antiClockwise)
		{
			int backNode = backDetectCount;
			if (backNode > 0)
			{
				backNode = back.curLapDetectList[backNode - 1];
			}
			else if (back.totalLapDetectList.Count > 0)
			{
				backNode = back.totalLapDetectList[back.totalLapDetectList.Count - 1];
			}
			int frontNode = frontDetectCount;
			if (frontNode > 0)
			{
				frontNode = front.curLapDetectList[frontNode - 1];
			}
			else if (front.totalLapDetectList.Count > 0)
			{
				frontNode = front.totalLapDetectList[front.totalLapDetectList.Count - 1];
			}
			if (lapLead > 0 && backDetectCount > frontDetectCount)
			{
				if (backNode == frontNode)
				{
					dis = this.roadSystem.getSplineLength();
				}
				else if (backNode < frontNode)
				{
					for (int i = backNode; i != frontNode; i++)
					{
						if (i >= nodeCount)
						{
							i = 0;
						}
						if (i + 1 >= nodeCount)
						{
							dis += Vector3.Magnitude(this.roadSystem.pathNodes[i].position - this.roadSystem.pathNodes[0].position);
						}
						else
						{
							dis += Vector3.Magnitude(this.roadSystem.pathNodes[i].position - this.roadSystem.pathNodes[i + 1].position);
						}
					}
				}
				dis += Vector3.Magnitude(back.trans.position - this.roadSystem.pathNodes[backNode].position);
				dis -= Vector3.Magnitude(front.trans.position - this.roadSystem.pathNodes[frontNode].position);
				dis = -dis;
			}
			else if (backNode - frontNode < nodeCount * 0.3f)
			{
				dis = Vector3.Magnitude(back.trans.position - front.trans.position);
			}
			else if (backNode > frontNode)
			{
				for (int j = backNode; j != frontNode; j--)
				{
					if (j < 0)
					{
						j = nodeCount - 1;
					}
					if (j - 1 < 0)
					{
						dis += Vector3.Magnitude(this.roadSystem.pathNodes[j].position - this.roadSystem.pathNodes[nodeCount - 1].position);
					}
					else
					{
						dis += Vector3.Magnitude(this.roadSystem.pathNodes[j].position - this.roadSystem.pathNodes[j - 1].position);
					}
				}
				dis += Vector3.Magnitude(front.trans.position - this.roadSystem.pathNodes[frontNode].position);
			}
		}
		else
		{
			int backNode = backDetectCount;
			if (backNode > 0)
			{
				backNode = back.curLapDetectList[backNode - 1];
			}
			else if (back.totalLapDetectList.Count > 0)
			{
				backNode = back.totalLapDetectList[back.totalLapDetectList.Count - 1];
			}
			int frontNode = frontDetectCount;
			if (frontNode > 0)
			{
				frontNode = front.curLapDetectList[frontNode - 1];
			}
			else if (front.totalLapDetectList.Count > 0)
			{
				frontNode = front.totalLapDetectList[front.totalLapDetectList.Count - 1];
			}
			if (lapLead > 0 && backDetectCount > frontDetectCount)
			{
				if (backNode == frontNode)
				{
					dis = this.roadSystem.getSplineLength();
				}
				else if (backNode > frontNode)
				{
					for (int k = backNode; k != frontNode; k--)
					{
						if (k < 0)
						{
							k = nodeCount - 1;
						}
						if (k - 1 < 0)
						{
							dis += Vector3.Magnitude(this.roadSystem.pathNodes[k].position - this.roadSystem.pathNodes[nodeCount - 1].position);
						}
						else
						{
							dis += Vector3.Magnitude(this.roadSystem.pathNodes[k].position - this.roadSystem.pathNodes[k - 1].position);
						}
					}
				}
				dis += Vector3.Magnitude(back.trans.position - this.roadSystem.pathNodes[backNode].position);
				dis -= Vector3.Magnitude(front.trans.position - this.roadSystem.pathNodes[frontNode].position);
				dis = -dis;
			}
			else if (frontNode - backNode < nodeCount * 0.3f)
			{
				dis = Vector3.Magnitude(back.trans.position - front.trans.position);
			}
			else if (backNode < frontNode)
			{
				for (int l = backNode; l != frontNode; l++)
				{
					if (l >= nodeCount)
					{
						l = 0;
					}
					if (l + 1 >= nodeCount)
					{
						dis += Vector3.Magnitude(this.roadSystem.pathNodes[l].position - this.roadSystem.pathNodes[0].position);
					}
					else
					{
						dis += Vector3.Magnitude(this.roadSystem.pathNodes[l].position - this.roadSystem.pathNodes[l + 1].position);
					}
				}
				dis += Vector3.Magnitude(front.trans.position - this.roadSystem.pathNodes[frontNode].position);
			}
		}
		return dis + lapLead * this.roadSystem.getSplineLength();
	}

	public void eliminateCar()
	{
		// Acts only while more than one car is still in the race. Scanning from the end of
		// rankedCars finds the lowest-ranked car not yet eliminated, using the order from the last
		// sort.
		if (rankedCars.Length - eliminatedCars.Count > 1)
		{
			XCarController car = null;
			for (int i = rankedCars.Length - 1; i >= 0; i--)
			{
				if (!eliminatedCars.Contains(rankedCars[i]))
				{
					car = rankedCars[i];
					eliminatedCars.Add(car);
					break;
				}
			}
			if (car != null)
			{
				car.elimination();
			}
			// When one car is left, the car in slot 0 is eliminated after 0.5 seconds and the game
			// ends. For 4 cars this happens on the third call.
			if (eliminatedCars.Count + 1 == rankedCars.Length)
			{
				StartCoroutine(DelayInvoke.start(delegate
				{
					rankedCars[0].elimination();
					GameUI.instance.gameOver();
				}, 0.5f));
			}
		}
	}

	private void checkFps()
	{
		fpsCheckTime -= Time.deltaTime;
		// Time.timeScale divided by deltaTime is that frame's frame rate; 0.04 seconds at scale 1
		// gives 25. The average of these samples becomes fps at the end of each window.
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		if (fpsCheckTime < 0f)
		{
			fps = accum / frames;
			// After the first window, each window lasts 0.5 seconds.
			fpsCheckTime = 0.5f;
			accum = 0f;
			frames = 0;
		}
	}

	public void autoSetGameQuality(float checkFpsTime)
	{
		if (!fpsChecked)
		{
			// The first window ends half a second before the callback. For checkFpsTime 3 it lasts
			// 2.5 seconds, so fps holds a completed average when it is read.
			fpsCheckTime = checkFpsTime - 0.5f;
			DelayInvoke.delayDo(delegate
			{
				if (instance != null)
				{
					fpsChecked = true;
					Debug.Log("checked fps: " + fps);
					// Below 25 fps, blur and high quality are turned off, the resolution is
					// halved, and the frame rate is capped at 30. Setting fpsChecked also stops
					// further sampling and later checks.
					if (fps < 25f)
					{
						LocalDB.updateBlurState(false);
						LocalDB.updateHighQuality(false);
						Screen.SetResolution((int)(XGlobal.screenW * 0.5f), (int)(XGlobal.screenH * 0.5f), true);
						QualitySettings.antiAliasing = 4;
						Application.targetFrameRate = 30;
					}
				}
			}, checkFpsTime);
		}
	}

	/// <summary>
	/// Inits the race car wheelAndTail.
	/// </summary>
	/// <param name="index_wheel">index_wheel.</param>
	/// <param name="index_tail">index_tail.</param>
	/// <param name="Car">Car.</param>
	private Transform initRaceCarWheelandTail(int index_wheel,int index_tail,GameObject Car)
	{
		// Index 0 keeps the prefab's default parts. A positive index hides the default child and
		// shows the numbered one. Only the wheel set is returned, and null comes back when no
		// wheel set was switched.
		Transform resultTransform = null;
		string name;
		Transform CarTrans = Car.transform;
		if (index_wheel > 0)
		{
			name = "Wheels/Wheel";
			if (CarTrans.Find (name) != null)
			{
				CarTrans.Find (name).gameObject.SetActive (false);
			    name = "Wheels/Wheel" + index_wheel.ToString();
			    resultTransform = CarTrans.Find (name).transform;
			    resultTransform.gameObject.SetActive (true);
			}
		}
		if (index_tail > 0)
		{
			name = "Tails/Tail";
			if (CarTrans.Find (name) != null)
			{
				CarTrans.Find (name).gameObject.SetActive (false);
			    name = "Tails/Tail" + index_tail.ToString();
			    CarTrans.Find (name).gameObject.SetActive (true);
			}
		}
		return resultTransform;
	}


	/// <summary>
	/// AI装载颜色和贴图，根据其顺序来确定该赛车从背包中是否是挑选出来的或者是随机的贴图颜色
	/// </summary>
	/// <param name="index">AI赛车序号，从0开始.</param>
	/// <param name="xc">Xc.</param>
	/// <param name="curCarIdx">Current car index.</param>
	private void SetAIMod(int index,XCarController xc,int curCarIdx)
	{
		int index_Body = 0;
		int index_wheel = 0;
		int index_tail = 0;
		// The first two AI cars always get the decal body, since index_Body is 10. The others get
		// a random colour index from 0 to 8.
		if (index <= 1) {
			index_Body = 10;
		} else {
			index_Body = UnityEngine.Random.Range (0, 9);
		}
		if (index_Body < 10)
		{
			xc.bodyRenderer.material.color = XGlobal.instance.carColors[index_Body];
		}
		else
		{
			xc.bodyRenderer.material.mainTexture = XGameConfigs.instance.cars[curCarIdx].bodyDecalTex;
			xc.bodyRenderer.material.color = XGameConfigs.instance.cars[curCarIdx].decalColor;
		}
		// Only racer 0 gets an accessory. Random.Range(0, 9) yields 0 to 8, so values 6 to 8 (3 in
		// 9) pick wheel set 1 to 8 and the rest pick a tail.
		if (index == 0)
		{
			if (UnityEngine.Random.Range(0, 9) > 5) {
				index_wheel = UnityEngine.Random.Range (1, 9);
				SetWheelbyIndexInAI (index_wheel, xc.gameObject);
			} else {
				// InitTailData must run first, since TailIndexBybtn reads the array it rebuilds
				// for this car.
				InitTailData (curCarIdx);
				index_tail = TailIndexBybtn (UnityEngine.Random.Range (1, TailSpritIdx.Length));
				SetTailbyIndexInAI (index_tail, xc.gameObject);
			}
		}
	}

	public void SetWheelbyIndexInAI(int index,GameObject Car)
	{
		// Index 0 leaves the default wheel set. If the numbered child is missing, the default
		// stays hidden and nothing else is shown.
		if (index == 0) {
			return;
		}
		string name = "Wheels/Wheel";
		Car.transform.Find (name).gameObject.SetActive (false);
		name = "Wheels/Wheel" + index.ToString ();
		if (Car.transform.Find (name) != null) {
			Car.transform.Find (name).gameObject.SetActive (true);
		}
	}

	public void SetTailbyIndexInAI(int index,GameObject Car)
	{
		// Same rule as the wheel version, applied to the Tails group.
		if (index == 0) {
			return;
		}
		string name = "Tails/Tail";
		Car.transform.Find (name).gameObject.SetActive (false);
		name = "Tails/Tail" + index.ToString();
		if (Car.transform.Find (name) != null) {
			Car.transform.Find (name).gameObject.SetActive (true);
		}
	}

	//遍历Tails子物体，对应将物体存入对应序号中
	private void InitTailData(int curCarIdx)
	{
		// Reads the standard prefab's Tails children rather than the spawned car's. For children
		// Tail, Tail3 and Tail5 the array becomes [0,3,5], and slot 1 or 2 yields tail 3 or 5.
		GameObject carPrefab = XGameConfigs.instance.cars [curCarIdx].standard as GameObject;
		int tailCount = carPrefab.transform.Find ("Tails").childCount;
		TailSpritIdx = new int[tailCount];
		TailSpritIdx[0] = 0;
		int slot = 1;
		foreach (Transform item in carPrefab.transform.Find ("Tails")) {
			if (item.name != "Tail") { 
				TailSpritIdx[slot] = int.Parse(item.name.Replace("Tail",string.Empty));
				slot++;
			}
		}
	}

	private int TailIndexBybtn(int btnvalue)
	{
		// Maps a slot number to the tail suffix stored in that slot.
		return TailSpritIdx [btnvalue];
	}

    private void showItem()
    {
        // Nothing changes unless both items are assigned. Time-trial matches show the speed-up
        // item and the others show the NOS item.
        if (NosItem == null || SpeedUpItem == null)
        {
            return;
        }

        if (XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.TimeTrail)
        {
            SpeedUpItem.SetActive(true);
            NosItem.SetActive(false);
        }
        else
        {
            NosItem.SetActive(true);
            SpeedUpItem.SetActive(false);
        }
    }

	[Serializable]
	public class CameraPathSet
	{
		public Transform[] pathNode;

		[HideInInspector]
		public Vector3[] path;

		/// <summary>
		/// Snapshots the node positions at call time, so nodes moved later do not change the path.
		/// A null node array leaves path as it was.
		/// </summary>
		public void initPath()
		{
			if (pathNode != null)
			{
				path = new Vector3[pathNode.Length];
				for (int i = 0; i < pathNode.Length; i++)
				{
					path[i] = pathNode[i].position;
				}
			}
		}
	}

	[Serializable]
	public class CameraPath
	{
		/// <summary>
		/// pathSet and lookAtType are read by the same camIndex in showStartCam. lookAtTarget may
		/// be shorter and is bounds-checked there.
		/// </summary>
		public CameraPathSet[] pathSet;

		public GoLookAtType[] lookAtType;

		public Transform[] lookAtTarget;
	}
}
