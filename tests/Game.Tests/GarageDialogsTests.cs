using System.Collections.Generic;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GarageTests;
using static TestGame;
using M = MsgFacade.MsgType;

/// <summary>
/// The garage's dialogs on the host's Garage scene, from the settings and level choice to the tips.
/// </summary>
public class GarageDialogsTests
{
	/// <summary>
	/// The dialog marks whether the chosen match can be raced through this button's interactable
	/// flag, so the facts read the flag and do not click.
	/// </summary>
	static bool raceNowOn(UISelectMatch sm)
	{
		return sm.transform.Find("Panel/Btn-RaceNow").GetComponent<Button>().interactable;
	}

	[Fact]
	public void settingsAreKeptAndSetTheMusic()
	{
		GarageUI g = garage();
		SettingDlg d = g.settingDlg;
		MsgFacade.sendMsg(M.ShowSettingDlg);
		// The starting values: full music volume, shock on, and high quality rather than medium.
		Assert.True(d.musicSlider.value == 1f && d.shockToggle.isOn && d.highQualityToggle.isOn && !d.mediumQualityToggle.isOn);
		// 0.25 is inside the slider's 0 to 1 clamp, so it is kept and onValueChanged fires, and
		// that is what sets the volume checked two lines down.
		d.musicSlider.value = 0.25f;
		d.shockToggle.isOn = false;
		d.mediumQualityToggle.isOn = true;
		Assert.Equal(0.25f, AudioPlayer.instance.GetComponent<AudioSource>().volume);
		d.onClick(button("Btn-Close"));
		Assert.False(on(d));

		// Read back as a new start reads them.
		LocalDB.init();
		MsgFacade.sendMsg(M.ShowSettingDlg);
		Assert.True(d.musicSlider.value == 0.25f && !d.shockToggle.isOn && d.mediumQualityToggle.isOn && !d.highQualityToggle.isOn);
	}

	[Fact]
	public void selectLevelShowsStarsAndNewBadgesAndUnlocksForItsPriceOrOpensTheShop()
	{
		GarageUI g = garage();
		UISelectLevel lv = g.selectLevel;
		// Three matches of level 0 at 2 stars each give 6 of the 15 that five matches at 3 stars
		// allow.
		for (int i = 0; i < 3; i++)
			LocalDB.updateSubLevelStar(0, i, 2);
		MsgFacade.sendMsg(M.ShowSelectLevel);
		Transform city = lv.levelItems[0], desert = lv.levelItems[1];
		Assert.Equal("6/15", text(city, "AllStar/Text"));
		Assert.True(on(city, "New") && !on(desert, "New") && on(desert, "UnlockStar"));
		Assert.Equal("9", text(desert, "UnlockStar/Text"));

		// A locked level asks for its price; short of gems the shop opens and nothing is charged.
		lv.onClickLevelBtn(1);
		Assert.True(lv.unlockedBigLevel.activeSelf && !on(g.selectMatch));
		Assert.Equal("30", lv.LockNeedDiamond.text);
		// 29 gems is one short of the 30 asked, so onUnlock opens the shop and charges nothing.
		LocalDB.updateDiamond(29);
		lv.onUnlock();
		Assert.True(on(g.shopDlg) && !LocalDB.isBigLevelUnlocked(1));
		Assert.Equal(29f, gems());
		// 29 + 1 = 30 gems, exactly the price, so the unlock succeeds and leaves 0.
		LocalDB.updateDiamond(1);
		lv.onUnlock();
		Assert.True(LocalDB.isBigLevelUnlocked(1) && LocalDB.isBigLevelForceUnlocked(1));
		Assert.Equal(0f, gems());
		Assert.False(lv.unlockedBigLevel.activeSelf || on(desert, "UnlockStar"));

		// The highest open level is New; a lower one until all its stars are won.
		MsgFacade.sendMsg(M.ShowSelectLevel);
		Assert.True(on(desert, "New") && on(city, "New"));
		// All five matches at 3 stars make 15/15, so the city loses its New badge.
		for (int i = 0; i < 5; i++)
			LocalDB.updateSubLevelStar(0, i, 3);
		MsgFacade.sendMsg(M.ShowSelectLevel);
		Assert.False(on(city, "New"));
	}

