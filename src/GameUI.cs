/*
 * Drives the in-race HUD for a single race scene. It finds its child widgets by name once in
 * Awake, resets counters and labels in Start, and in Update refreshes speed and run time every
 * third frame and runs the elimination clock. Gameplay code reaches it through the static instance
 * and static flags, and it also handles MsgFacade messages for the dialogs, scene changes and
 * payment results. The start countdown, the end-of-race flash and the tutorial steps all pause or
 * resume play through Time.timeScale and chain work through Go tweens and DelayInvoke coroutines.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoBehaviour,MsgMediator {
	public enum TipType{
		FlyTime,
		DriftDis,
		CityBreak,
		SafeDrive,
		BrushPast,
		PerfectNitro	
	}
	/// <summary>
	/// Update refreshes the HUD text only when the frame counter passes this value, so with 2 it
	/// does so on every third unpaused frame.
	/// </summary>
	private const int INTERVAL_TIME = 2;
	/// <summary>
	/// Set in Awake so other scripts can reach the HUD of the current scene.
	/// </summary>
	public static GameUI instance = null;
	/// <summary>
	/// Shared pause flag: pauseGame sets it at once, even when the timeScale change is delayed, and
	/// Update skips all work while it is true.
	/// </summary>
	public static bool gamePause;
	/// <summary>
	/// False until the peak of the last countdown flash, and the elimination clock in Update waits
	/// for it.
	/// </summary>
	public static bool isReady = false;
	/// <summary>
	/// Makes gameOver run only once per race, and Awake clears it for each newly loaded scene.
	/// </summary>
	public static bool levelComplete = false;

	public RatingDlg ratingDlg;
	public PauseDlg pauseDlg;
	public RaceOverDlg raceOverDlg;
	public MaintainDlg maintainDlg;
	public UpgradeCarDlg upgradeCarDlg;
	public InnerShop innerShop;
	public RankDlg rankDlg;
	public ChangeNameDlg changeNameDlg;
	
	public Transform baseUI;
	public Text lap;
	public Text rank;
	public Text speed;	
	public Text totalTime;
	public Slider nitroBar;
	public Text bestTime;
	
	public Transform reverseDirTip;
	public Text rankIdx;
	public Text rankTip;
	public RectTransform frontCarTip;
	public Text frontCarDis;
	
	public Transform vsCarTip;
	public Text vsCarDis;

	public Transform moneyPanel;
	public GameObject waitMask;
	
	//Tips-----------------------
	public RectTransform driftTip;
	public RectTransform flyTimeTip;
	[HideInInspector]
	public float totalFlyTime;
	[HideInInspector]
	public float totalDriftDis;
	[HideInInspector]
	public int cityBreakCount;
	[HideInInspector]
	public int safeDriveCount;
	[HideInInspector]
	public int brushPastCount;
	[HideInInspector]
	public int perfectNitroCount;
	[HideInInspector]
	public int perfectDrift;
	[HideInInspector]
	public float reduceMaintainNum;

	private Transform trans;
	private Image bgMask;
	private Text driftTipNum;
	private Text flyTimeNum;
	/// <summary>
	/// Tips now on screen, in the order they were shown. The index of each tip in this list sets
	/// its vertical slot in updateTips.
	/// </summary>
	private System.Collections.Generic.List<RectTransform> tipsList = new System.Collections.Generic.List<RectTransform>();
	/// <summary>
	/// Y position of the top tip slot, taken from where the fly-time tip sits in the layout.
	/// </summary>
	private float firstTipY;
	private RectTransform cityBreakTip;
	private RectTransform safeDriveTip;
	private RectTransform brushPastTip;
	private RectTransform perfectNitroTip;
	//Ctrl--------------
	private Transform ctrlTilt;
	private Transform ctrlTouch;
	//Guide-------------
	private RectTransform guideHandL;
	private RectTransform guideHandR;
	private Transform guideTips;
	//Elimination-------
	private GameObject eliminationObj;
	/// <summary>
	/// Seconds left before the next car is eliminated. It starts at the configured interval and is
	/// refilled after each elimination.
	/// </summary>
	private float eliminationTime = XGlobal.XReadOnly.ELIMINATION_TIME;
	/// <summary>
	/// Grace period in seconds before the first elimination countdown appears. It is set to -1 once
	/// used so the countdown branch takes over.
	/// </summary>
	private float readyEliminateTime = 20f;
	private Text eliminationTimeTip;
	private GameObject eliminationTipObj;
	private RectTransform canvasTrans;
	
	private Transform countDown;
	private Transform uiCamTrans;
	/// <summary>
	/// Once true, the run-time label is no longer checked against the best time. reset sets it true
	/// up front in Elimination races so the label never turns red there.
	/// </summary>
	private bool totalTimeColorChanged;
	private float curLvBestTime;

	/// <summary>
	/// Running slider tween, if any, so a new nitro value can stop the old animation before
	/// starting its own.
	/// </summary>
	private GoTween nitroTween;
	/// <summary>
	/// Frame counter for the throttled HUD refresh in Update.
	/// </summary>
	private int intervalTimer;

	void Awake(){
		// Registers with MsgFacade here so messages sent before Start still reach handleMsg. The
		// static flags are cleared because they outlive the previous scene.
		instance = this;
		trans = transform;
		isReady = false;
		levelComplete = false;
		MsgFacade.registorMediator(this);
		// All lookups below go by child name, so renaming an object in the hierarchy makes Find
		// return null and the GetComponent calls throw. The bgMask check keeps the lookups from
		// running more than once.
		if(bgMask == null)
		{
			bgMask = trans.Find("BgMask").GetComponent<Image>();
			bgMask.gameObject.SetActive(false);
			
			driftTipNum = driftTip.Find("Lab").GetComponent<Text>();
			flyTimeNum = flyTimeTip.Find("Lab").GetComponent<Text>();
			perfectNitroTip = baseUI.Find("PerfectNitroTip").GetComponent<RectTransform>();
			cityBreakTip = baseUI.Find("CityBreakTip").GetComponent<RectTransform>();
			safeDriveTip = baseUI.Find("SafeDriveTip").GetComponent<RectTransform>();
			brushPastTip = baseUI.Find("BrushPastTip").GetComponent<RectTransform>();
			firstTipY = flyTimeTip.anchoredPosition.y;

			ctrlTilt = baseUI.Find("Control-Tilt");
			ctrlTouch = baseUI.Find("Control-Touch");
			
			guideHandL =  baseUI.Find("GuideHandL").GetComponent<RectTransform>();
			guideHandR = baseUI.Find("GuideHandR").GetComponent<RectTransform>();
			guideHandL.gameObject.SetActive(false);
			guideHandR.gameObject.SetActive(false);
			guideTips = baseUI.Find("GuideTips");
			guideTips.gameObject.SetActive(false);
			Transform tipNode = null;
			// Hides every tip group and each of its step children, so showGuide can later turn on
			// just the one step it needs.
			for(int i = guideTips.childCount - 1;i >= 0;i--)
			{
				guideTips.GetChild(i).gameObject.SetActive(false);
				tipNode = guideTips.GetChild(i);
				for(int j = tipNode.childCount - 1;j >= 0;j--)
				{
					tipNode.GetChild(j).gameObject.SetActive(false);
				}
			}

			//Elimination
			eliminationObj = baseUI.Find("EliminationTimer").gameObject;
			eliminationObj.SetActive(false);
			eliminationTimeTip = eliminationObj.transform.Find("Time").GetComponent<Text>();
			eliminationTipObj = baseUI.Find("EliminationTip").gameObject;
			eliminationTipObj.SetActive(false);
			
			canvasTrans = GetComponent<RectTransform>();
			// Puts a fresh GameCamera from Resources in place of the canvas camera and turns any
			// previous camera off. The countdown digits and the FxPos effect points live under
			// this camera, not under the canvas.
			uiCamTrans = Instantiate(Resources.Load<Transform>("GameCamera"));
			Canvas canvas = canvasTrans.GetComponent<Canvas>();
			if(canvas.worldCamera != null)
				canvas.worldCamera.gameObject.SetActive(false);
			canvas.worldCamera = uiCamTrans.GetComponent<Camera>();
			countDown = uiCamTrans.Find("Countdown");
			countDown.gameObject.SetActive(false);
			for(int i = countDown.childCount - 1;i >= 0;i--)
				countDown.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	void Start(){
		// init must run before reset, because reset fills labels and control bindings and reads
		// RaceScene.instance.playerCarEngine, which must already exist.
		init();
		reset();
	}
	
	void Update(){
		if(gamePause)
			return;
		intervalTimer++;
		if(intervalTimer > INTERVAL_TIME)
		{
			intervalTimer = 0;
			updateRaceTime();
		}
		// Runs the elimination clock only once the countdown has finished, only in Elimination
		// matches, and only while more than one racer is left.
		if(isReady && XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.Elimination && RaceScene.instance.getRacerCount() > 1)
			updateEliminationTime();
	}
	
	public void onClick(GameObject obj){
		switch(obj.name){
		// The pause, camera and control-toggle buttons are ignored during a forced tutorial so the
		// player can't leave the guided step.
		case "BtnPause":
			if(GuideItem.forceGuiding)
				return;
			MsgFacade.sendMsg(MsgFacade.MsgType.ShowPauseDlg);
			break;
		case "BtnCamera":
			if(GuideItem.forceGuiding)
				return;
			XCarCamera.instance.changeCamMode();
			break;
		case "BtnControl":
			if(GuideItem.forceGuiding)
				return;
			LocalDB.updateControlMode(LocalDB.controlMode == LocalDB.ControlMode.Tilt ? LocalDB.ControlMode.Touch : LocalDB.ControlMode.Tilt);
			updateCarCtrl();
			break;
		// Tilt and Touch come from the Control-Option panel shown in the SelectControl tutorial
		// step. They save the choice, rebind the inputs, and hideGuide resumes play.
		case "Tilt":
			baseUI.Find("Control-Option").gameObject.SetActive(false);
			LocalDB.updateControlMode(LocalDB.ControlMode.Tilt);
			updateCarCtrl();
			hideGuide();
			break;
		case "Touch":
			baseUI.Find("Control-Option").gameObject.SetActive(false);
			LocalDB.updateControlMode(LocalDB.ControlMode.Touch);
			updateCarCtrl();
			hideGuide();
			break;
		}
	}

	/// <summary>
	/// Counts down with chained white flashes. For "3" and "2": the digit shows, the mask fades in
	/// after 1s over 0.3s, and at full white the start camera moves on and the digit hides; the
	/// mask then fades out and the next digit starts in its hide callback. After "1", isReady is
	/// set at the peak and the fade-out waits 0.4s. Then "GO" shows, the callback runs, the HUD
	/// appears 0.9s later, and "GO" hides 1s after that.
	/// </summary>
	public void startCountDown(System.Action countDownComplete){
		RaceScene.instance.showStartCam(0);
		countDown.gameObject.SetActive(true);
		setCountDown("3", true);
		showWhiteBgMask(1f, 0.3f, () =>{
			RaceScene.instance.showStartCam(1);
			setCountDown("3", false);
		}, 0f, 0.3f, ()=>{
			setCountDown("2", true);
			showWhiteBgMask(1f, 0.3f, () =>{
				RaceScene.instance.showStartCam(2);
				setCountDown("2", false);
			}, 0f, 0.3f, ()=>{
				setCountDown("1", true);
				showWhiteBgMask(1f, 0.3f, () =>{
					isReady = true;
					setCountDown("1", false);
					// Stops any tween still moving the car camera from the start-camera shots
					// before racing begins.
					Go.killAllTweensWithTarget(XCarCamera.instance.transform);
					RaceScene.instance.autoSetGameQuality(15f);
				}, 0.4f, 0.3f, () =>{
					setCountDown("GO", true);
					if(countDownComplete != null)
						countDownComplete();
					StartCoroutine(DelayInvoke.start(() =>{
						baseUI.gameObject.SetActive(true);
						baseUI.Find("Control-Option").gameObject.SetActive(false);
						// In the forced tutorial both control sets are hidden and the
						// SelectControl step opens. showGuide pauses play until the player picks a
						// control mode.
						if(GuideItem.forceGuiding)
						{
							ctrlTilt.gameObject.SetActive(false);
							ctrlTouch.gameObject.SetActive(false);
							GuideItem.curGuideType = GuideItem.GuideType.SelectControl;
							showGuide(GuideItem.GuideType.SelectControl);
						}
						StartCoroutine(DelayInvoke.start(() =>{
							setCountDown("GO", false);
							countDown.gameObject.SetActive(false);
						}, 1f));
					}, 0.9f));
				});
			});
		});
	}
	
	private void init(){
		baseUI.gameObject.SetActive(false);
		if(reverseDirTip != null)
			reverseDirTip.gameObject.SetActive(false);
		// The best time is stored in seconds and turned into milliseconds for the formatter. For
		// example, 83.5 becomes 83500.
		bestTime.text = XUtils.Tools.convertToMinuteTime((int)(LocalDB.getLevelBestTime(XGlobal.curBigLv, XGlobal.curSubLv)*1000));
	}
	
	private void reset(){
		ratingDlg.hide();
		pauseDlg.hide();
		raceOverDlg.hide();
		maintainDlg.hide();
		moneyPanel.gameObject.SetActive(false);
		
		lap.text = "1/" + XGlobal.instance.curCfgMatch.lap;
		// The racer list holds only the opponents, so one is added for the player. With 5
		// opponents the label reads "6/6" before the race starts.
		rank.text = (XGlobal.instance.curCfgMatch.racers.Length + 1).ToString() + "/" + (XGlobal.instance.curCfgMatch.racers.Length + 1).ToString();
		speed.text = ((int)RaceScene.instance.playerCarEngine.currentSpeedKPH).ToString();
		totalTime.text = "00:00:00";
		totalTime.color = Color.white;
		nitroBar.value = 0f;
		flyTimeTip.gameObject.SetActive(false);
		tipsList.Clear();
		
		totalFlyTime = 0f;
		totalDriftDis = 0f;
		cityBreakCount = 0;
		safeDriveCount = 0;
		brushPastCount = 0;
		perfectNitroCount = 0;
		
		// Restores both elimination timers so a restarted race again gets the 20s grace period
		// before the first countdown.
		readyEliminateTime = 20f;
		eliminationTime = XGlobal.XReadOnly.ELIMINATION_TIME;
		
		
		baseUI.Find("DynamicUI/TitleCenter/Lap").gameObject.SetActive(!(XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.Elimination));
		reduceMaintainNum = 10f;
		
		curLvBestTime = LocalDB.getLevelBestTime(XGlobal.curBigLv, XGlobal.curSubLv);
		if(XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.Elimination)
			totalTimeColorChanged = true;
		else
			totalTimeColorChanged = false;
		
		Transform timeTrial = baseUI.Find("TimeTrial");
		if(XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.TimeTrail)
		{
			timeTrial.gameObject.SetActive(true);
			// The 1st label shows timeStar[2], and the 3rd label shows timeStar[0]. gameOver reads
			// the array in the same order.
			timeTrial.Find("Lab-1st").GetComponent<Text>().text = XUtils.Tools.convertToMinuteTime((int)(XGlobal.instance.curCfgMatch.timeStar[2] * 1000));
			timeTrial.Find("Lab-2nd").GetComponent<Text>().text = XUtils.Tools.convertToMinuteTime((int)(XGlobal.instance.curCfgMatch.timeStar[1] * 1000));
			timeTrial.Find("Lab-3rd").GetComponent<Text>().text = XUtils.Tools.convertToMinuteTime((int)(XGlobal.instance.curCfgMatch.timeStar[0] * 1000));
		}
		else
			timeTrial.gameObject.SetActive(false);

		updateCarCtrl();
		updateVsTip(false);

		// The banner is closed when the free-ad flag is set, which paySuccess sets after any
		// non-negative billing id.
		if(LocalDB.hasFreeAd)
			RiseSdk.Instance.CloseBanner();
	}
	
	/// <summary>
	/// With a positive delay, an empty tween on this transform acts as a timer that sets timeScale
	/// to 0 when it ends. A zero or negative delay, as showGuide passes, freezes play at once.
	/// gamePause is set right away in both cases.
	/// </summary>
	public void pauseGame(float delayTime = 0.5f){
		if(delayTime > 0f)
		{
			Go.to(trans, delayTime, new GoTweenConfig()).setOnCompleteHandler((c) =>{
				Time.timeScale = 0;
			});
		}
		else
			Time.timeScale = 0;
		gamePause = true;
	}
	
	public void resumeGame(){
		// Kills a pending pause-timer tween first; otherwise a pause started just before would
		// freeze the game again after this resume.
		Go.killAllTweensWithTarget(trans);
		Time.timeScale = 1.0f;
		gamePause = false;
	}
	
	private void updateRaceTime(){
		speed.text = ((int)RaceScene.instance.playerCarEngine.currentSpeedKPH).ToString();
		totalTime.text = XUtils.Tools.convertToMinuteTime((int)(RaceScene.instance.playerCarEngine.totalRunTime*1000));
		// When the level has no stored best time (0 or less), the best label just follows the
		// current time. Otherwise the run-time label turns red, once, the first time the run takes
		// longer than the best time.
		if(curLvBestTime > 0)
		{
			if(!totalTimeColorChanged && XGlobal.instance.curCfgMatch.type != XGameConfigs.MatchType.Elimination && RaceScene.instance.playerCarEngine.totalRunTime > curLvBestTime)
			{
				totalTimeColorChanged = true;
				totalTime.color = Color.red;
			}
		}
		else
			bestTime.text = totalTime.text;
	}
	
	private void updateEliminationTime(){
		// First uses up the grace period. Each later expiry eliminates one car, shows a tip for
		// the place being removed (the racer count before removal, since that is the last place),
		// and refreshes the player's rank against the smaller field.
		if(readyEliminateTime > 0f)
		{
			readyEliminateTime -= Time.deltaTime;
			if(readyEliminateTime <= 0.01f)
			{
				readyEliminateTime = -1f;
				eliminationObj.SetActive(true);
			}
		}
		else
		{
			eliminationTime -= Time.deltaTime;
			// The shown seconds are cut down, not rounded, so 9.8 remaining reads "9".
			eliminationTimeTip.text = ((int)eliminationTime).ToString();
			if(eliminationTime < 0.01f)
			{
				eliminationTime = XGlobal.XReadOnly.ELIMINATION_TIME;
				showEliminationTip(RaceScene.instance.getRacerCount());
				RaceScene.instance.eliminateCar();
				updateRankIdx(RaceScene.instance.playerCarEngine.rankIdx, false);
			}
		}
	}
	
	/// <summary>
	/// nitroNum is on a 0 to 100 scale and the slider is set to a fraction of it, so 50 becomes
	/// 0.5. Any running tween is killed first so two tweens never fight over the slider value.
	/// </summary>
	public void updateNitroBar(float nitroNum, bool tween){
		if(nitroTween != null)
		{
			nitroTween = null;
			Go.killAllTweensWithTarget(nitroBar);
		}
		if(tween)
			nitroTween = Go.to(nitroBar, 0.3f, new GoTweenConfig().floatProp("value", nitroNum * 0.01f, false));
		else
			nitroBar.value = nitroNum * 0.01f;
	}
	
	public void updateReverseState(bool show){
		reverseDirTip.gameObject.SetActive(show);
	}
	
	public void updateLap(int curLap){
		// curLap counts from zero, so 0 with a three-lap match reads "1/3".
		lap.text = (curLap + 1) + "/" + XGlobal.instance.curCfgMatch.lap;
	}
	
	public void updateRankIdx(int idx, bool showTip){
		rankIdx.text = idx + "/" + RaceScene.instance.getRacerCount();
		if(showTip)
			showRankTip(idx);
	}

	private void showRankTip(int rank){
		rankTip.text = rank.ToString();
		// Turning the object off and on again restarts any on-enable effect it has, even when the
		// tip is already showing.
		rankTip.gameObject.SetActive(false);
		rankTip.gameObject.SetActive(true);
	}
	
	public void resetFrontCar(bool show, string carName, Vector3 pos, int dis){
		frontCarTip.gameObject.SetActive(show);
		if(show)
		{
			frontCarTip.Find("Name").GetComponent<Text>().text = carName;
			updateFrontCarTip(pos, dis);
		}
	}
	
	/// <summary>
	/// Raises the target point 1.5 units, projects it to the viewport (0 to 1), and converts that
	/// to an offset from the canvas centre. With a 1280x720 canvas, viewport (0.75, 0.5) becomes
	/// (320, 0). Camera.main is used for the projection, not the UI camera.
	/// </summary>
	public void updateFrontCarTip(Vector3 pos, int dis){
		frontCarDis.text = dis.ToString();
		pos.y += 1.5f;
		Vector2 viewPort = Camera.main.WorldToViewportPoint(pos);
		frontCarTip.anchoredPosition = new Vector2(viewPort.x * canvasTrans.sizeDelta.x - canvasTrans.sizeDelta.x * 0.5f, viewPort.y * canvasTrans.sizeDelta.y - canvasTrans.sizeDelta.y * 0.5f);
	}
	
	public void updateVsTip(bool show){
		vsCarTip.gameObject.SetActive(show);
	}
	
	public void updateVsCarDis(int dis){
		vsCarDis.text = dis.ToString();
	}
	
	/// <summary>
	/// Stops any fade still running on the mask, waits delayShowTime, then fades a transparent
	/// white mask to opaque over showTime and calls showComplete at the peak. It then waits
	/// delayHideTime, fades back to transparent over hideTime, calls hideComplete and deactivates
	/// the mask. Nothing runs if the mask was never found.
	/// </summary>
	public void showWhiteBgMask(float delayShowTime, float showTime, System.Action showComplete, float delayHideTime, float hideTime, System.Action hideComplete){
		if(bgMask != null)
		{
			Go.killAllTweensWithTarget(bgMask);
			StartCoroutine(DelayInvoke.start(() =>{
				Color bgColor = Color.white;
				bgColor.a = 0f;
				bgMask.color = bgColor;
				bgMask.gameObject.SetActive(true);
				Go.to(bgMask, showTime, new GoTweenConfig().colorProp("color", Color.white, false)).setOnCompleteHandler((c) =>{
					if(showComplete != null)
						showComplete();
					StartCoroutine(DelayInvoke.start(() =>{
						Go.to(bgMask, hideTime, new GoTweenConfig().colorProp("color", bgColor, false)).setOnCompleteHandler((d) =>{
							if(hideComplete != null)
								hideComplete();
							bgMask.gameObject.SetActive(false);
						});
					}, delayHideTime));
				});
			}, delayShowTime));
		}
	}
	
	/// <summary>
	/// Same sequence as the white mask, but in black. The fade-out callback here does not
	/// deactivate the mask.
	/// </summary>
	public void showBlackBgMask(float delayShowTime, float showTime, System.Action showComplete, float delayHideTime, float hideTime, System.Action hideComplete){
		if(bgMask != null)
		{
			Go.killAllTweensWithTarget(bgMask);
			StartCoroutine(DelayInvoke.start(() =>{
				Color bgColor = Color.black;
				bgColor.a = 0f;
				bgMask.color = bgColor;
				bgMask.gameObject.SetActive(true);
				Go.to(bgMask, showTime, new GoTweenConfig().colorProp("color", Color.black, false)).setOnCompleteHandler((c) =>{
					if(showComplete != null)
						showComplete();
					StartCoroutine(DelayInvoke.start(() =>{
						Go.to(bgMask, hideTime, new GoTweenConfig().colorProp("color", bgColor, false)).setOnCompleteHandler((d) =>{
							if(hideComplete != null)
								hideComplete();
						});
					}, delayHideTime));
				});
			}, delayShowTime));
		}
	}
	
	public void handleMsg(MsgFacade.MsgType msgId, object body, System.Action action){
		switch(msgId)
		{
		case MsgFacade.MsgType.ShowPauseDlg:
			pauseDlg.show(action);
			break;
		case MsgFacade.MsgType.ShowRatingDlg:
			ratingDlg.show(action);
			break;
		case MsgFacade.MsgType.ShowRaceOverDlg:
			raceOverDlg.show(action);
			break;
		// Each message that leaves this scene first restores timeScale and unregisters this
		// mediator, so the loader runs at normal speed and no later message reaches the HUD being
		// unloaded.
		case MsgFacade.MsgType.RestartGame:
			resumeGame();
			MsgFacade.removeMediator(this);
			UILoading.LoadGameLevel(Application.loadedLevelName);
			break;
		case MsgFacade.MsgType.BackToGarage:
			resumeGame();
			MsgFacade.removeMediator(this);
			UILoading.LoadGarageLevel(XGlobal.XReadOnly.GARAGE_SCENE_NAME);
			break;
		case MsgFacade.MsgType.ShowMaintainDlg:
			maintainDlg.show(action);
			moneyPanel.gameObject.SetActive(true);
			updateNums();
			break;
		case MsgFacade.MsgType.PaySuccess:
			paySuccess((int)body);
			break;
		case MsgFacade.MsgType.PayFailed:
			payFailed((int)body);
			break;
		case MsgFacade.MsgType.ShowUpgradeCar:
			upgradeCarDlg.show(action);
			moneyPanel.gameObject.SetActive(true);
			updateNums();
			break;
		case MsgFacade.MsgType.ShowShopDlg:
			resumeGame();
			MsgFacade.removeMediator(this);
			UILoading.LoadGarageLevel(XGlobal.XReadOnly.GARAGE_SCENE_NAME);
			break;
		case MsgFacade.MsgType.UpdateNums:
			updateNums();
			break;
		case MsgFacade.MsgType.ShowInnerShop:
			innerShop.show(action);
			break;
		case MsgFacade.MsgType.ShowBuyCarTip:
			resumeGame();
			MsgFacade.removeMediator(this);
			// Loads the garage and then sends the same message again 0.2s after loading ends, so
			// the garage scene's handler shows the buy-car tip with the original body and
			// callback.
			UILoading.LoadGarageLevel(XGlobal.XReadOnly.GARAGE_SCENE_NAME, ()=>{
				DelayInvoke.delayDo(()=>{
					MsgFacade.sendMsg(MsgFacade.MsgType.ShowBuyCarTip, body, action);
				}, 0.2f);
			});
			break;
		case MsgFacade.MsgType.GetFreeRepairSuccess:
			maintainDlg.repairComplete((int)body);
			break;
		case MsgFacade.MsgType.ShowRankDlg:
			// The rank dialog opens only after the rank upload has been marked done. Otherwise the
			// message is dropped.
			if(XGlobal.rankUploaded == false)
				break;
			XGlobal.rankGetting = false;
			rankDlg.setRankInfo(LocalDB.localRankData);
			rankDlg.show(null);
			break;
		case MsgFacade.MsgType.ShowCarSaleDlg:
			resumeGame();
			MsgFacade.removeMediator(this);
			UILoading.LoadGarageLevel(XGlobal.XReadOnly.GARAGE_SCENE_NAME, ()=>{
				DelayInvoke.delayDo(()=>{
					MsgFacade.sendMsg(MsgFacade.MsgType.ShowCarSaleDlg, body, action);
				}, 0.2f);
			});
			break;
		case MsgFacade.MsgType.OnBack:
			break;
		}
	}
	
	public void showNitro1Bg(bool show){
		baseUI.Find("Nos1_BG").gameObject.SetActive(show);
		baseUI.Find("BG").gameObject.SetActive(!show);
	}
	
	public void showNitro2Bg(bool show){
		baseUI.Find("Nos2_BG").gameObject.SetActive(show);
		baseUI.Find("BG").gameObject.SetActive(!show);
	}
	
	/// <summary>
	/// Shows or hides one tip and keeps tipsList free of duplicates, then restacks every listed tip
	/// 50 units apart below the first slot. With three tips shown they sit at firstTipY,
	/// firstTipY-50 and firstTipY-100, and removing the middle one moves the last one up.
	/// </summary>
	private void updateTips(RectTransform rTrans, bool show){
		rTrans.gameObject.SetActive(show);
		if(show)
		{
			if(!tipsList.Contains(rTrans))
				tipsList.Add(rTrans);
		}
		else
			tipsList.Remove(rTrans);
		
		Vector2 tempPos;
		for(int i = tipsList.Count - 1;i >= 0;i--)
		{
			tempPos = tipsList[i].anchoredPosition;
			tempPos.y = firstTipY - i * 50;
			tipsList[i].anchoredPosition = tempPos;
		}
	}
	
	/// <summary>
	/// FlyTime and DriftDis show at once and hide after a 1s empty tween used as a timer. The other
	/// tips show and then hide themselves after 1s. Killing the tip's tweens first means a new show
	/// cancels a pending hide instead of being cut off by it.
	/// </summary>
	public void resetTip(TipType type, bool show){
		switch(type)
		{
		case TipType.FlyTime:
			Go.killAllTweensWithTarget(flyTimeTip);
			if(show)
				updateTips(flyTimeTip, show);
			else
				Go.to(flyTimeTip, 1f, new GoTweenConfig()).setOnCompleteHandler((c) =>{
					updateTips(flyTimeTip, show);
				});
			break;
		case TipType.DriftDis:
			Go.killAllTweensWithTarget(driftTip);
			if(show)
				updateTips(driftTip, show);
			else
				Go.to(driftTip, 1f, new GoTweenConfig()).setOnCompleteHandler((c) =>{
					updateTips(driftTip, show);
				});
			break;
		case TipType.PerfectNitro:
			Go.killAllTweensWithTarget(perfectNitroTip);
			updateTips(perfectNitroTip, show);
			if(show)
				Go.to(perfectNitroTip, 1f, new GoTweenConfig()).setOnCompleteHandler((c) =>{
					updateTips(perfectNitroTip, false);
				});
			break;
		case TipType.SafeDrive:
			Go.killAllTweensWithTarget(safeDriveTip);
			updateTips(safeDriveTip, show);
			if(show)
				Go.to(safeDriveTip, 1f, new GoTweenConfig()).setOnCompleteHandler((c) =>{
					updateTips(safeDriveTip, false);
				});
			break;
		case TipType.BrushPast:
			Go.killAllTweensWithTarget(brushPastTip);
			updateTips(brushPastTip, show);
			if(show)
				Go.to(brushPastTip, 1f, new GoTweenConfig()).setOnCompleteHandler((c) =>{
					updateTips(brushPastTip, false);
				});
			break;
		case TipType.CityBreak:
			Go.killAllTweensWithTarget(cityBreakTip);
			updateTips(cityBreakTip, show);
			if(show)
				Go.to(cityBreakTip, 1f, new GoTweenConfig()).setOnCompleteHandler((c) =>{
					updateTips(cityBreakTip, false);
				});
			break;
		}
	}
	
	public void updateFlyTime(float time){
		// Rounds to one decimal place, so 2.46 reads "2.5s".
		flyTimeNum.text = System.Math.Round(time, 1) + "s";
	}
	
	public void updateDriftDis(float dis){
		driftTipNum.text = ((int)dis).ToString();
	}
	
	/// <summary>
	/// Freezes play at once, with no delay, so the player can read the step. In Touch mode it locks
	/// every control button, unlocks the left and right pair for the step, puts a hand on each at
	/// zero offset, and shows the tip child whose index matches the step. Tilt mode does the same
	/// with one button and one hand.
	/// </summary>
	public void showGuide(GuideItem.GuideType guideType){
		pauseGame(-1f);
		
		if(guideType == GuideItem.GuideType.SelectControl)
		{
			baseUI.Find("Control-Option").gameObject.SetActive(true);
			guideHandL.gameObject.SetActive(false);
			guideHandR.gameObject.SetActive(false);
		}
		else if(LocalDB.controlMode == LocalDB.ControlMode.Touch)
		{
			resetGuideBtn(false);
			guideHandL.gameObject.SetActive(true);
			guideHandR.gameObject.SetActive(true);
			guideTips.Find("Tilt").gameObject.SetActive(false);
			guideTips.Find("Touch").gameObject.SetActive(true);
			Transform btnTrans = null;
			switch(guideType)
			{
			case GuideItem.GuideType.Direction:
				btnTrans = ctrlTouch.Find("BtnL");
				btnTrans.GetComponent<Button>().interactable = true;
				guideHandL.SetParent(btnTrans);
				guideHandL.anchoredPosition = Vector2.zero;
				btnTrans = ctrlTouch.Find("BtnR");
				btnTrans.GetComponent<Button>().interactable = true;
				guideHandR.SetParent(btnTrans);
				guideHandR.anchoredPosition = Vector2.zero;
				guideTips.gameObject.SetActive(true);
				guideTips.Find("Touch").GetChild(0).gameObject.SetActive(true);
				break;
			case GuideItem.GuideType.Nitro1:
			case GuideItem.GuideType.Nitro2:
				btnTrans = ctrlTouch.Find("BtnNitroL");
				btnTrans.GetComponent<Button>().interactable = true;
				guideHandL.SetParent(btnTrans);
				guideHandL.anchoredPosition = Vector2.zero;
				btnTrans = ctrlTouch.Find("BtnNitroR");
				btnTrans.GetComponent<Button>().interactable = true;
				guideHandR.SetParent(btnTrans);
				guideHandR.anchoredPosition = Vector2.zero;
				guideTips.gameObject.SetActive(true);
				if(guideType == GuideItem.GuideType.Nitro1)
					guideTips.Find("Touch").GetChild(1).gameObject.SetActive(true);
				else
					guideTips.Find("Touch").GetChild(2).gameObject.SetActive(true);
				break;
			case GuideItem.GuideType.Brake:
				btnTrans = ctrlTouch.Find("BtnBrakeL");
				btnTrans.GetComponent<Button>().interactable = true;
				guideHandL.SetParent(btnTrans);
				guideHandL.anchoredPosition = Vector2.zero;
				btnTrans = ctrlTouch.Find("BtnBrakeR");
				btnTrans.GetComponent<Button>().interactable = true;
				guideHandR.SetParent(btnTrans);
				guideHandR.anchoredPosition = Vector2.zero;
				guideTips.gameObject.SetActive(true);
				guideTips.Find("Touch").GetChild(3).gameObject.SetActive(true);
				break;
			case GuideItem.GuideType.Drift:
				btnTrans = ctrlTouch.Find("BtnL");
				btnTrans.GetComponent<Button>().interactable = true;
				guideHandL.SetParent(btnTrans);
				guideHandL.anchoredPosition = Vector2.zero;
				btnTrans = ctrlTouch.Find("BtnBrakeR");
				btnTrans.GetComponent<Button>().interactable = true;
				guideHandR.SetParent(btnTrans);
				guideHandR.anchoredPosition = Vector2.zero;
				guideTips.gameObject.SetActive(true);
				guideTips.Find("Touch").GetChild(4).gameObject.SetActive(true);
				break;
			// The last step ends the tutorial: it clears forceGuiding, resumes, unlocks all
			// buttons and finishes the race through gameOver.
			case GuideItem.GuideType.GuideEnd:
				GuideItem.forceGuiding = false;
				resumeGame();
				resetGuideBtn(true);
				gameOver();
				break;
			}
		}
		else{
			resetGuideBtn(false);
			guideHandL.gameObject.SetActive(false);
			guideHandR.gameObject.SetActive(false);
			guideTips.Find("Tilt").gameObject.SetActive(true);
			guideTips.Find("Touch").gameObject.SetActive(false);
			Transform btnTrans =  null;
			switch(guideType)
			{
			case GuideItem.GuideType.Direction:
				guideTips.gameObject.SetActive(true);
				guideTips.Find("Tilt").GetChild(0).gameObject.SetActive(true);
				break;
			case GuideItem.GuideType.Nitro1:
				guideTips.gameObject.SetActive(true);
				guideTips.Find("Tilt").GetChild(1).gameObject.SetActive(true);
				btnTrans = ctrlTilt.Find("BtnNitroL");
				btnTrans.GetComponent<Button>().interactable = true;
				guideHandL.gameObject.SetActive(true);
				guideHandL.SetParent(btnTrans);
				guideHandL.anchoredPosition = Vector2.zero;
				break;
			case GuideItem.GuideType.Nitro2:
				guideTips.gameObject.SetActive(true);
				guideTips.Find("Tilt").GetChild(2).gameObject.SetActive(true);
				btnTrans = ctrlTilt.Find("BtnNitroL");
				btnTrans.GetComponent<Button>().interactable = true;
				guideHandL.gameObject.SetActive(true);
				guideHandL.SetParent(btnTrans);
				guideHandL.anchoredPosition = Vector2.zero;
				break;
			case GuideItem.GuideType.Brake:
				guideTips.gameObject.SetActive(true);
				guideTips.Find("Tilt").GetChild(3).gameObject.SetActive(true);
				btnTrans = ctrlTilt.Find("BtnBrakeR");
				btnTrans.GetComponent<Button>().interactable = true;
				guideHandR.gameObject.SetActive(true);
				guideHandR.SetParent(btnTrans);
				guideHandR.anchoredPosition = Vector2.zero;
				break;
			case GuideItem.GuideType.Drift:
				guideTips.gameObject.SetActive(true);
				guideTips.Find("Tilt").GetChild(4).gameObject.SetActive(true);
				btnTrans = ctrlTilt.Find("BtnBrakeR");
				btnTrans.GetComponent<Button>().interactable = true;
				guideHandR.gameObject.SetActive(true);
				guideHandR.SetParent(btnTrans);
				guideHandR.anchoredPosition = Vector2.zero;
				break;
			case GuideItem.GuideType.GuideEnd:
				GuideItem.forceGuiding = false;
				resumeGame();
				resetGuideBtn(true);
				gameOver();
				break;
			}
		}
	}
	
	/// <summary>
	/// Resumes play and hides every hand and tip. It then unlocks the buttons the player has
	/// learned by the finished step: Touch Brake relocks the brake pair, and Drift unlocks all
	/// buttons. SelectControl returns before curGuideType is cleared, so that value stays set after
	/// this call.
	/// </summary>
	public void hideGuide(){
		resumeGame();
		guideHandL.gameObject.SetActive(false);
		guideHandR.gameObject.SetActive(false);
		guideTips.gameObject.SetActive(false);
		Transform tipNode = null;
		for(int i = guideTips.childCount - 1;i >= 0;i--)
		{
			guideTips.GetChild(i).gameObject.SetActive(false);
			tipNode = guideTips.GetChild(i);
			for(int j = tipNode.childCount - 1;j >= 0;j--)
			{
				tipNode.GetChild(j).gameObject.SetActive(false);
			}
		}
		if(GuideItem.curGuideType == GuideItem.GuideType.SelectControl)
			return;
		if(LocalDB.controlMode == LocalDB.ControlMode.Touch)
		{
			switch(GuideItem.curGuideType)
			{
			case GuideItem.GuideType.Drift:
				resetGuideBtn(true);
				break;
			case GuideItem.GuideType.Direction:
				resetGuideBtn(false);
				ctrlTouch.Find("BtnL").GetComponent<Button>().interactable = true;
				ctrlTouch.Find("BtnR").GetComponent<Button>().interactable = true;
				break;
			case GuideItem.GuideType.Nitro1:
				resetGuideBtn(false);
				ctrlTouch.Find("BtnL").GetComponent<Button>().interactable = true;
				ctrlTouch.Find("BtnR").GetComponent<Button>().interactable = true;
				break;
			case GuideItem.GuideType.Nitro2:
				resetGuideBtn(false);
				ctrlTouch.Find("BtnL").GetComponent<Button>().interactable = true;
				ctrlTouch.Find("BtnR").GetComponent<Button>().interactable = true;
				ctrlTouch.Find("BtnNitroL").GetComponent<Button>().interactable = true;
				ctrlTouch.Find("BtnNitroR").GetComponent<Button>().interactable = true;
				break;
			case GuideItem.GuideType.Brake:
				resetGuideBtn(false);
				ctrlTouch.Find("BtnL").GetComponent<Button>().interactable = true;
				ctrlTouch.Find("BtnR").GetComponent<Button>().interactable = true;
				ctrlTouch.Find("BtnNitroL").GetComponent<Button>().interactable = true;
				ctrlTouch.Find("BtnNitroR").GetComponent<Button>().interactable = true;
				ctrlTouch.Find("BtnBrakeL").GetComponent<Button>().interactable = false;
				ctrlTouch.Find("BtnBrakeR").GetComponent<Button>().interactable = false;
				break;
			}
		}
		else
		{
			switch(GuideItem.curGuideType)
			{
			case GuideItem.GuideType.Nitro1:
				resetGuideBtn(false);
				break;
			case GuideItem.GuideType.Nitro2:
				resetGuideBtn(false);
				ctrlTilt.Find("BtnNitroL").GetComponent<Button>().interactable = true;
				break;
			case GuideItem.GuideType.Brake:
				resetGuideBtn(false);
				ctrlTilt.Find("BtnNitroL").GetComponent<Button>().interactable = true;
				break;
			case GuideItem.GuideType.Drift:
				resetGuideBtn(true);
				break;
			}
		}
		GuideItem.curGuideType = GuideItem.GuideType.Null;
	}

	/// <summary>
	/// Sets interactable on each Button child of the current control set. Children without a Button
	/// are skipped.
	/// </summary>
	public void resetGuideBtn(bool show){
		Button btn = null;
		if(LocalDB.controlMode == LocalDB.ControlMode.Touch)
		{
			for(int i = ctrlTouch.childCount - 1;i >= 0;i--)
			{
				btn = ctrlTouch.GetChild(i).GetComponent<Button>();
				if(btn != null)
					btn.interactable = show;
			}
		}
		else
		{
			for(int i = ctrlTilt.childCount - 1;i >= 0;i--)
			{
				btn = ctrlTilt.GetChild(i).GetComponent<Button>();
				if(btn != null)
					btn.interactable = show;
			}
		}
	}

	/// <summary>
	/// Runs once per race. Time trials derive the place from timeStar, scanning from the last
	/// entry, which gives place length minus index. With {90, 75, 60} and a 70s run, index 1 is the
	/// first match, so the place is 2. A run slower than all entries keeps the default 4. Other
	/// matches use the car's rank. Places 1 to 3 play the win sound.
	/// </summary>
	public void gameOver(){
		if(levelComplete)
			return;
		levelComplete = true;
		baseUI.gameObject.SetActive(false);
		RaceScene.instance.hideMapCam();
		XCarCamera.instance.showCompleteFx();
		
		int playerRank = 4;
		float[] starTimes;
		float runTime;
		if(XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.TimeTrail)
		{
			runTime = RaceScene.instance.playerCarEngine.totalRunTime;
			starTimes = XGlobal.instance.curCfgMatch.timeStar;
			for(int i = starTimes.Length - 1;i >= 0;i--)
			{
				if(runTime <= starTimes[i])
				{
					playerRank = starTimes.Length - i;
					break;
				}
			}
		}
		else
			playerRank = RaceScene.instance.playerCarEngine.rankIdx;
		
		if(playerRank <= 3)
			AudioPlayer.instance.playSound(XGlobal.GameSound.sfx_finish_win.ToString());
		else
			AudioPlayer.instance.playSound(XGlobal.GameSound.sfx_finish_lose.ToString());
		
		RaceScene.instance.playerCarEngine.SetState(XCarController.CarState.Run);
		RaceScene.instance.playerCarEngine.setNitroState(XCarController.NosState.None, false);
		// After the finish flash the car is put back on course if it is facing the wrong way and
		// the rating dialog is shown. The player controller is then swapped for the car's XAICar
		// so the car keeps driving behind the dialog.
		showWhiteBgMask(0.5f, 0.3f, null, 0, 0.3f, () =>{
			if(RaceScene.instance.reverseDir)
			{
				updateReverseState(false);
				RaceScene.instance.playerCarEngine.resetCar();
			}
			MsgFacade.sendMsg(MsgFacade.MsgType.ShowRatingDlg);
			RaceScene.instance.playerCarEngine.car.enabled = false;
			XAICar aiCar = RaceScene.instance.playerCarEngine.trans.GetComponent<XAICar>();
			RaceScene.instance.playerCarEngine.car = aiCar;
			aiCar.activeAI();
		});
	}
	
	public void showEliminationTip(int rankIdx){
		string tipName = "Eliminated";
		// Places 2 and 3 get "nd" and "rd", and every other value gets "th", so 5 reads "5th
		// Eliminated". The tip hides itself after 1s.
		if(rankIdx == 2)
			tipName = "2nd  " + tipName;
		else if(rankIdx == 3)
			tipName = "3rd  " + tipName;
		else
			tipName = rankIdx + "th  " + tipName;
		eliminationTipObj.transform.Find("Tip/Lab").GetComponent<Text>().text = tipName;
		eliminationTipObj.SetActive(true);
		StartCoroutine(DelayInvoke.start(() =>{
			eliminationTipObj.SetActive(false);
		}, 1f));
	}
	
	private void updateNums(){
		// Shows gold and diamonds with the same constant offset that payFailed uses for its
		// diamond comparison.
		moneyPanel.Find("BG-diamond/Lab-Money").GetComponent<Text>().text = (LocalDB.gold - -928746f).ToString();
		moneyPanel.Find("BG-diamond/Lab-Diamond").GetComponent<Text>().text = (LocalDB.diamond - -928746f).ToString();
	}
	
	/// <summary>
	/// Static so it can be called without a scene instance. Each known billing id grants diamonds
	/// or unlocks fixed car ids, and ids 77 and 88 raise the VIP level and then grant that level's
	/// extra diamonds. Any non-negative id, even one with no case here, sets the free-ad flag.
	/// UpdateNums is sent afterwards so any open money panel refreshes.
	/// </summary>
	public static void paySuccess(int billingId){
		switch(billingId)
		{
		case 1:
			LocalDB.updateDiamond(40);
			break;
		case 2:
			LocalDB.updateDiamond(100);
			break;
		case 3:
			LocalDB.updateDiamond(220);
			break;
		case 4:
			LocalDB.updateDiamond(350);
			break;
		case 5:
			LocalDB.updateDiamond(650);
			break;
		case 6:
			LocalDB.updateDiamond(1000);
			break;
		case 77:
		case 88:
			LocalDB.updateVipLevel(LocalDB.vipLv + 1);
			// The VIP level is raised first, so the bonus is read from the vipSet entry of the new
			// level.
			LocalDB.updateDiamond(XGlobal.instance.vipSet[LocalDB.vipLv].extraGetDiamond);
			break;
		case 7:
			LocalDB.updateCarUnlocked(7, true);
			break;
		case 8:
			LocalDB.updateCarUnlocked(14, true);
			LocalDB.updateCarUnlocked(15, true);
			LocalDB.updateCarUnlocked(16, true);
			break;
		case 11:
			LocalDB.updateCarUnlocked(5, true);
			LocalDB.updateCarUnlocked(6, true);
			LocalDB.updateCarUnlocked(7, true);
			break;
		case 12:
			LocalDB.updateCarUnlocked(9, true);
			LocalDB.updateCarUnlocked(10, true);
			break;
		case 13:
			LocalDB.updateCarUnlocked(12, true);
			LocalDB.updateCarUnlocked(13, true);
			break;
		case 14:
			LocalDB.updateCarUnlocked(9, true);
			break;
		case 15:
			LocalDB.updateCarUnlocked(3, true);
			break;
		case 16:
			LocalDB.updateCarUnlocked(7, true);
			break;
		case 17:
			LocalDB.updateCarUnlocked(11, true);
			break;
		case 18:
			LocalDB.updateCarUnlocked(16, true);
			break;
		case 19:
			LocalDB.updateCarUnlocked(6, true);
			LocalDB.updateDiamond(100);
			break;
		}
		if(billingId >= 0)
			LocalDB.updateFreeAd(true);
		MsgFacade.sendMsg(MsgFacade.MsgType.UpdateNums);
		//统计充值成功的情况
		RiseSdk.Instance.TrackEvent("SuccessBilling", "BillingId", billingId.ToString(), 0);
	}
	
	public static void payFailed(int billingId){
		//统计充值失败的情况并查看钻石是否有变化
		DelayInvoke.delayDo(() =>{
			if(LocalDB.diamond - -928746f > XGlobal.beforeBillingDiamond)
				RiseSdk.Instance.TrackEvent("FailedBilling", "BillingId_" + billingId + "_DiamondAbnormal", (LocalDB.diamond - -928746f - XGlobal.beforeBillingDiamond).ToString(), 0);
			else
				RiseSdk.Instance.TrackEvent("FailedBilling", "BillingId", billingId.ToString(), 0);
		}, 0.2f);
	}

	public void setCountDown(string num, bool show){
		// num must match a child name under the countdown node ("3", "2", "1" or "GO").
		countDown.Find(num).gameObject.SetActive(show);
	}
	
	/// <summary>
	/// Does nothing if the camera has no FxPos child. Otherwise each FxPos child gets a copy of a
	/// random effect from the array. Random.Range with ints excludes the upper bound, so any index
	/// is valid, but the array must not be empty.
	/// </summary>
	public void showCompleteFx(Transform[] completeFx){
		Transform FxPos = uiCamTrans.transform.Find("FxPos");
		if(FxPos == null)
			return;
		FxPos.gameObject.SetActive(true);
		GameObject fx = null;
		for(int i = FxPos.childCount - 1;i >= 0;i--)
		{
			fx = XUtils.Tools.Instantiate(completeFx[Random.Range(0, completeFx.Length)].gameObject, FxPos.GetChild(i), Vector3.zero);
			fx.SetActive(true);
		}
	}
	
	/// <summary>
	/// Shows only the active control set and binds its widgets to the player car. Touch binds the
	/// left brake and nitro buttons, and Tilt binds its right brake and left nitro buttons. Only
	/// the Touch branch checks that the car engine exists, and both branches finish by resetting
	/// the nitro input.
	/// </summary>
	public void updateCarCtrl(){
		if(LocalDB.controlMode == LocalDB.ControlMode.Touch)
		{
			ctrlTouch.gameObject.SetActive(true);
			ctrlTilt.gameObject.SetActive(false);
			if(RaceScene.instance.playerCarEngine != null)
			{
				RaceScene.instance.playerCarEngine.inputSteerL = ctrlTouch.Find("BtnL").GetComponent<XCarButtonInput>();
				RaceScene.instance.playerCarEngine.inputSteerR = ctrlTouch.Find("BtnR").GetComponent<XCarButtonInput>();
				RaceScene.instance.playerCarEngine.inputBrake = ctrlTouch.Find("BtnBrakeL").GetComponent<XCarButtonInput>();
				RaceScene.instance.playerCarEngine.inputNitro = ctrlTouch.Find("BtnNitroL").GetComponent<XCarButtonInput>();
			}
		}
		else
		{
			ctrlTouch.gameObject.SetActive(false);
			ctrlTilt.gameObject.SetActive(true);
			RaceScene.instance.playerCarEngine.inputSteerL = ctrlTilt.Find("BtnL").GetComponent<XCarInput>();
			RaceScene.instance.playerCarEngine.inputSteerR = ctrlTilt.Find("BtnR").GetComponent<XCarInput>();
			RaceScene.instance.playerCarEngine.inputBrake = ctrlTilt.Find("BtnBrakeR").GetComponent<XCarButtonInput>();
			RaceScene.instance.playerCarEngine.inputNitro = ctrlTilt.Find("BtnNitroL").GetComponent<XCarButtonInput>();
		}
		RaceScene.instance.playerCarEngine.resetInputNitro();
	}
}
