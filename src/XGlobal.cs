/*
 * Keeps one persistent game-wide object that holds tuning tables and constants, picks the day's
 * tasks, tracks task and achievement progress, and starts purchases and rewarded ads. Awake sets
 * up the SDK, LocalDB and the static instance, loads name and tip lists from Resources, then
 * either rolls a new set of daily task slots or restores them from LocalDB. updateTask,
 * updateAchieve and checkMissionProgress all read those slots, so Awake must run first. Purchases
 * and ads are asynchronous: a static handler is attached before the SDK call, detaches itself when
 * the result arrives, and reports through MsgFacade messages rather than return values. Pending
 * reward targets live in static fields that removeAllRewardListener resets before each new ad.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine.UI;

public class XGlobal : MonoBehaviour
{
	/// <summary>
	/// A plain holder with one field per basic type; nothing here marks which of the fields is
	/// meant to be read.
	/// </summary>
	[System.Serializable]
	public class XVariant
	{
		public bool boolValue;
		public int intValue;
		public float floatValue;
		public string stringValue;
	}

	#region  object field
	[System.Serializable]
	public class VipSet
	{
		public float taskReward;
		public bool paintForFree;
		public float achievementReward;
		public float levelReward = 0.4f;
		public float upgradeFeeOff = -0.2f;
		public float carBuyOff = -0.1f;
		public float carDamageOff = -0.2f;

		public float price = 3f;
		public int extraGetDiamond = 50;
	}
	/// <summary>
	/// Five tiers by default; because VipSet is serializable, the array length and each tier's
	/// values can be edited in the Inspector.
	/// </summary>
	public VipSet[] vipSet = new VipSet[5];

	public enum GameSound
	{
		RaceStart = 0,
		Passby_car_horn = 1,
		Passby_car = 2,
		sfx_result_count = 3,
		sfx_finish_lose = 4,
		sfx_finish_win = 5,
		voice_no_good = 6,
		voice_uoh = 7,
		voice_oh_man = 8,
		voice_wipe_out = 9,
		voice_wow = 10,
		voice_good = 11,
		voice_its_good = 12,
		voice_unbelievebal = 13,
		voice_bite_me = 14,
		voice_get_away_from_me = 15,
		voice_no_way = 16,
		sfx_countdown_warning_loop = 17,
	}
	#endregion

	public static class XReadOnly
	{
		//速度转加速度的换算常量
		public const float KMH2Acc = 27.78f;
		//灯光起始探测距离
		public const float CAR_LIGHT_FRONT_DISTANCE = 150f;
		//灯光探测范围角度
		public const float CAR_LIGHT_FRONT_ANGLE = 75f;

		//后灯探测距离
		public const float CAR_LIGHT_REAR_DISTANCE = 100f;
		//后灯探测最大角度
		public const float CAR_LIGHT_REAR_ANGLE = 75f;

		public static Color PLAYER_MAP_COLOR = new Color(0f, 0.82f, 1f, 1f);
		public static Color RACER_MAP_COLOR = Color.white;

		//氮气系数
		public const float MAX_NITRO = 100f;
		public const float NITRO_RATE = 0.01f;

		//获取赛车偏移
		public const int AI_OFFSET_MIN_X = -10;
		public const int AI_OFFSET_MAX_X = 10;

		//碰撞闪烁时间
		public const float FLASH_TIME = 2f;
		public const float FLASH_INTERVAL = 0.15f;
		// Two cars' colliders touch within CAR_HIT_DISTANCE; a car passing within
		// BRUSH_PAST_DISTANCE, untouched, is a brush past.
		public const float CAR_HIT_DISTANCE = 4f;
		public const float BRUSH_PAST_DISTANCE = 7f;

		public const string CAR_NORMAL_LAYER = "Vehicle";
		public const string CAR_FLASH_LAYER = "Flash";
		public const string ROAD_LAYER = "Road";
		public const string ITEM_LAYER = "Item";
		public const string REGION_LAYER = "Region";
		public const string ROAD_SIDE_FLAG = "RoadSide";

		/// <summary>
		/// Multiply by Kph2Mps to go from km/h to m/s, so 90 km/h gives 25 m/s; Mps2Kph converts
		/// back.
		/// </summary>
		public const float Kph2Mps = 1 / 3.6f;
		public const float Mps2Kph = 3.6f;

		public const string GARAGE_SCENE_NAME = "Garage";

		public const float SAFE_DRIVE_TIME = 20f;
		public const float ELIMINATION_TIME = 20f;

		public const int MAX_MAINTAIN_NUM = 100;

		public const int ONE_DAY_TASK_NUM = 4;

		public const float SORT_CAR_INTERVAL = 0.2f;

		public const string TASK_COMPLETE_TIP = "{tmp} Task Complete!";
		public const string ACHIEVE_COMPLETE_TIP = "{tmp} Achievement Complete!";
		public const string CAR_MAINTAIN_COMPLETE_TIP = "{tmp} Maintenance Complete!";

		public const string GET_COIN_TIP = "Get {tmp} Coins";
		public const string GET_DIAMOND_TIP = "Get {tmp} Diamonds";

		/// <summary>
		/// 3600 * 24 * 3 = 259200 seconds, which is three days.
		/// </summary>
		public const int VIP_DISCOUNT_TIME = 3600 * 24 * 3;

		public const string GUIDE_SCENE = "LV1_01_City_Help";


		public static class Path
		{
			/// <summary>
			/// A project-relative path under Assets, while RACE_FIELD_TEXTURES has no Assets prefix
			/// and so is a relative folder name.
			/// </summary>
			public const string EDITOR_TEXTURES = "Assets/X/EditorTextures/";
			public const string RACE_FIELD_TEXTURES = "RaceFieldTextures/";
		}

		public const string FACE_BOOK_URL = "https://www.facebook.com/example/";

		public const int RANK_LIST_COUNT = 20;
		public const string RANK_TAG = "rank";

		public const string DEFAULT_PLAYER_NAME = "NoneYsk";

		public const int FREE_COIN_INTERVAL = 120;
		public const int FREE_DIAMOND_INTERVAL = 240;

		public const int FREE_REPAIR_RATE = 30;

		public const int MAX_FREE_COIN_COUNT = 99999;

		public const int MAX_FREE_REPAIR_COUNT = 99999;

		public const int ACTIVE_SALE_CAR_IDX = 9;

		#region buy_in
		//内购文档
		public const int VIP_DIAMOND_PRICE = -928526;
		public const int GOLD1_PRICE = -928741;
		public const int GOLD2_PRICE = -928696;
		public const int FREE_GOLD_NUM = -928446;
		public const int FREE_DIAMOND_NUM = -928744;
		#endregion

		public const string MARKET_URL = "market://details?id=com.selvelio.turbodrift.car&referrer=utm_source%3Ddasaichecross";

		public const int LOGIN_DAY_3_CAR = 3;
		public const int LOGIN_DAY_7_CAR = 7;

		#region RiseSdk.Instance.Pay(ids)
		public const int BuyDiamond40 = 1;
		public const int BuyDiamond100 = 2;
		public const int BuyDiamond220 = 3;
		public const int BuyDiamond350 = 4;
		public const int BuyDiamond650 = 5;
		public const int BuyDiamond1000 = 6;
		public const int BuyVipNormal = 77;
		public const int BuyVipDiscount = 88;

		//赛车6：60钻石
		public const int BuyCarGift1_CarId_10 = 7;

		//赛车7：250蓝币 + 赛车14、15、16随机两台送随机颜色
		public const int BuyCarGift2_CarId_14_15_16 = 8;

		//免费蓝币10000+车18折扣
		public const int BuyCarGift3 = 11;
		//免费蓝币8000+尾翼所有
		public const int BuyCarGift4 = 12;
		//免费蓝币5000+所有赛车喷漆打二折
		public const int BuyCarGift5 = 13;

		//7月版本 the Speedfox（车9）9折
		public const int BuyActiveCar9 = 14;
		//赛车Mazda+免费蓝币5000
		public const int BuyCar3 = 15;
		//赛车Ferrari +免费蓝币10000
		public const int BuyCar7 = 16;
		//赛车Lamborghini+免费蓝币1000
		public const int BuyCar11 = 17;

		//赛车Nissan+免费钻石20
		public const int BuyCar16 = 18;

		//100钻购买赛车车6
		public const int BuyCar6Diamond100 = 19;

		#endregion

		public const int LOGIN_MESSAGE = 20000;
	}

	/// <summary>
	/// Set by the first Awake and never cleared here; any later copy destroys itself and leaves
	/// this pointing at the first.
	/// </summary>
	public static XGlobal instance;

	public XGameConfigs.Match guideMatch;

	[HideInInspector]
	public XGameConfigs.Match curCfgMatch;

	/// <summary>
	/// Pending reward-ad targets, -1 while nothing is pending; the wheel and tail requests also
	/// store their car index in curFreeColorCarIdx.
	/// </summary>
	public static int curFreeRepairCarIdx = -1;
	public static int curFreeColorCarIdx = -1;
	public static int curFreeColorIdx = -1;
	public static int curFreeWheelIdx = -1;
	public static int curFreeTailIdx = -1;
	public static int curFreeTrialCarIdx = -1;

	public string[] matchModeInfo;

	public static int curBigLv;
	public static int curSubLv;

	public static int screenW = 0;
	public static int screenH = 0;

	public Color[] carColors;

	public Sprite[] carRangeImg;
	public Sprite[] carSpoilerImgs;
	public Sprite[] carWheelImgs;

	public static int missionRewardNoGettedCount = 0;

	public static int curCompleteAchieveCount = 0;

	public static int curCompleteTaskCount = 0;

	public static bool rankUploaded = true;

	[HideInInspector]
	public AsyncOperation loadingOperation;

	/// <summary>
	/// Indices into XGameConfigs.instance.dailyTasks, one per daily slot, filled in Awake and read
	/// by the mission methods.
	/// </summary>
	[HideInInspector]
	public int[] taskIdxes;

	public static int firstAchieveRewardNoGettedIdx = -1;

	public static bool rankGetting = false;

	public static bool canFreeRepair = true;

	public static bool isPlayerHappy = false;

	public static bool hasActiveSale;

	private string[] firstNames;
	private string[] lastNames;

	private string[] tips;

	/// <summary>
	/// Only the first copy subscribes to notifications and initialises the SDK and LocalDB, so a
	/// second copy neither reloads the saved data over the live values nor stays subscribed.
	/// </summary>
	private void Awake()
	{
		if (instance != null)//如果已经存在该对象，则记录警告信息并删除该对象（禁止多个该对象同时存在）
		{
			Debug.LogWarning ("Already has XGlobal object.");
			Destroy(gameObject);
		}
		else
		{
			RiseSdkListener.OnReceiveNotificationData += onReceiveNotificationData;
			RiseSdk.Instance.Init();
			LocalDB.init();

			instance = this;

			DontDestroyOnLoad(gameObject);//加载新关卡时该对象不会被销毁

			//为系统中的所有模块提供以通用数据为主的访问接口
			if (XUser.instance == null)
			{
				new XUser();
			}

			// NameDict must be a JSON object with FirstName and LastName string arrays; a missing
			// asset or key throws here and stops the rest of Awake.
			JsonData jd = JsonMapper.ToObject<JsonData>(Resources.Load<TextAsset>("Data/NameDict").text);
			firstNames = JsonMapper.ToObject<string[]>(jd["FirstName"].ToJson());
			lastNames = JsonMapper.ToObject<string[]>(jd["LastName"].ToJson());

			tips = JsonMapper.ToObject<string[]>(JsonMapper.ToObject<JsonData>(Resources.Load<TextAsset>("Data/Tips").text)["Tip"].ToJson());

			string idxes = string.Empty;

			// One slot a daily task; updateTask loops over them.
			taskIdxes = new int[XGlobal.XReadOnly.ONE_DAY_TASK_NUM];

			// On a new day or a new version, slots 0 and 1 always get tasks 0 and 1 and the other
			// slots get distinct random picks from the rest, so dailyTasks needs at least
			// ONE_DAY_TASK_NUM entries. Each chosen task's progress and claimed flag are reset.
			if (LocalDB.isNewDay || LocalDB.isNewUpdatedVersion)
			{
				List<int> idxArray = new List<int>();
				for (int i = 0, count = XGameConfigs.instance.dailyTasks.Length; i < count; i++)
				{
					idxArray.Add(i);
				}

				taskIdxes[0] = idxArray[0];
				taskIdxes[1] = idxArray[1];
				idxArray.RemoveAt(0);
				idxArray.RemoveAt(0);
				// idxes builds the comma list that setDayTaskIdx saves: random picks 5 and 3 give
				// "0,1,5,3," and the trailing comma is trimmed before saving.
				idxes += 0 + ",";
				idxes += 1 + ",";

				//update reset 0
				LocalDB.updateMissionProgress(XGameConfigs.instance.dailyTasks[0].type, MissionDlg.ContentType.Task, 0, -9999999);
				LocalDB.updateMissionRewardGetted(XGameConfigs.instance.dailyTasks[0].type, MissionDlg.ContentType.Task, 0, false);
				//update reset 1
				LocalDB.updateMissionProgress(XGameConfigs.instance.dailyTasks[1].type, MissionDlg.ContentType.Task, 1, -9999999);
				LocalDB.updateMissionRewardGetted(XGameConfigs.instance.dailyTasks[1].type, MissionDlg.ContentType.Task, 1, false);

				XGameConfigs.MissionType missionType;

				int taskIdx = 0;
				for (int i = 2; i < XGlobal.XReadOnly.ONE_DAY_TASK_NUM; i++)
				{
					taskIdx = idxArray[UnityEngine.Random.Range(0, idxArray.Count)];
					taskIdxes[i] = taskIdx;
					// Removing the pick from idxArray keeps later random draws from choosing the
					// same task twice.
					idxArray.Remove(taskIdx);
					idxes += taskIdx + ",";

					missionType = XGameConfigs.instance.dailyTasks[taskIdx].type;
					LocalDB.updateMissionProgress(missionType, MissionDlg.ContentType.Task, taskIdx, -9999999);
					LocalDB.updateMissionRewardGetted(missionType, MissionDlg.ContentType.Task, taskIdx, false);
				}

				idxes = idxes.Remove(idxes.Length - 1);

				LocalDB.setDayTaskIdx(idxes);

				if (LocalDB.isNewUpdatedVersion)
				{
					LocalDB.updateNewUpdatedVersion(false);
				}
			}
			else
			{
				// On the same day the saved list is restored; a list shorter than four leaves the
				// later slots at 0, and an entry that isn't a number makes int.Parse throw.
				idxes = LocalDB.getDayTaskIdx();
				string[] idxAry = idxes.Split(new char[] { ',' });
				int len = idxAry.Length;
				for (int i = 0; i < XGlobal.XReadOnly.ONE_DAY_TASK_NUM; i++)
				{
					if (i < len)
					{
						taskIdxes[i] = int.Parse(idxAry[i]);
					}
				}
			}
		}
	}

	private void Start()
	{
		parseExtraData();
	}

	private void Update()
	{
		// Unity reports the Android back button as Escape, so both reach listeners as OnBack.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			MsgFacade.sendMsg(MsgFacade.MsgType.OnBack, null);
		}
	}

	/// <summary>
	/// Detaches on the first notification received; the data string is not used.
	/// </summary>
	private void onReceiveNotificationData(string data)
	{
		RiseSdkListener.OnReceiveNotificationData -= onReceiveNotificationData;
	}

	/// <summary>
	/// An empty list gives an empty part, so the result always contains the space, and is a single
	/// space when both lists are empty.
	/// </summary>
	public string generateRacerName()
	{
		string firstName = string.Empty;
		if (firstNames.Length > 0)
		{
			firstName = firstNames[UnityEngine.Random.Range(0, firstNames.Length)];
		}
		string lastName = string.Empty;
		if (lastNames.Length > 0)
		{
			lastName = lastNames[UnityEngine.Random.Range(0, lastNames.Length)];
		}

		return firstName + " " + lastName;
	}

	/// <summary>
	/// tips must hold at least one entry: Random.Range(0, 0) returns 0 and indexing an empty array
	/// throws.
	/// </summary>
	public string generateTips()
	{
		return tips[UnityEngine.Random.Range(0, tips.Length)];
	}

	/// <summary>
	/// Unloads assets no longer referenced, then forces a full managed collection; both calls can
	/// stall a frame.
	/// </summary>
	public static void gc()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Full only when all four stat levels have reached the car's upgradePrices length; any one
	/// stat below it returns false.
	/// </summary>
	public bool isCarUpgradeFull(int carIdx)
	{
		int len = XGameConfigs.instance.cars[carIdx].upgradePrices.Length;
		if (LocalDB.getCarTopSpeedLevel(carIdx) < len)
			return false;
		if (LocalDB.getCarAccLevel(carIdx) < len)
			return false;
		if (LocalDB.getCarNosSpeedLevel(carIdx) < len)
			return false;
		if (LocalDB.getCarHandleLevel(carIdx) < len)
			return false;
		return true;
	}

	public static int beforeBillingDiamond;

	public static bool hasNotice = false;

	#region diamond
	public static void DoBilling(int billingId)
	{
		beforeBillingDiamond = (int)(LocalDB.diamond - -928746f);

		RiseSdk.Instance.TrackEvent("StartBilling", "BillingId", billingId.ToString(), 0);

		// Removing before adding keeps onPaymentResult attached once, even when DoBilling is
		// called again before a result arrives.
		RiseSdkListener.OnPaymentEvent -= onPaymentResult;
		RiseSdkListener.OnPaymentEvent += onPaymentResult;
		RiseSdk.Instance.Pay(billingId);
	}

	// The scene's mediator grants (GameUI.paySuccess) or tracks the failure.
	private static void onPaymentResult(bool success, int billingId)
	{
		RiseSdkListener.OnPaymentEvent -= onPaymentResult;
		MsgFacade.sendMsg(success ? MsgFacade.MsgType.PaySuccess : MsgFacade.MsgType.PayFailed, billingId);
	}
	#endregion

	/// <summary>
	/// Recounts from LocalDB the completed daily tasks among the current slots, the completed
	/// achievements, the rewards completed but unclaimed across both, and the first unclaimed
	/// achievement index (-1 if none). UI listeners are then notified, and the completed-task count
	/// is written as CompleteTask progress keyed by slot 0's task index.
	/// </summary>
	public void checkMissionProgress()
	{
		curCompleteTaskCount = 0;

		curCompleteAchieveCount = 0;

		missionRewardNoGettedCount = 0;

		firstAchieveRewardNoGettedIdx = -1;

		XGameConfigs.MissionSet missionSet;
		for (int i = 0, count = taskIdxes.Length; i < count; i++)
		{
			missionSet = XGameConfigs.instance.dailyTasks[taskIdxes[i]];
			if (LocalDB.getMissionProgress(missionSet.type, MissionDlg.ContentType.Task, taskIdxes[i]) >= missionSet.completeNum)
			{
				curCompleteTaskCount++;
				if (!LocalDB.isMissionRewardGetted(missionSet.type, MissionDlg.ContentType.Task, taskIdxes[i]))
				{
					missionRewardNoGettedCount++;
				}
			}
		}
		for (int i = 0, count = XGameConfigs.instance.achievements.Length; i < count; i++)
		{
			missionSet = XGameConfigs.instance.achievements[i];
			if (LocalDB.getMissionProgress(missionSet.type, MissionDlg.ContentType.Achieve, i) >= missionSet.completeNum)
			{
				curCompleteAchieveCount++;
				if (!LocalDB.isMissionRewardGetted(missionSet.type, MissionDlg.ContentType.Achieve, i))
				{
					missionRewardNoGettedCount++;

					if (firstAchieveRewardNoGettedIdx == -1)
					{
						firstAchieveRewardNoGettedIdx = i;
					}
				}
			}
		}

		MsgFacade.sendMsg(MsgFacade.MsgType.UpdateNewMissionRewardTip);

		MsgFacade.sendMsg(MsgFacade.MsgType.MissionDlgScrollToReward);

		LocalDB.updateMissionProgress(XGameConfigs.MissionType.CompleteTask, MissionDlg.ContentType.Task, taskIdxes[0], -999);
		LocalDB.updateMissionProgress(XGameConfigs.MissionType.CompleteTask, MissionDlg.ContentType.Task, taskIdxes[0], curCompleteTaskCount);
	}

	/// <summary>
	/// Adds addNum to every slot whose task has this type; when a slot reaches its completeNum,
	/// counts are refreshed and a tip shows while its reward is unclaimed, so each later update
	/// past the target shows the tip again.
	/// </summary>
	public void updateTask(XGameConfigs.MissionType type, int addNum = 1)
	{
		for (int i = 0; i < XGlobal.XReadOnly.ONE_DAY_TASK_NUM; i++)
		{
			if (XGameConfigs.instance.dailyTasks[taskIdxes[i]].type == type)
			{
				LocalDB.updateMissionProgress(type, MissionDlg.ContentType.Task, taskIdxes[i], addNum);

				if (LocalDB.getMissionProgress(type, MissionDlg.ContentType.Task, taskIdxes[i]) >= XGameConfigs.instance.dailyTasks[taskIdxes[i]].completeNum)
				{
					checkMissionProgress();

					if (!LocalDB.isMissionRewardGetted(type, MissionDlg.ContentType.Task, taskIdxes[i]))
					{
						TipManager.showTip(TipManager.TipMode.Normal, XReadOnly.TASK_COMPLETE_TIP.Replace("{tmp}", XGameConfigs.instance.dailyTasks[taskIdxes[i]].missionName));
					}
				}
			}
		}
	}

	/// <summary>
	/// Unlike updateTask, this recounts after every matching update whether or not the target is
	/// reached; the tip needs both an unclaimed reward and progress at or above completeNum.
	/// </summary>
	public void updateAchieve(XGameConfigs.MissionType type, int addNum = 1)
	{
		for (int i = 0, count = XGameConfigs.instance.achievements.Length; i < count; i++)
		{
			if (XGameConfigs.instance.achievements[i].type == type)
			{
				LocalDB.updateMissionProgress(type, MissionDlg.ContentType.Achieve, i, addNum);

				checkMissionProgress();

				if (!LocalDB.isMissionRewardGetted(type, MissionDlg.ContentType.Achieve, i) &&
				    LocalDB.getMissionProgress(type, MissionDlg.ContentType.Achieve, i) >= XGameConfigs.instance.achievements[i].completeNum)
				{
					TipManager.showTip(TipManager.TipMode.Normal, XReadOnly.ACHIEVE_COMPLETE_TIP.Replace("{tmp}", XGameConfigs.instance.achievements[i].missionName));
				}
			}
		}
	}

	/// <summary>
	/// Returns the first achievement with this type; with no match it returns 0, which cannot be
	/// told apart from a real match at index 0.
	/// </summary>
	public int getAchieveMissionTypeIdx(XGameConfigs.MissionType type)
	{
		for (int i = 0, count = XGameConfigs.instance.achievements.Length; i < count; i++)
		{
			if (XGameConfigs.instance.achievements[i].type == type)
			{
				return i;
			}
		}
		return 0;
	}

	public void updateUpgradeCarMission()
	{
		updateTask(XGameConfigs.MissionType.UpgradeCar, 1);
		updateAchieve(XGameConfigs.MissionType.UpgradeCar, 1);
	}

	/// <summary>
	/// Sum of the four base stats, for example 40 + 30 + 20 + 10 = 100.
	/// </summary>
	public float getCarBasePerformance(int carIdx)
	{
		float score = 0f;

		XGameConfigs.Car car = XGameConfigs.instance.cars[carIdx];

		score += car.topSpeed;
		score += car.acc;
		score += car.nosSpeed;
		score += car.handle;

		return score;
	}

	/// <summary>
	/// Finds the smallest level from 0 to 29 whose projected score reaches performance, counting
	/// top speed once per level and the other three stats three times. A performance at or below
	/// the base returns 0, and one never reached returns 30.
	/// </summary>
	public int getCarPerformanceLevel(int carIdx, float performance)
	{
		int lv = 0;

		float basePerformance = getCarBasePerformance(carIdx);

		float curPerformance = basePerformance;

		lv = 0;
		for (; lv < 30; lv++)
		{
			curPerformance = basePerformance;

			curPerformance += XGameConfigs.instance.topSpeedPerLevel * lv;
			// With base 100, topSpeedPerLevel 2, accPerLevel 1, nos and handle 0, level 5 gives
			// 100 + 10 + 3 * 1 * 5 = 125.
			curPerformance += 3 * XGameConfigs.instance.accPerLevel * lv;
			curPerformance += 3 * XGameConfigs.instance.nosSpeedPerLevel * lv;
			curPerformance += 3 * XGameConfigs.instance.handlePerLevel * lv;

			if (curPerformance >= performance)
			{
				break;
			}
		}

		return lv;
	}

	#region reward
	public static void getFreeGold()
	{
		// Clears every other pending ad request so only this handler receives the next result.
		removeAllRewardListener();

		RiseSdkListener.OnRewardAdEvent += onFreeGoldSuccess;
		RiseSdk.Instance.ShowRewardAd(100);
	}

	/// <summary>
	/// Each reward handler detaches itself before acting, so one ad result is handled once; on
	/// success this grants 300 gold and restarts the free-coin timer.
	/// </summary>
	private static void onFreeGoldSuccess(bool success, int rewardId)
	{
		RiseSdkListener.OnRewardAdEvent -= onFreeGoldSuccess;
		if (success)
		{
			LocalDB.updateGold(300f);

			LocalDB.startFreeCoinTime();

			MsgFacade.sendMsg(MsgFacade.MsgType.UpdateNums);

			MsgFacade.sendMsg(MsgFacade.MsgType.GetFreeMoneySuccess);
		}
	}

	public static void getFreeDiamond()
	{
		removeAllRewardListener();

		RiseSdkListener.OnRewardAdEvent += onFreeDiamondSuccess;
		RiseSdk.Instance.ShowRewardAd(100);
	}

	/// <summary>
	/// On success grants 2 diamonds, then restarts the free-diamond timer.
	/// </summary>
	private static void onFreeDiamondSuccess(bool success, int rewardId)
	{
		RiseSdkListener.OnRewardAdEvent -= onFreeDiamondSuccess;
		if (success)
		{
			LocalDB.updateDiamond(2);

			LocalDB.startFreeDiamondTime();

			MsgFacade.sendMsg(MsgFacade.MsgType.UpdateNums);

			MsgFacade.sendMsg(MsgFacade.MsgType.GetFreeMoneySuccess);
		}
	}

	public static void getFreeRepair(int carIdx)
	{
		removeAllRewardListener();

		RiseSdkListener.OnRewardAdEvent += onFreeRepairSuccess;
		curFreeRepairCarIdx = carIdx;
		RiseSdk.Instance.ShowRewardAd(100);
	}

	/// <summary>
	/// Grants only when a car was recorded; the index is reset whether or not the ad succeeded.
	/// </summary>
	private static void onFreeRepairSuccess(bool success, int rewardId)
	{
		RiseSdkListener.OnRewardAdEvent -= onFreeRepairSuccess;
		if (success)
		{
			if (curFreeRepairCarIdx >= 0)
			{
				canFreeRepair = false;

				LocalDB.updateFreeRepairCount(1);

				MsgFacade.sendMsg(MsgFacade.MsgType.GetFreeRepairSuccess, curFreeRepairCarIdx);
			}
		}
		curFreeRepairCarIdx = -1;
	}

	public static void getFreeColor(int carIdx, int colorIdx)
	{
		removeAllRewardListener();

		RiseSdkListener.OnRewardAdEvent += onFreeColorSuccess;
		curFreeColorCarIdx = carIdx;
		curFreeColorIdx = colorIdx;
		RiseSdk.Instance.ShowRewardAd(100);
	}

	/// <summary>
	/// Only reports success; this handler grants nothing itself and clears both indices right after
	/// sending the message.
	/// </summary>
	private static void onFreeColorSuccess(bool success, int rewardId)
	{
		RiseSdkListener.OnRewardAdEvent -= onFreeColorSuccess;
		if (success)
		{
			if (curFreeColorCarIdx >= 0 && curFreeColorIdx >= 0)
			{
				MsgFacade.sendMsg(MsgFacade.MsgType.GetFreeColorSuccess);
			}
		}
		curFreeColorCarIdx = -1;
		curFreeColorIdx = -1;
	}

	public static void getFreeWheel(int carIdx, int wheelIdx)
	{
		removeAllRewardListener();

		RiseSdkListener.OnRewardAdEvent += onFreeWheelSuccess;
		curFreeColorCarIdx = carIdx;
		curFreeWheelIdx = wheelIdx;
		RiseSdk.Instance.ShowRewardAd(100);
	}

	/// <summary>
	/// Reads the car index from curFreeColorCarIdx, where getFreeWheel stored it.
	/// </summary>
	private static void onFreeWheelSuccess(bool success, int rewardId)
	{
		RiseSdkListener.OnRewardAdEvent -= onFreeWheelSuccess;
		if (success)
		{
			if (curFreeColorCarIdx >= 0 && curFreeWheelIdx >= 0)
			{
				MsgFacade.sendMsg(MsgFacade.MsgType.GetFreeWheelSuccess);
			}
		}
		curFreeColorCarIdx = -1;
		curFreeWheelIdx = -1;
	}

	public static void getFreeTail(int carIdx, int tailIdx)
	{
		removeAllRewardListener();

		RiseSdkListener.OnRewardAdEvent += onFreeTailSuccess;
		curFreeColorCarIdx = carIdx;
		curFreeTailIdx = tailIdx;
		RiseSdk.Instance.ShowRewardAd(100);
	}

	private static void onFreeTailSuccess(bool success, int rewardId)
	{
		RiseSdkListener.OnRewardAdEvent -= onFreeTailSuccess;
		if (success)
		{
			if (curFreeColorCarIdx >= 0 && curFreeTailIdx >= 0)
			{
				MsgFacade.sendMsg(MsgFacade.MsgType.GetFreeTailSuccess);
			}
		}
		curFreeColorCarIdx = -1;
		curFreeTailIdx = -1;
	}

	public static void getFreeTrialCar(int carIdx)
	{
		removeAllRewardListener();

		RiseSdkListener.OnRewardAdEvent += onFreeTrialCarSuccess;
		curFreeTrialCarIdx = carIdx;
		RiseSdk.Instance.ShowRewardAd(100);
	}

	private static void onFreeTrialCarSuccess(bool success, int rewardId)
	{
		RiseSdkListener.OnRewardAdEvent -= onFreeTrialCarSuccess;
		if (success)
		{
			if (curFreeTrialCarIdx >= 0)
			{
				MsgFacade.sendMsg(MsgFacade.MsgType.GetFreeTrialCarSuccess);
			}
		}
		curFreeTrialCarIdx = -1;
	}
	#endregion

	/// <summary>
	/// Resets every pending target to -1 and detaches all seven reward handlers; detaching a
	/// handler that is not attached has no effect.
	/// </summary>
	public static void removeAllRewardListener()
	{
		curFreeRepairCarIdx = -1;
		curFreeColorCarIdx = -1;
		curFreeColorIdx = -1;
		curFreeTrialCarIdx = -1;
		curFreeWheelIdx = -1;
		curFreeTailIdx = -1;

		RiseSdkListener.OnRewardAdEvent -= onFreeGoldSuccess;
		RiseSdkListener.OnRewardAdEvent -= onFreeDiamondSuccess;
		RiseSdkListener.OnRewardAdEvent -= onFreeRepairSuccess;
		RiseSdkListener.OnRewardAdEvent -= onFreeColorSuccess;
		RiseSdkListener.OnRewardAdEvent -= onFreeWheelSuccess;
		RiseSdkListener.OnRewardAdEvent -= onFreeTrialCarSuccess;
		RiseSdkListener.OnRewardAdEvent -= onFreeTailSuccess;
	}

	#region
	public static void submitDriverName(string nameStr)
	{
		LocalDB.updateDriverName(nameStr);
	}
	#endregion

	public static void getCDKeyReward(string key)
	{
	}

	/// <summary>
	/// On success grants 20 diamonds and 10000 gold; on failure nothing is granted.
	/// </summary>
	private static void cdKeyResult(bool state)
	{
		if (state)
		{
			LocalDB.updateDiamond(20);
			LocalDB.updateGold(10000);
		}
		else
		{
			//cdKey错误!
		}
	}

	/// <summary>
	/// True only for one or more ASCII letters or digits; an empty string or one with spaces gives
	/// false, and null throws.
	/// </summary>
	public static bool IsNumAndEnCh(string input)
	{
		string pattern = @"^[A-Za-z0-9]+$";
		Regex reg = new Regex(pattern);

		return reg.IsMatch(input);
	}

	/// <summary>
	/// The loaded data string is ignored here; listeners only receive GetExtraDataSuccess.
	/// </summary>
	private void parseExtraData()
	{
		LocalDB.initExtraData(delegate(string data) {
			MsgFacade.sendMsg(MsgFacade.MsgType.GetExtraDataSuccess);
		});

	}
}