	[Fact]
	public void selectMatchShowsTheChosenMatchAndLocksThoseShortOfStars()
	{
		GarageUI g = garage();
		UISelectMatch sm = g.selectMatch;
		// Three matches at 3 stars give the 9/15 in the title checked at 694.
		for (int i = 0; i < 3; i++)
			LocalDB.updateSubLevelStar(0, i, 3);
		// 83.45 s is 1 min 23.45 s, shown as minutes, seconds and hundredths: 01:23:45.
		LocalDB.updateLevelBestTime(0, 3, 83.45f);
		LocalDB.updateLastPlaySubLv(0, 3);
		LocalDB.updateLastPlayBigLv(0);
		MsgFacade.sendMsg(M.ShowSelectLevel);
		g.selectLevel.onClickLevelBtn(0);
		Assert.Equal("CITY 9/15 CLASSIC", sm.uiLevelName.text + " " + text(sm, "Title/BG/Lab-StarCount") + " " + item(sm, 0).matchType.text);
		Assert.True(item(sm, 0).stars[2].activeSelf && !item(sm, 3).stars[0].activeSelf);

		// The last match played is chosen at once.
		Assert.Equal(3, XGlobal.curSubLv);
		Assert.Equal("Tunnel 01:23:45 Any Car", sm.uiFieldName.text + " " + sm.bestTime.text + " " + sm.limitCarInfo.text);
		Assert.True(sm.modeInfo.text == XGlobal.instance.matchModeInfo[3] && raceNowOn(sm));
		// Match 4 allows only the Viper and has no best time, so the time reads 00:00:00.
		item(sm, 4).toggle.isOn = true;
		Assert.Equal("Only \"Viper\" 00:00:00", sm.limitCarInfo.text + " " + sm.bestTime.text);
		item(sm, 1).toggle.isOn = true;
		Assert.Equal("Only \"B\" Level Car", sm.limitCarInfo.text);

		// The desert opens with 9 stars; its second match needs 12.
		sm.hide();
		MsgFacade.sendMsg(M.ShowSelectLevel);
		g.selectLevel.onClickLevelBtn(1);
		Host.frame(); // the old list goes at the frame's end
		// The green second page icon marks the second big level as the one shown.
		Assert.True(sm.uiLevelName.text == "DESERT" && sm.pageIcons[1].color.Equals(Color.green));
		UIMatchListItem locked = item(sm, 1);
		Assert.True(on(locked.lockImage) && !on(locked.fieldName));
		Assert.Equal("12", text(locked.lockImage, "Text"));
		// A locked match can still be chosen to show its field, but Race Now stays disabled.
		locked.toggle.isOn = true;
		Assert.Equal("Dunes", sm.uiFieldName.text);
		Assert.False(raceNowOn(sm));
	}

	[Fact]
	public void raceNowRacesAnOwnedCarOfTheMatchsClassElseOffersTheSaleCar()
	{
		GarageUI g = garage();
		// Harbour takes class B cars only: the Falcon (D), with no class B car owned, is offered
		// the level's sale car.
		choose(g, 0, 1).onRaceNow();
		// The half second lets a scene load run if one started; the scene is still Garage, so no
		// race began.
		Host.step(0.5f);
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.True(on(g.carSaleDlg) && on(g.carSaleDlg.onlyCarPanel));
		Assert.Equal("5000", text(g.carSaleDlg.onlyCarPanel, "PriceAfter"));
		// Once bought, the Viper (B) races Harbour and is the player's car from then on.
		LocalDB.updateGold(5000);
		g.carSaleDlg.commonClick(button("OnlyCar"));
		// Buying does not switch cars: curCarIdx moves to 1 only when Race Now uses the Viper
		// below.
		Assert.True(LocalDB.isCarUnlocked(1) && LocalDB.curCarIdx == 0);
		choose(g, 0, 1).onRaceNow();
		Host.step(0.5f);
		Assert.Equal("LV1_02_City", Application.loadedLevelName);
		// Reading PlayerPrefs directly checks the saved value, not just LocalDB's copy.
		Assert.True(LocalDB.curCarIdx == 1 && PlayerPrefs.GetInt("curCarIdx", 0) == 1 && gold() == 0f);
	}

