using System;
using EngineHost;
using UnityEngine;
using Xunit;

/// <summary>
/// LocalDB, XUser, AudioPlayer, DelayInvoke, XUtils.Tools, AnimatorControler and the name and tip
/// data, through the game's classes that rest on them.
/// </summary>
public class ServicesTests
{
	const float salt = -928746f;

	static XGameConfigs configs()
	{
		XGameConfigs cfg = new GameObject("Configs").AddComponent<XGameConfigs>();
		cfg.dailyTasks = new XGameConfigs.MissionSet[6];
		cfg.achievements = new XGameConfigs.MissionSet[0];
		cfg.matchLevels = new XGameConfigs.MatchLevel[3];
		int[] unlockStars = { 0, 3, 10 };
		for (int i = 0; i < 3; i++)
		{
			cfg.matchLevels[i] = new XGameConfigs.MatchLevel { unlockStarNum = unlockStars[i], matches = new XGameConfigs.Match[2] };
		}
		cfg.cars = new System.Collections.Generic.List<XGameConfigs.Car> {
			new XGameConfigs.Car { name = "Car0", topSpeed = 200, acc = 6, nosSpeed = 10, handle = 20, color = Color.red, carRangeId = XGameConfigs.CarRange.C },
			new XGameConfigs.Car { name = "Car1", topSpeed = 250, acc = 5, nosSpeed = 12, handle = 25 } };
		return cfg;
	}

	[Fact]
	public void bootPicksTheDaysTasksOnceAndLoadsNames()
	{
		TestGame.fresh();
		configs();
		XGlobal g = new GameObject("Global").AddComponent<XGlobal>();
		Assert.Equal(0, g.taskIdxes[0]);
		Assert.Equal(1, g.taskIdxes[1]);
		Assert.InRange(g.taskIdxes[2], 2, 5);
		Assert.InRange(g.taskIdxes[3], 2, 5);
		Assert.NotEqual(g.taskIdxes[2], g.taskIdxes[3]);
		Assert.Equal(string.Join(",", g.taskIdxes), LocalDB.getDayTaskIdx());
		Assert.False(LocalDB.isNewUpdatedVersion);
		Assert.Matches("^[A-Z][a-z]+ [A-Z][a-z]+$", g.generateRacerName());
		Assert.EndsWith(".", g.generateTips());
		Host.frame();
		Assert.True(LocalDB.extraDataGetted);

		// A second start on the same day keeps the stored tasks.
		LocalDB.setDayTaskIdx("0,1,5,4");
		XGlobal.instance = null;
		g = new GameObject("Global2").AddComponent<XGlobal>();
		Assert.Equal(new[] { 0, 1, 5, 4 }, g.taskIdxes);
	}

