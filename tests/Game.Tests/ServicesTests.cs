/*
 * Checks the stored rules directly after TestGame.fresh with LocalDB.init, or after a full boot.
 * It covers mission progress and car wear held in their ranges, the best stars and times kept per
 * sub-level, the star count that opens the next big level, and the login-day streak. It also
 * checks car data built from configs plus upgrade levels. The last two facts check that popup
 * callbacks wait out AnimatorControler delays under a timeScale of 0, and that DelayInvoke still
 * fires across a scene load.
 */
using System;
using EngineHost;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of LocalDB, XUser, DelayInvoke and the popups' AnimatorControler that the jobs rest on.
/// </summary>
public class ServicesTests
{
	[Fact]
	public void missionProgressAndWearStayInTheirRanges()
	{
		TestGame.fresh();
		LocalDB.init();
		XGameConfigs.MissionType t = XGameConfigs.MissionType.Classic;
		LocalDB.updateMissionProgress(t, MissionDlg.ContentType.Task, 2, 3);
		LocalDB.updateMissionProgress(t, MissionDlg.ContentType.Task, 2, -999);
		// Progress that would go below zero ends at 0.
		Assert.Equal(0, LocalDB.getMissionProgress(t, MissionDlg.ContentType.Task, 2));
		LocalDB.updateMissionProgress(t, MissionDlg.ContentType.Task, 2, 2);
		Assert.Equal(2, LocalDB.getMissionProgress(t, MissionDlg.ContentType.Task, 2));
		// Task and Achieve progress are stored apart, even for the same type and index.
		Assert.Equal(0, LocalDB.getMissionProgress(t, MissionDlg.ContentType.Achieve, 2));

		LocalDB.updateCarReducedMaintainNum(1, 70);
		LocalDB.updateCarReducedMaintainNum(1, 70);
		// Two updates of 70 end at MAX_MAINTAIN_NUM, which caps the wear.
		Assert.Equal(XGlobal.XReadOnly.MAX_MAINTAIN_NUM, LocalDB.getCarReducedMaintainNum(1));
		LocalDB.startMaintainCar(1);
		Assert.True(LocalDB.getCarStartMaintainTime(1) > 0);
		LocalDB.updateCarReducedMaintainNum(1, -100);
		// Wear driven below zero ends at 0, and this also clears the repair start time.
		Assert.Equal(0, LocalDB.getCarReducedMaintainNum(1));
		Assert.Equal(0, LocalDB.getCarStartMaintainTime(1));
	}

	[Fact]
	public void starsAndTimesKeepTheBestAndStarsOpenLevels()
	{
		TestGame.boot();
		LocalDB.updateSubLevelStar(0, 0, 2);
		// A lower star count does not replace a higher one.
		LocalDB.updateSubLevelStar(0, 0, 1);
		Assert.Equal(2, LocalDB.getSubLevelStar(0, 0));
		LocalDB.updateSubLevelStar(0, 1, 3);
		LocalDB.updateSubLevelStar(0, 2, 3);
		// 2 + 3 + 3 = 8 stars in big level 0, and that is also the total.
		Assert.Equal(8, LocalDB.getBigLevelStar(0));
		Assert.Equal(8, LocalDB.totalStar);
		Assert.False(LocalDB.isBigLevelUnlocked(1));
		Assert.Equal(0, LocalDB.getCurMaxBigLv());
		// The desert opens at 9 stars.
		LocalDB.updateSubLevelStar(0, 3, 1);
		Assert.True(LocalDB.isBigLevelUnlocked(1));
		Assert.Equal(1, LocalDB.getCurMaxBigLv());

		LocalDB.updateLevelBestTime(0, 0, 80f);
		LocalDB.updateLevelBestTime(0, 0, 90f);
		Assert.Equal(80f, LocalDB.getLevelBestTime(0, 0));
		LocalDB.updateLevelBestTime(0, 0, 70.5f);
		LocalDB.updateLevelBestTime(0, 1, 60f);
		Assert.Equal(70.5f, LocalDB.getLevelBestTime(0, 0));
		// The best times 70.5 + 60 = 130.5 s add up to 130500.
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
		// Today counted in whole days, the unit the "lastDay" key is given in here.
		int today = (int)(DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay);
		PlayerPrefs.SetInt("lastDay", today - daysAgo);
		PlayerPrefs.SetInt("loginDay", lastLoginDay);
		// The second init reads the planted day and streak. A one-day gap extends the streak, a
		// streak of 7 starts over at 1, a longer gap resets it to 1, and the same day leaves it
		// and the reward unchanged.
		LocalDB.init();
		Assert.Equal(newDay, LocalDB.isNewDay);
		Assert.Equal(newDay, LocalDB.hasLoginReward);
		Assert.Equal(loginDay, LocalDB.loginDay);
	}

	[Fact]
	public void playerCarDataAddsTheUpgradeStepsAndKeepsTheCarsOwnColourUnpainted()
	{
		TestGame.boot();
		XGameConfigs cfg = XGameConfigs.instance;
		LocalDB.updateCarTopSpeedLevel(0, 2);
		LocalDB.updateCarAccLevel(0, 3);
		XUser.CarData data = XUser.instance.GetCarData(0);
		// Each upgrade level adds its per-level step, and range and colour come straight from the
		// car's config.
		Assert.Equal(cfg.cars[0].topSpeed + 2 * cfg.topSpeedPerLevel, data.TopSpeed);
		Assert.Equal(cfg.cars[0].acc + 3 * cfg.accPerLevel, data.Acc, 4);
		Assert.Equal(cfg.cars[0].carRangeId, data.carRange);
		Assert.Equal(cfg.cars[0].color, data.color);
	}

	[Fact]
	public void popupCallbacksWaitForTheirAnimationsEvenWhenPaused()
	{
		TestGame.fresh();
		BasePopupUI dlg = new GameObject("Popup").AddComponent<BasePopupUI>();
		GameObject part = new GameObject("Part");
		part.transform.SetParent(dlg.transform, false);
		AnimatorControler anim = part.AddComponent<AnimatorControler>();
		// The part gets delays of 0.2 s and 0 s.
		anim.进场动画延时 = 0.2f;
		anim.出场动画延时 = 0f;
		// With time stopped, shown still arrives between 0.3 and 0.7 s, so the wait cannot be
		// running on scaled time.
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
		// hide runs its callback and also deactivates the popup.
		Assert.False(dlg.gameObject.activeSelf);
	}

	[Fact]
	public void delayDoRunsAfterASceneLoad()
	{
		TestGame.fresh();
		// An empty scene is registered only so the async load has something to load.
		Host.registerScene("Next", () => { });
		bool done = false;
		DelayInvoke.delayDo(() => done = true, 0.5f);
		Application.LoadLevelAsync("Next");
		Host.step(0.3f);
		Assert.False(done);
		Host.step(0.4f);
		// The 0.5 s delay set before the load still fires after it.
		Assert.True(done);
	}
}