	[Fact]
	public void loadingScreenListsTheRacersAndOnlyATapAfterTheLoadStartsTheRace()
	{
		GarageUI g = garage();
		// Sub-level 2 loads LV1_03_City, while lastPlaySubLv keeps it as "02": scene names count
		// from 1.
		choose(g, 0, 2).onRaceNow();
		UILoading ld = Object.FindObjectOfType<UILoading>();
		Assert.Equal("CITY Bridge Beetle", ld.levelTxt.text + " " + ld.sceneTxt.text + " " + text(ld.playerList[0], "Car"));
		Assert.StartsWith("Tips: ", ld.tipsTxt.text);
		// Rival names are drawn at random, so only their First Last form is checked, and the same
		// name must then fill the first row.
		Assert.Matches("^[A-Z][a-z]+ [A-Z][a-z]+$", XGlobal.instance.curCfgMatch.racers[0].name);
		Assert.Equal(XGlobal.instance.curCfgMatch.racers[0].name, text(ld.playerList[0], "Name"));
		Assert.Equal("You Falcon", text(ld.playerList[1], "Name") + " " + text(ld.playerList[1], "Car"));
		// The third row is hidden: this match has one rival and the player.
		Assert.False(on(ld.playerList[2]));
		Assert.Equal("02", LocalDB.lastPlaySubLv);

		// A tap while loading does nothing; once loaded the race waits for one.
		ld.OnTap();
		// After 5 s the race scene is loaded, but the loading screen stays with its tip until a
		// tap.
		Host.step(5f);
		Assert.Equal("LV1_03_City", Application.loadedLevelName);
		Assert.True(on(ld) && ld.loadOkTip.activeSelf);
		Assert.False(GameUI.isReady);
		ld.OnTap();
		Assert.False(on(ld));
		Host.step(5f);
		Assert.True(GameUI.isReady);
	}

	[Fact]
	public void missionsShowProgressAndPayTheirRewardsWithTheVipBonus()
	{
		GarageUI g = garage();
		LocalDB.updateVipLevel(1);
		// VIP level 1 gets an achievementReward of 0.5, which applies to both rewards claimed
		// below.
		XGlobal.instance.vipSet[1].achievementReward = 0.5f;
		XGlobal.instance.updateTask(XGameConfigs.MissionType.TotalMatch, 3);
		Assert.Contains("TotalMatch", text(TipManager.instance.normalTip, "Text"));
		XGlobal.instance.updateAchieve(XGameConfigs.MissionType.Rank1st, 3);
		MsgFacade.sendMsg(M.ShowMissionDlg);
		MissionDlg d = g.missionDlg;
		MissionItem count = d.taskPanel.GetChild(0).GetComponent<MissionItem>(), races = d.taskPanel.GetChild(1).GetComponent<MissionItem>();
		// One of the three daily tasks is done: TotalMatch, from 773.
		Assert.Equal("Complete 3 daily tasks 1/3", count.describTxt.text + " " + count.progressTxt.text);
		Assert.False(count.getRewardBtn.GetComponent<Button>().interactable);
		Assert.True(races.progressTxt.text == "3/3" && races.getRewardBtn.GetComponent<Button>().interactable);
		Assert.Equal("360", text(races.gold, "Text"));
		Host.click(races.getRewardBtn);
		Assert.Equal(360f, gold());
		Assert.True(races.gettedObj.activeSelf && !races.getRewardBtn.activeSelf);

		d.achieveBtn.isOn = true;
		Assert.True(on(d.achievePanel) && !on(d.taskPanel));
		MissionItem wins = d.achievePanel.GetChild(1).GetComponent<MissionItem>();
		Assert.Equal("1500", text(wins.gold, "Text"));
		wins.onGetReward();
		// 360 from the task plus 1500 from the achievement gives 1860.
		Assert.Equal(1860f, gold());
	}

