using System;
using UnityEngine;

/// <summary>
/// The player's saved state. Each update writes its PlayerPrefs key at once and save() writes the
/// file. Money is held salted: gold and diamond read as the amount plus -928746f.
/// </summary>
public static class LocalDB
{
	public enum ControlMode
	{
		Tilt,
		Touch
	}

	public enum UpStateCar
	{
		COLOR,
		WHEEL,
		TAIL
	}

	private const float salt = -928746f;

	// Cars given by the shop's five gift packs (billing 7, 8, 11, 12, 13); a pack is offered while
	// one of its cars is still locked.
	private static readonly int[][] giftCars = { new[] { 7 }, new[] { 14, 15, 16 }, new[] { 5, 6, 7 }, new[] { 9, 10 }, new[] { 12, 13 } };

	public static float gold;
	public static float diamond;
	public static int vipLv;
	// Both may be set by callers directly; save() stores them (the car only when it is owned).
	public static int curCarIdx;
	public static bool hasForceGuide;

	public static bool hasFreeAd;
	public static int freeCoinCount;
	public static int freeRepairCount;
	public static float musicVolume;
	public static float soundVolume;
	public static bool musicOn;
	public static bool soundOn;
	public static bool blurState;
	public static bool shockState;
	public static ControlMode controlMode;
	public static int totalStar;
	// Sum of the best times of all races, in milliseconds.
	public static int totalBestScore;
	public static string lastPlaySubLv;
	public static int lastPlayBigLv;
	public static string localRankData;

	public static bool isNewDay;
	public static bool isNewUpdatedVersion;
	public static int loginDay;
	public static bool hasLoginReward;
	public static bool extraDataGetted;

	public static void init()
	{
		gold = PlayerPrefs.GetFloat("gold", salt);
		diamond = PlayerPrefs.GetFloat("diamond", salt);
		vipLv = PlayerPrefs.GetInt("vipLv", -1);
		curCarIdx = PlayerPrefs.GetInt("curCarIdx", 0);
		hasForceGuide = getBool("forceGuide", true);
		hasFreeAd = getBool("freeAd", false);
		freeCoinCount = PlayerPrefs.GetInt("freeCoinCount", 0);
		freeRepairCount = PlayerPrefs.GetInt("freeRepairCount", 0);
		musicVolume = PlayerPrefs.GetFloat("musicVolume", 1f);
		soundVolume = PlayerPrefs.GetFloat("soundVolume", 1f);
		musicOn = getBool("musicOn", true);
		soundOn = getBool("soundOn", true);
		blurState = getBool("blur", true);
		shockState = getBool("shock", true);
		controlMode = (ControlMode)PlayerPrefs.GetInt("controlMode", (int)ControlMode.Touch);
		totalStar = PlayerPrefs.GetInt("totalStar", 0);
		totalBestScore = PlayerPrefs.GetInt("totalBestScore", 0);
		lastPlaySubLv = PlayerPrefs.GetString("lastPlaySubLv", string.Empty);
		lastPlayBigLv = PlayerPrefs.GetInt("lastPlayBigLv", -1);
		localRankData = PlayerPrefs.HasKey("localRankData") ? PlayerPrefs.GetString("localRankData") : null;
		isNewUpdatedVersion = PlayerPrefs.GetString("version", string.Empty) != Application.version;

		int today = (int)(DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay);
		int lastDay = PlayerPrefs.GetInt("lastDay", 0);
		loginDay = PlayerPrefs.GetInt("loginDay", 0);
		isNewDay = lastDay != today;
		if (isNewDay)
		{
			// Consecutive days count 1..7 and then start a new week; a missed day starts again at 1.
			loginDay = (lastDay == today - 1 && loginDay < 7) ? loginDay + 1 : 1;
			PlayerPrefs.SetInt("lastDay", today);
			PlayerPrefs.SetInt("loginDay", loginDay);
			setBool("loginReward", true);
		}
		hasLoginReward = getBool("loginReward", false);
	}