	[Fact]
	public void freeGoldGrantSurvivesSaveAndInit()
	{
		TestGame.fresh();
		LocalDB.init();
		XGlobal.getFreeGold();
		LocalDB.save();
		LocalDB.init();
		Assert.Equal(300f, LocalDB.gold - salt);
		// Same local 1970 clock as FreeCoinDlg: the 120 s cooldown has just begun.
		long ct = (DateTime.Now.Ticks - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0)).Ticks) / 10000000;
		Assert.InRange(ct - LocalDB.getFreeCoinStartTime(), 0, 2);
		Assert.Equal(1, LocalDB.freeCoinCount);
	}

	[Fact]
	public void settingDialogKeepsItsValuesAndSetsTheMusic()
	{
		TestGame.fresh();
		LocalDB.init();
		AudioPlayer audio = new GameObject("Audio").AddComponent<AudioPlayer>();
		SettingDlg dlg = null;
		Host.build(() => dlg = new GameObject("Setting").AddComponent<SettingDlg>());
		dlg.show();
		Assert.Equal(1f, dlg.musicSlider.value);
		Assert.True(dlg.highQualityToggle.isOn);
		dlg.musicValueChange(0.25f);
		dlg.shockValueChange(false);
		dlg.mediumQualityValueChange(true);
		dlg.hide();
		Assert.Equal(0.25f, audio.GetComponent<AudioSource>().volume);

		LocalDB.init();
		dlg.show();
		Assert.Equal(0.25f, dlg.musicSlider.value);
		Assert.False(dlg.shockToggle.isOn);
		Assert.True(dlg.mediumQualityToggle.isOn);
	}

	[Fact]
	public void newPlayerStartsSaltedWithCarAndLevelZeroAndTheGuide()
	{
		TestGame.fresh();
		configs();
		LocalDB.init();
		Assert.Equal(salt, LocalDB.gold);
		Assert.Equal(salt, LocalDB.diamond);
		LocalDB.updateDiamond(40);
		Assert.Equal(40f, LocalDB.diamond - salt);
		Assert.Equal(-1, LocalDB.vipLv);
		Assert.True(LocalDB.hasForceGuide);
		Assert.True(LocalDB.isNewDay && LocalDB.isNewUpdatedVersion && LocalDB.hasLoginReward);
		Assert.Equal(1, LocalDB.loginDay);
		Assert.True(LocalDB.isCarUnlocked(0));
		Assert.False(LocalDB.isCarUnlocked(1));
		Assert.True(LocalDB.isBigLevelUnlocked(0));
		Assert.Null(LocalDB.localRankData);
		Assert.Equal(XGlobal.XReadOnly.DEFAULT_PLAYER_NAME, LocalDB.getDriverName());
	}

	[Fact]
	public void missionProgressAndWearStayInTheirRanges()
	{
		TestGame.fresh();
		LocalDB.init();
		XGameConfigs.MissionType t = XGameConfigs.MissionType.Classic;
		LocalDB.updateMissionProgress(t, MissionDlg.ContentType.Task, 2, 3);
		LocalDB.updateMissionProgress(t, MissionDlg.ContentType.Task, 2, -999);
		Assert.Equal(0, LocalDB.getMissionProgress(t, MissionDlg.ContentType.Task, 2));
		LocalDB.updateMissionProgress(t, MissionDlg.ContentType.Task, 2, 2);
		Assert.Equal(2, LocalDB.getMissionProgress(t, MissionDlg.ContentType.Task, 2));
		Assert.Equal(0, LocalDB.getMissionProgress(t, MissionDlg.ContentType.Achieve, 2));

		LocalDB.updateCarReducedMaintainNum(1, 70);
		LocalDB.updateCarReducedMaintainNum(1, 70);
		Assert.Equal(XGlobal.XReadOnly.MAX_MAINTAIN_NUM, LocalDB.getCarReducedMaintainNum(1));
		LocalDB.startMaintainCar(1);
		Assert.True(LocalDB.getCarStartMaintainTime(1) > 0);
		LocalDB.updateCarReducedMaintainNum(1, -100);
		Assert.Equal(0, LocalDB.getCarReducedMaintainNum(1));
		Assert.Equal(0, LocalDB.getCarStartMaintainTime(1));
	}

	[Fact]
	public void starsAndTimesKeepTheBestAndStarsOpenLevels()
	{
		TestGame.fresh();
		configs();
		LocalDB.init();
		Assert.False(LocalDB.isBigLevelUnlocked(1));
		LocalDB.updateSubLevelStar(0, 0, 2);
		LocalDB.updateSubLevelStar(0, 0, 1);
		Assert.Equal(2, LocalDB.getSubLevelStar(0, 0));
		LocalDB.updateSubLevelStar(0, 1, 1);
		Assert.Equal(3, LocalDB.getBigLevelStar(0));
		Assert.Equal(3, LocalDB.totalStar);
		Assert.True(LocalDB.isBigLevelUnlocked(1));
		Assert.False(LocalDB.isBigLevelUnlocked(2));
		Assert.Equal(1, LocalDB.getCurMaxBigLv());

		// A bought level opens without its stars.
		LocalDB.updateBigLevelUnlocked(2, true);
		Assert.Equal(2, LocalDB.getCurMaxBigLv());

		LocalDB.updateLevelBestTime(0, 0, 80f);
		LocalDB.updateLevelBestTime(0, 0, 90f);
		Assert.Equal(80f, LocalDB.getLevelBestTime(0, 0));
		LocalDB.updateLevelBestTime(0, 0, 70.5f);
		LocalDB.updateLevelBestTime(0, 1, 60f);
		Assert.Equal(70.5f, LocalDB.getLevelBestTime(0, 0));
		Assert.Equal(130500, LocalDB.totalBestScore);
	}

	[Theory]
	[InlineData(0, 3, false, 3)]
	[InlineData(1, 3, true, 4)]
	[InlineData(1, 7, true, 1)]
	[InlineData(3, 5, true, 1)]
	public void loginDayCountsConsecutiveDaysOfSeven(int daysAgo, int lastLoginDay, bool newDay, int loginDay)
	{
		TestGame.fresh();
		LocalDB.init();
		LocalDB.updateLoginReward(false);
		int today = (int)(DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay);
		PlayerPrefs.SetInt("lastDay", today - daysAgo);
		PlayerPrefs.SetInt("loginDay", lastLoginDay);
		LocalDB.init();
		Assert.Equal(newDay, LocalDB.isNewDay);
		Assert.Equal(newDay, LocalDB.hasLoginReward);
		Assert.Equal(loginDay, LocalDB.loginDay);
	}

	[Theory]
	[InlineData(false, 83450, "01:23:45")]
	[InlineData(true, 3723000, "01:02:03")]
	public void timesAreFormatted(bool hours, int ms, string text)
	{
		Assert.Equal(text, hours ? XUtils.Tools.convertToHourTime(ms) : XUtils.Tools.convertToMinuteTime(ms));
	}

	[Fact]
	public void playerCarDataAddsUpgradeStepsAndPaint()
	{
		TestGame.fresh();
		XGameConfigs cfg = configs();
		XGlobal g = new GameObject("Global").AddComponent<XGlobal>();
		g.carColors = new[] { Color.blue };
		LocalDB.updateCarTopSpeedLevel(0, 2);
		LocalDB.updateCarAccLevel(0, 3);
		XUser.CarData data = XUser.instance.GetCarData(0);
		Assert.Equal(200 + 2 * cfg.topSpeedPerLevel, data.TopSpeed);
		Assert.Equal(6 + 3 * cfg.accPerLevel, data.Acc, 4);
		Assert.Equal(XGameConfigs.CarRange.C, data.carRange);
		Assert.Equal(Color.red, data.color);
		data = new XUser.CarData(new XGameConfigs.Racer { carIndex = 1, handleLevel = 5, carColor = Color.green });
		Assert.Equal(25 + 5 * cfg.handlePerLevel, data.Handle, 4);
		Assert.Equal("Car1", data.carName);
		Assert.Equal(Color.green, data.color);
	}

	[Fact]
	public void popupCallbacksWaitForTheirAnimationsEvenWhenPaused()
	{
		TestGame.fresh();
		BasePopupUI dlg = new GameObject("Popup").AddComponent<BasePopupUI>();
		GameObject part = new GameObject("Part");
		part.transform.SetParent(dlg.transform, false);
		AnimatorControler anim = part.AddComponent<AnimatorControler>();
		anim.进场动画延时 = 0.2f;
		anim.出场动画延时 = 0f;
		Time.timeScale = 0f;
		bool shown = false, hidden = false;
		dlg.show(() => shown = true);
		Host.step(0.3f);
		Assert.False(shown);
		Host.step(0.4f);
		Assert.True(shown);
		dlg.hide(() => hidden = true);
		Host.step(0.5f);
		Assert.True(hidden);
		Assert.False(dlg.gameObject.activeSelf);
	}

	[Fact]
	public void delayDoRunsAfterASceneLoad()
	{
		TestGame.fresh();
		Host.registerScene("Next", () => { });
		bool done = false;
		DelayInvoke.delayDo(() => done = true, 0.5f);
		Host.loadScene("Next");
		Host.step(0.3f);
		Assert.False(done);
		Host.step(0.4f);
		Assert.True(done);
	}
}