	[Fact]
	public void loginRewardGivesTheDaysCarOrItsFallbackOnce()
	{
		GarageUI g = garage();
		LoginRewardDlg d = g.loginRewardDlg;
		// On day 3, days 1 and 2 are marked got; day 3's reward is its car (Reward1), car 1, the
		// Viper.
		LocalDB.loginDay = 3;
		LocalDB.updateLoginReward(true);
		MsgFacade.sendMsg(M.ShowLoginRewardDlg);
		Assert.True(on(d, "Btn-Reward") && !on(d, "Btn-Continue") && on(d, "Day/Day 2/Get") && !on(d, "Day/Day 3/Get"));
		Assert.True(on(d, "Day/Day 3/Reward1") && !on(d, "Day/Day 3/Reward2"));
		d.commonClick(button("Btn-Reward"));
		Assert.False(on(d) || LocalDB.hasLoginReward);
		Assert.True(LocalDB.isCarUnlocked(1) && LocalDB.loginRewardCar(2));

		// The next day: day 3 is marked got with its car; day 7's car is owned now, so its fallback.
		LocalDB.loginDay = 4;
		LocalDB.updateLoginReward(true);
		MsgFacade.sendMsg(M.ShowLoginRewardDlg);
		Assert.True(on(d, "Day/Day 3/Get") && on(d, "Day/Day 3/Reward1"));
		Assert.True(on(d, "Day/Day 7/Reward2") && !on(d, "Day/Day 7/Reward1"));
		d.commonClick(button("Btn-Reward"));
		// Claiming day 4 pays 2000 gold.
		Assert.Equal(2000f, gold());

		// Day 3 of the next week: the car is owned, so its 30 gems.
		LocalDB.loginDay = 3;
		LocalDB.updateLoginReward(true);
		MsgFacade.sendMsg(M.ShowLoginRewardDlg);
		d.commonClick(button("Btn-Reward"));
		Assert.Equal(30f, gems());
		// With the car already owned, day 3 pays gems this time, and no reward car is recorded.
		Assert.False(LocalDB.loginRewardCar(2));
		// Reopening on the same day offers only Continue: each day's reward is taken once.
		MsgFacade.sendMsg(M.ShowLoginRewardDlg);
		Assert.True(on(d, "Btn-Continue") && !on(d, "Btn-Reward"));
	}

	[Fact]
	public void rankShowsPlaceholderRivalsOrTheLocalBoardAndRenamesOnlyForVip()
	{
		GarageUI g = garage();
		RankDlg r = g.rankDlg;
		LocalDB.updateLevelBestTime(0, 0, 83.45f);
		LocalDB.updateDriverName("Ace");
		MsgFacade.sendMsg(M.ShowRankDlg);
		Assert.Equal("Ace 01:23:45", text(r, "BG/Player/Name") + " " + text(r, "BG/Player/Time"));
		Transform first = r.panel.GetChild(0), fourth = r.panel.GetChild(3), last = r.panel.GetChild(19);
		// The first rows show a rank icon; the fourth and later rows show a plain number.
		Assert.True(on(first, "RankIcon/Icon1") && !on(first, "RankNum") && text(first, "RankIcon/RankNum") == "1");
		Assert.True(on(fourth, "RankNum") && !on(fourth, "RankIcon"));
		// Placeholder rivals are numbered by row and their times vary within 03:20 to 03:24.
		Assert.Matches("^Player20 03:2[0-4]:00$", text(last, "Name") + " " + text(last, "Time"));

		// r is the rank, n the name and s the time in milliseconds: 83450 is 01:23:45 and 60000 is
		// 01:00:00.
		LocalDB.updateLocalRankData("[{\"r\":7,\"n\":\"Ace\",\"s\":83450},{\"r\":1,\"n\":\"Zed\",\"s\":60000}]");
		MsgFacade.sendMsg(M.ShowRankDlg);
		Assert.Equal(20, r.panel.childCount);
		Assert.Equal("7", text(r, "BG/Player/RankNum"));
		Assert.Equal("Zed 01:00:00", text(first, "Name") + " " + text(first, "Time"));
		// Rows past the board's entries are filled with zero-time placeholders, keeping all 20.
		Assert.Equal("Player2 00:00:00", text(r.panel.GetChild(1), "Name") + " " + text(r.panel.GetChild(1), "Time"));

		// The player starts without VIP, so Change opens the shop on its VIP tab and not the
		// rename dialog.
		r.commonClick(button("Change"));
		Assert.False(on(r) || on(g.changeNameDlg));
		Assert.True(on(g.shopDlg) && g.shopDlg.vipTg.isOn);
		// VIP levels count from 0: level 0 already makes the player VIP, so Change now opens the
		// rename dialog.
		LocalDB.updateVipLevel(0);
		MsgFacade.sendMsg(M.ShowRankDlg);
		r.commonClick(button("Change"));
		Assert.True(on(g.changeNameDlg));
	}