	public static void save()
	{
		// a car on a test drive is never kept as the player's car
		if (isCarUnlocked(curCarIdx))
			PlayerPrefs.SetInt("curCarIdx", curCarIdx);
		setBool("forceGuide", hasForceGuide);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Marks the extra data as got and hands on what is stored; no server is asked.
	/// </summary>
	public static void initExtraData(Action<string> callback)
	{
		extraDataGetted = true;
		if (callback != null)
		{
			callback(PlayerPrefs.GetString("extraData", string.Empty));
		}
	}

	#region money and vip
	public static void updateGold(float num)
	{
		gold += num;
		PlayerPrefs.SetFloat("gold", gold);
	}

	public static void updateDiamond(float num)
	{
		diamond += num;
		PlayerPrefs.SetFloat("diamond", diamond);
	}

	public static void updateVipLevel(int lv)
	{
		vipLv = lv;
		PlayerPrefs.SetInt("vipLv", vipLv);
	}

	public static void updateFreeAd(bool state)
	{
		hasFreeAd = state;
		setBool("freeAd", state);
	}

	public static bool getCarGiftState(int idx)
	{
		foreach (int car in giftCars[idx])
		{
			if (!isCarUnlocked(car))
			{
				return true;
			}
		}
		return false;
	}
	#endregion

	#region free coin, diamond and repair
	/// <summary>
	/// Seconds since 1970 on the local clock, as ShopDlg, FreeCoinDlg and MaintainDlg count them.
	/// </summary>
	private static long now()
	{
		return (DateTime.Now.Ticks - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0)).Ticks) / 10000000;
	}

	public static void startFreeCoinTime()
	{
		setLong("freeCoinTime", now());
		freeCoinCount++;
		PlayerPrefs.SetInt("freeCoinCount", freeCoinCount);
	}

	public static long getFreeCoinStartTime()
	{
		return getLong("freeCoinTime");
	}

	public static void startFreeDiamondTime()
	{
		setLong("freeDiamondTime", now());
	}

	public static long getFreeDiamondStartTime()
	{
		return getLong("freeDiamondTime");
	}

	public static void updateFreeRepairCount(int num)
	{
		freeRepairCount += num;
		PlayerPrefs.SetInt("freeRepairCount", freeRepairCount);
	}
	#endregion

	#region cars
	public static bool isCarUnlocked(int carIdx)
	{
		return carIdx == 0 || getBool("car" + carIdx, false);
	}

	public static void updateCarUnlocked(int carIdx, bool state)
	{
		setBool("car" + carIdx, state);
	}

	public static int getCarTopSpeedLevel(int carIdx) { return PlayerPrefs.GetInt("carTop" + carIdx, 0); }
	public static int getCarAccLevel(int carIdx) { return PlayerPrefs.GetInt("carAcc" + carIdx, 0); }
	public static int getCarNosSpeedLevel(int carIdx) { return PlayerPrefs.GetInt("carNos" + carIdx, 0); }
	public static int getCarHandleLevel(int carIdx) { return PlayerPrefs.GetInt("carHandle" + carIdx, 0); }
	public static void updateCarTopSpeedLevel(int carIdx, int lv) { PlayerPrefs.SetInt("carTop" + carIdx, lv); }
	public static void updateCarAccLevel(int carIdx, int lv) { PlayerPrefs.SetInt("carAcc" + carIdx, lv); }
	public static void updateCarNosSpeedLevel(int carIdx, int lv) { PlayerPrefs.SetInt("carNos" + carIdx, lv); }
	public static void updateCarHandleLevel(int carIdx, int lv) { PlayerPrefs.SetInt("carHandle" + carIdx, lv); }

	public static bool isCarFullLv(int carIdx)
	{
		return getBool("carFull" + carIdx, false);
	}

	public static void updateCarFullLv(int carIdx, bool state)
	{
		setBool("carFull" + carIdx, state);
	}

	/// <summary>
	/// Colour -1 means the car's own colour (0..8 a paint of XGlobal.carColors, above 9 the decal);
	/// wheel and tail 0 are the standard ones.
	/// </summary>
	public static int getCarCurSTATE(int carIdx, UpStateCar state)
	{
		return PlayerPrefs.GetInt("carState" + state + carIdx, state == UpStateCar.COLOR ? -1 : 0);
	}

	public static int getCarReducedMaintainNum(int carIdx)
	{
		return PlayerPrefs.GetInt("maintain" + carIdx, 0);
	}

	/// <summary>
	/// Keeps the wear within 0..MAX_MAINTAIN_NUM; a car repaired to 0 has no running repair left.
	/// </summary>
	public static void updateCarReducedMaintainNum(int carIdx, int num)
	{
		int value = Mathf.Clamp(getCarReducedMaintainNum(carIdx) + num, 0, XGlobal.XReadOnly.MAX_MAINTAIN_NUM);
		PlayerPrefs.SetInt("maintain" + carIdx, value);
		if (value == 0)
		{
			setLong("maintainTime" + carIdx, 0);
		}
	}

	public static void startMaintainCar(int carIdx)
	{
		setLong("maintainTime" + carIdx, now());
	}

	public static long getCarStartMaintainTime(int carIdx)
	{
		return getLong("maintainTime" + carIdx);
	}

	/// <summary>
	/// The repair bar's value kept by car name while its dialog is closed; -1 when none.
	/// </summary>
	public static float getcurCarrepairvalue(string carName)
	{
		return PlayerPrefs.GetFloat("repair" + carName, -1f);
	}

	public static void updatecurCarrepairvalue(string carName, float value)
	{
		PlayerPrefs.SetFloat("repair" + carName, value);
	}
	#endregion

	#region levels
	public static bool isBigLevelUnlocked(int bigLv)
	{
		return bigLv == 0 || getBool("bigUnlock" + bigLv, false) || totalStar >= XGameConfigs.instance.matchLevels[bigLv].unlockStarNum;
	}

	public static void updateBigLevelUnlocked(int bigLv, bool state)
	{
		setBool("bigUnlock" + bigLv, state);
	}

	public static bool isBigLevelForceUnlocked(int bigLv)
	{
		return getBool("bigForce" + bigLv, false);
	}

	public static void updateBigLevelForceUnlocked(int bigLv, bool state)
	{
		setBool("bigForce" + bigLv, state);
	}

	public static int getCurMaxBigLv()
	{
		for (int i = XGameConfigs.instance.matchLevels.Length - 1; i > 0; i--)
		{
			if (isBigLevelUnlocked(i))
			{
				return i;
			}
		}
		return 0;
	}

	public static int getBigLevelStar(int bigLv)
	{
		return PlayerPrefs.GetInt("bigStar" + bigLv, 0);
	}

	public static int getSubLevelStar(int bigLv, int subLv)
	{
		return PlayerPrefs.GetInt("star" + bigLv + "_" + subLv, 0);
	}

	/// <summary>
	/// Keeps the best star count; the level's and the total star sums move by the gain.
	/// </summary>
	public static void updateSubLevelStar(int bigLv, int subLv, int star)
	{
		int gain = star - getSubLevelStar(bigLv, subLv);
		if (gain <= 0)
		{
			return;
		}
		PlayerPrefs.SetInt("star" + bigLv + "_" + subLv, star);
		PlayerPrefs.SetInt("bigStar" + bigLv, getBigLevelStar(bigLv) + gain);
		totalStar += gain;
		PlayerPrefs.SetInt("totalStar", totalStar);
	}

	/// <summary>
	/// Best time in seconds, 0 while the race has never been finished.
	/// </summary>
	public static float getLevelBestTime(int bigLv, int subLv)
	{
		return PlayerPrefs.GetFloat("best" + bigLv + "_" + subLv, 0f);
	}

	public static void updateLevelBestTime(int bigLv, int subLv, float time)
	{
		float old = getLevelBestTime(bigLv, subLv);
		if (old > 0f && old <= time)
		{
			return;
		}
		PlayerPrefs.SetFloat("best" + bigLv + "_" + subLv, time);
		totalBestScore += (int)(time * 1000) - (int)(old * 1000);
		PlayerPrefs.SetInt("totalBestScore", totalBestScore);
	}

	/// <summary>
	/// Stored as the level number followed by the race index, e.g. level 2 race 3 is "23".
	/// </summary>
	public static void updateLastPlaySubLv(int bigLv, int subLv)
	{
		lastPlaySubLv = bigLv + "" + subLv;
		PlayerPrefs.SetString("lastPlaySubLv", lastPlaySubLv);
	}

	public static void updateLastPlayBigLv(int bigLv)
	{
		lastPlayBigLv = bigLv;
		PlayerPrefs.SetInt("lastPlayBigLv", bigLv);
	}
	#endregion

	#region missions and login reward
	private static string missionKey(XGameConfigs.MissionType type, MissionDlg.ContentType contentType, int id)
	{
		return (int)contentType + "_" + (int)type + "_" + id;
	}

	public static int getMissionProgress(XGameConfigs.MissionType type, MissionDlg.ContentType contentType, int id)
	{
		return PlayerPrefs.GetInt("mission" + missionKey(type, contentType, id), 0);
	}

	/// <summary>
	/// Adds num; progress never goes below 0, so a large negative num resets it.
	/// </summary>
	public static void updateMissionProgress(XGameConfigs.MissionType type, MissionDlg.ContentType contentType, int id, int num)
	{
		PlayerPrefs.SetInt("mission" + missionKey(type, contentType, id), Mathf.Max(0, getMissionProgress(type, contentType, id) + num));
	}

	public static bool isMissionRewardGetted(XGameConfigs.MissionType type, MissionDlg.ContentType contentType, int id)
	{
		return getBool("missionReward" + missionKey(type, contentType, id), false);
	}

	public static void updateMissionRewardGetted(XGameConfigs.MissionType type, MissionDlg.ContentType contentType, int id, bool state)
	{
		setBool("missionReward" + missionKey(type, contentType, id), state);
	}

	public static void setDayTaskIdx(string idxes)
	{
		PlayerPrefs.SetString("dayTasks", idxes);
	}

	public static string getDayTaskIdx()
	{
		return PlayerPrefs.GetString("dayTasks", "0,1,2,3");
	}

	public static void updateLoginReward(bool state)
	{
		hasLoginReward = state;
		setBool("loginReward", state);
	}

	/// <summary>
	/// Whether the day's reward given was the car itself (not its fallback).
	/// </summary>
	public static bool loginRewardCar(int dayIdx)
	{
		return getBool("loginCar" + dayIdx, false);
	}

	public static void updateLoginRewardCar(int dayIdx, bool state)
	{
		setBool("loginCar" + dayIdx, state);
	}

	public static void updateNewUpdatedVersion(bool state)
	{
		isNewUpdatedVersion = state;
		PlayerPrefs.SetString("version", state ? string.Empty : Application.version);
	}
	#endregion

	#region settings and player
	public static void updateMusicVol(float value)
	{
		musicVolume = value;
		musicOn = value > 0f;
	}

	public static void updateSoundVol(float value)
	{
		soundVolume = value;
		soundOn = value > 0f;
	}

	public static void saveAudioSet()
	{
		PlayerPrefs.SetFloat("musicVolume", musicVolume);
		PlayerPrefs.SetFloat("soundVolume", soundVolume);
		setBool("musicOn", musicOn);
		setBool("soundOn", soundOn);
	}

	public static void updateBlurState(bool state)
	{
		blurState = state;
		setBool("blur", state);
	}

	public static void updateShockState(bool state)
	{
		shockState = state;
		setBool("shock", state);
	}

	public static bool isHighQuality()
	{
		return getBool("highQuality", true);
	}

	public static void updateHighQuality(bool state)
	{
		setBool("highQuality", state);
	}

	public static void updateControlMode(ControlMode mode)
	{
		controlMode = mode;
		PlayerPrefs.SetInt("controlMode", (int)mode);
	}

	public static void updatePlayerRated(bool state)
	{
		setBool("rated", state);
	}

	public static string getDriverName()
	{
		string name = PlayerPrefs.GetString("driverName", string.Empty);
		return name == string.Empty ? XGlobal.XReadOnly.DEFAULT_PLAYER_NAME : name;
	}

	public static void updateDriverName(string name)
	{
		PlayerPrefs.SetString("driverName", name);
	}

	public static void updateLocalRankData(string json)
	{
		localRankData = json;
		PlayerPrefs.SetString("localRankData", json);
	}
	#endregion

	private static bool getBool(string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	private static void setBool(string key, bool state)
	{
		PlayerPrefs.SetInt(key, state ? 1 : 0);
	}

	// PlayerPrefs has no long; seconds since 1970 are kept as text.
	private static long getLong(string key)
	{
		return long.Parse(PlayerPrefs.GetString(key, "0"));
	}

	private static void setLong(string key, long value)
	{
		PlayerPrefs.SetString(key, value.ToString());
	}
}