	[Fact]
	public void driverInfoCountsTheCareerAndRenamesForVip()
	{
		GarageUI g = garage();
		DriverInfo d = g.driverInfo;
		LocalDB.updateSubLevelStar(0, 0, 3);
		LocalDB.updateSubLevelStar(1, 1, 1);
		LocalDB.updateCarUnlocked(2, true);
		XGlobal.instance.updateAchieve(XGameConfigs.MissionType.Rank1st, 3);
		g.onClick(button("BtnDriver"));
		// 4 stars is the 3 + 1 set at 864 and 865, and 1/6 is the Rank1st achievement completed at
		// 867.
		Assert.Equal("2/7 4/21 2/3 1/6", d.careerTxt.text + " " + d.starTxt.text + " " + d.carTxt.text + " " + d.achieveTxt.text);
		Assert.Equal(XGlobal.XReadOnly.DEFAULT_PLAYER_NAME, d.driverTxt.text);

		d.inputTxt.text = "Speedy";
		d.commonClick(button("Btn-ChangeName"));
		Assert.True(g.shopDlg.vipTg.isOn);
		Assert.Equal(XGlobal.XReadOnly.DEFAULT_PLAYER_NAME, LocalDB.getDriverName());
		LocalDB.updateVipLevel(0);
		d.inputTxt.text = "  Speedy ";
		d.commonClick(button("Btn-ChangeName"));
		// The name is trimmed before it is saved and shown, and the input field is cleared.
		Assert.Equal("Speedy Speedy ", d.driverTxt.text + " " + LocalDB.getDriverName() + " " + d.inputTxt.text);

		ChangeNameDlg c = g.changeNameDlg;
		MsgFacade.sendMsg(M.ShowChangeNameDlg);
		// A blank name is refused and the dialog stays open.
		c.inputTxt.text = " ";
		c.commonClick(button("Submit"));
		Assert.True(on(c));
		c.inputTxt.text = "Ace";
		c.commonClick(button("Submit"));
		Assert.False(on(c));
		d.commonClick(button("Btn-Rank"));
		Assert.Equal("Ace", text(g.rankDlg, "BG/Player/Name"));
	}

	[Fact]
	public void cdKeyNoticeAndCarSaleDialogs()
	{
		GarageUI g = garage();
		List<string> log = logged();
		g.onClick(button("BtnCDKey"));
		CDKeyDlg cd = g.cdKeyDlg;
		// A Button is added to the Confirm object so that commonClick's effect on interactable can
		// be read.
		Button confirm = button("Confirm").AddComponent<Button>();
		cd.inputTxt.text = "AB-12";
		cd.commonClick(confirm.gameObject);
		Assert.True(confirm.interactable);
		// The dashed code left Confirm usable; this code without the dash greys it out.
		cd.inputTxt.text = "AB12";
		cd.commonClick(confirm.gameObject);
		Assert.False(confirm.interactable);
		cd.commonClick(button("FaceBook"));
		Assert.Contains(log, s => s.Contains("facebook.com"));
		cd.commonClick(button("Btn-Close"));
		Assert.False(on(cd));

		XGlobal.hasNotice = true;
		// A null message shows "No Message" and clears the hasNotice flag.
		MsgFacade.sendMsg(M.ShowNoticeDlg, null);
		Assert.True(g.noticeDlg.noticeTxt.text == "No Message" && !XGlobal.hasNotice);
		g.noticeDlg.commonClick(button("Close"));
		Assert.False(on(g.noticeDlg));

		// The level's sale car for gold: short, the shop; enough, the car.
		CarSaleDlg s = g.carSaleDlg;
		MsgFacade.sendMsg(M.ShowCarSaleDlg, CarSaleDlg.CarSaleFrom.SelectMatch);
		Assert.Equal("5000", text(s.onlyCarPanel, "PriceAfter"));
		Assert.True(on(s.onlyCarPanel, "IconGold") && !on(s.onlyCarPanel, "IconDiamond"));
		// 4999 gold is one short of 5000, so the shop opens and the car stays locked.
		LocalDB.updateGold(4999);
		s.commonClick(button("OnlyCar"));
		Assert.True(on(g.shopDlg) && !LocalDB.isCarUnlocked(1));
		LocalDB.updateGold(1);
		s.commonClick(button("OnlyCar"));
		Assert.True(LocalDB.isCarUnlocked(1) && !on(s));
		Assert.Equal(0f, gold());

		// After a test drive a VIP pays 90%, then 80% of that.
		LocalDB.updateCarUnlocked(1, false);
		LocalDB.updateVipLevel(0);
		// Match 4 is the Viper-only match, so the test drive offers car 1.
		XGlobal.instance.curCfgMatch = XGameConfigs.instance.matchLevels[0].matches[4];
		MsgFacade.sendMsg(M.ShowCarSaleDlg, CarSaleDlg.CarSaleFrom.TestDrive);
		Assert.True(on(s.testDrivePanel) && !on(s.onlyCarPanel));
		// 5000 × 0.9 = 4500 is shown as the old price, then 4500 × 0.8 = 3600 as the price paid.
		Assert.Equal("4500 3600", text(s.testDrivePanel, "PriceBefore") + " " + text(s.testDrivePanel, "PriceAfter"));
		LocalDB.updateGold(3600);
		s.commonClick(button("TestCar"));
		Assert.True(LocalDB.isCarUnlocked(1) && gold() == 0f);

		// The level's car by billing, unpaid here.
		MsgFacade.sendMsg(M.ShowCarSaleDlg, CarSaleDlg.CarSaleFrom.LastLevel);
		s.commonClick(button("LevelCar"));
		Assert.False(on(s));
		// Billing answers after a short delay; the log then records item 15 as not paid.
		Host.step(0.3f);
		Assert.Contains(log, l => l.Contains("item 15: not paid"));
	}

	[Fact]
	public void tipsShowAndCloseByTheirButtonsAndBack()
	{
		GarageUI g = garage();
		TipManager t = TipManager.instance;
		TipManager.showTip(TipManager.TipMode.Normal, "First");
		Host.step(1f);
		TipManager.showTip(TipManager.TipMode.Normal, "Second");
		Host.step(2f);
		// Second was shown at 1 s and is still up at 3 s but gone by 4 s: each new tip restarts
		// the timer, which runs between 2 and 3 s.
		Assert.True(on(t.normalTip) && text(t.normalTip, "Text") == "Second");
		Host.step(1f);
		Assert.False(on(t.normalTip));

		TipManager.showTip(TipManager.TipMode.GetCar, 1);
		Assert.True(text(t.getCarTip, "Image/Text") == "Viper" && on(t, "MaskBtn"));
		t.onGetCarTipOk();
		Assert.False(on(t.getCarTip) || on(t, "MaskBtn"));
		TipManager.showTip(TipManager.TipMode.PayPush, "VIP");
		t.goToGetVip();
		Assert.True(!on(t.payPushTip) && g.shopDlg.vipTg.isOn);
		TipManager.showTip(TipManager.TipMode.RatePush, null);
		t.notGoRate();
		// Declining to rate opens the suggestion panel, and the mask stays on behind it.
		Assert.True(!on(t.ratePushTip) && on(t.suggestion) && on(t, "MaskBtn"));

		// Back closes every tip.
		TipManager.showTip(TipManager.TipMode.GetCar, 2);
		TipManager.showTip(TipManager.TipMode.PayPush, "VIP");
		TipManager.showTip(TipManager.TipMode.RatePush, null);
		Host.pressKey(KeyCode.Escape);
		Host.frame();
		// After Escape has closed every tip, onBack has nothing left to close and returns false.
		Assert.False(t.onBack());
		Assert.False(on(t, "MaskBtn"));
	}
}
