/*
 * Checks the game's spending and earning paths: car repair over time, stat and full upgrades, the
 * free-reward dialogs, the shops, and billing and reward-ad results. Most checks start from a race
 * loaded through RaceTests or a garage booted through GarageTests, then press dialog handlers and
 * read LocalDB balances and label texts. raceToMaintenance reaches the maintenance dialog by the
 * rating's two Next taps, then zeroes the gold, so each check sets the balance it needs itself.
 * Stepped host time stands in for waiting on repair timers and ad cooldowns. Billing only succeeds
 * once RiseSdk.paid is set, and Probe catches the success and failure messages.
 */
using System.Collections.Generic;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;
using M = MsgFacade.MsgType;

/// <summary>
/// Maintenance, car upgrade, the shops, and the payment and reward-ad results, through the race's
/// GameUI and the garage's GarageUI as the booted game joins them.
/// </summary>
public class MoneyTests
{
	// A level-1 race with this car whose rating's Next leads on to the maintenance dialog.
	static MaintainDlg raceToMaintenance(int car)
	{
		// Level 1's first match, with the given car unlocked and made current before the rating is
		// shown, so the wear from the race lands on it.
		RaceTests.load(0);
		LocalDB.updateCarUnlocked(car, true);
		LocalDB.curCarIdx = car;
		MsgFacade.sendMsg(M.ShowRatingDlg);
		// The first Next finishes the rating's count-up and the second moves on to maintenance.
		GameUI.instance.ratingDlg.onClick(button("BtnNext"));
		GameUI.instance.ratingDlg.onClick(button("BtnNext"));
		// Takes away the race's coins so every test starts this dialog at zero gold.
		LocalDB.updateGold(-gold());
		return GameUI.instance.maintainDlg;
	}

	[Fact]
	public void maintenanceRepairsTheRacedCarOverTimeForGold()
	{
		MaintainDlg m = raceToMaintenance(2);
		Assert.True(m.gameObject.activeSelf);
		Assert.Equal(10, LocalDB.getCarReducedMaintainNum(2));
		// 10 wear: 10 * car 2 * 3 gold, 10 * (2 + 1) * 3 seconds.
		Assert.Equal("60", text(m.gold, "Num"));
		Assert.Equal("00:01:30", m.maintainTime.text);
		Assert.Equal(90f, m.maintainProgress.Value);
		// With 100 gold, the 60 gold repair leaves 40.
		LocalDB.updateGold(100);
		m.onGoldRepair();
		Assert.Equal(40f, gold());
		// Once the repair runs, the gold button gives way to the finish button, whose gem price
		// reads 2.
		Assert.True(m.finishBtn.gameObject.activeSelf && !m.repairBtn.gameObject.activeSelf);
		Assert.Equal("2", text(m.diamond, "Num"));
		// Half of the 90 s repair: progress is about halfway from 90 to 100 and the clock reads in
		// the forties.
		Host.step(45f);
		Assert.InRange(m.maintainProgress.Value, 94f, 96f);
		Assert.StartsWith("00:00:4", m.maintainTime.text);
		// 91 s in total passes the 90 s repair, so wear and start time are cleared, the repair
		// button is shown but not clickable, and a completion tip names the car.
		Host.step(46f);
		Assert.Equal(0, LocalDB.getCarReducedMaintainNum(2));
		Assert.Equal(0, LocalDB.getCarStartMaintainTime(2));
		Assert.Equal("00:00:00", m.maintainTime.text);
		Assert.True(m.repairBtn.gameObject.activeSelf && !m.repairBtn.GetComponent<Button>().interactable);
		Assert.Equal("Beetle Maintenance Complete!", text(TipManager.instance.normalTip, "Text"));
		Assert.Equal(1, RaceTests.achieve(XGameConfigs.MissionType.MaintenanceCar));
	}

	[Fact]
	public void maintenanceInTheRaceFinishesForGemsOrByAnAdAndSendsNoOneToTheShop()
	{
		MaintainDlg m = raceToMaintenance(2);
		// Short of gold or gems: nothing is charged, and the race does not leave for the shop.
		m.onGoldRepair();
		m.onDiamondRepair();
		Host.step(0.5f);
		Assert.True(m.repairBtn.gameObject.activeSelf);
		Assert.Equal(0, LocalDB.getCarStartMaintainTime(2));
		Assert.NotEqual("Garage", Application.loadedLevelName);

		// Reopened mid-repair it offers the gem finish.
		LocalDB.updateGold(100);
		m.onGoldRepair();
		// Hiding and showing again after a second of repair shows the finish button with its gem
		// price instead of the repair button.
		m.hide();
		Host.step(1f);
		m.show();
		Assert.True(m.finishBtn.gameObject.activeSelf && m.diamond.gameObject.activeSelf);
		LocalDB.updateDiamond(3);
		// The gem finish costs 2 of the 3 gems, clears the wear and updates the race's money
		// panel.
		m.onDiamondRepair();
		Assert.Equal(1f, gems());
		Assert.Equal("1", text(GameUI.instance.moneyPanel, "BG-diamond/Lab-Diamond"));
		Assert.Equal(0, LocalDB.getCarReducedMaintainNum(2));

		LocalDB.updateCarReducedMaintainNum(2, 20);
		m.show();
		// The ad repair clears the wear without spending gems, counts one free repair and takes
		// the free-repair offer away.
		m.onVedioRepair();
		Assert.Equal(0, LocalDB.getCarReducedMaintainNum(2));
		Assert.Equal(1, LocalDB.freeRepairCount);
		Assert.False(XGlobal.canFreeRepair);
		Assert.Equal(1f, gems());
	}

	[Fact]
	public void timerDialogInTheGarageShowsTheRunningRepairAndFinishesItForGems()
	{
		MaintainDlg m = raceToMaintenance(2);
		LocalDB.updateGold(100);
		m.onGoldRepair();
		// Back in the garage the repair started in the race keeps running, since the timer dialog
		// still shows the 2 gem finish.
		MsgFacade.sendMsg(M.BackToGarage);
		Host.step(0.5f);
		GarageUI g = Object.FindObjectOfType<GarageUI>();
		MsgFacade.sendMsg(M.ShowMaintainTimerDlg);
		MaintainTimerDlg t = g.maintainTimerDlg;
		Assert.Equal("2", t.diamondNum.text);
		Host.step(10f);
		// 90 s less the wall-clock second or so since the start, less the 10 s waited.
		Assert.Matches("^00:01:[12][0-9]$", t.maintainTime.text);
		Assert.InRange(t.maintainProgress.Value, 90.5f, 93f);
		// With no gems, the garage's timer dialog opens the shop and leaves the wear at 10, unlike
		// the race's dialog, which stays put.
		t.onDiamondRepair();
		Assert.True(g.shopDlg.gameObject.activeSelf);
		Assert.Equal(10, LocalDB.getCarReducedMaintainNum(2));
		LocalDB.updateDiamond(2);
		t.onDiamondRepair();
		Assert.Equal(0, LocalDB.getCarReducedMaintainNum(2));
		Assert.Equal("0", text(g.moneyPanel, "BG-diamond/Lab-Diamond"));
		// The timer dialog closes by itself shortly after its repair is finished.
		Host.step(0.5f);
		Assert.False(t.gameObject.activeSelf);
	}

	[Fact]
	public void upgradeBuysAStatThenTheFullUpgradeThenGoesToTheGarage()
	{
		MaintainDlg m = raceToMaintenance(0);
		// Maintenance's Next leads on to the upgrade dialog for the same car.
		m.onNext();
		UpgradeCarDlg u = GameUI.instance.upgradeCarDlg;
		Assert.True(u.gameObject.activeSelf);
		Assert.Equal("1", text(u.topSpeedPanel, "Lab-Level"));
		Assert.Equal("300", text(u.topSpeedPanel, "Icon-Gold/Lab-Price"));
		Assert.Equal("30", text(u.fullBtn, "Price"));
		LocalDB.updateGold(1000);
		// 1000 gold less the 300 gold level-1 price leaves 700; the next level shows 600, and top
		// speed 185 becomes 190.
		u.onUpgradeTopSpeed();
		Assert.Equal(700f, gold());
		Assert.Equal(1, LocalDB.getCarTopSpeedLevel(0));
		Assert.Equal("2", text(u.topSpeedPanel, "Lab-Level"));
		Assert.Equal("600", text(u.topSpeedPanel, "Icon-Gold/Lab-Price"));
		Assert.Equal("185", text(u.topSpeedPanel, "Max/Lab-Before"));
		Assert.Equal("190", text(u.topSpeedPanel, "Lab- After"));
		Assert.Equal("700", text(GameUI.instance.moneyPanel, "BG-diamond/Lab-Money"));
		// The upgrade effect shows right after a purchase and is gone 1.2 s later.
		Assert.True(u.topSpeedPanel.Find("upgrade").gameObject.activeSelf);
		Host.step(1.2f);
		Assert.False(u.topSpeedPanel.Find("upgrade").gameObject.activeSelf);
		Assert.Equal(1, RaceTests.achieve(XGameConfigs.MissionType.UpgradeCar));

		LocalDB.updateDiamond(30);
		// The full upgrade spends all 30 gems and takes every stat to level 6, where the After
		// label reads Max and neither price icon shows.
		u.onFullUpgrade();
		Assert.Equal(0f, gems());
		foreach (Transform p in new[] { u.topSpeedPanel, u.accPanel, u.nosSpeedPanel, u.handlePanel })
		{
			Assert.Equal("6", text(p, "Lab-Level"));
			Assert.Equal("Max", text(p, "Lab- After"));
			Assert.False(p.Find("Max").gameObject.activeSelf || p.Find("Icon-Gold").gameObject.activeSelf);
		}
		Assert.False(u.fullBtn.gameObject.activeSelf);
		Assert.True(LocalDB.isCarFullLv(0) && XGlobal.instance.isCarUpgradeFull(0));
		// Each level adds the top speed step and three of each other step: 5 - 0.3 + 3 + 0.6.
		Assert.Equal(4, XGlobal.instance.getCarPerformanceLevel(0, XGlobal.instance.getCarBasePerformance(0) + 33f));
		// After upgrading, Next leaves the race scene for the garage.
		u.onNext();
		Host.step(0.5f);
		Assert.Equal("Garage", Application.loadedLevelName);
	}

	[Fact]
	public void upgradePricesTakeTheVipOffAndStopAtMaxAndASaleLevelOffersItsCar()
	{
		RaceTests.load(0);
		// Stored VIP level 0 is shown as VIP 1, and top speed at level 5 is already maxed.
		LocalDB.updateVipLevel(0);
		LocalDB.updateCarTopSpeedLevel(0, 5);
		LocalDB.updateCarAccLevel(0, 3);
		LocalDB.updateGold(1000);
		MsgFacade.sendMsg(M.ShowUpgradeCar);
		UpgradeCarDlg u = GameUI.instance.upgradeCarDlg;
		// The free gold button shows while its ad is off cooldown.
		Assert.True(u.freeCoinBtn.activeSelf);
		// VIP 1 takes 10% off: 200 gold, 12 gems (level 4 is paid in gems), 30 gems in full.
		Assert.Equal("180", text(u.nosSpeedPanel, "Icon-Gold/Lab-Price"));
		// A 12 gem price less 10% is 10.8, shown as 10, so the discounted price is cut to a whole
		// number.
		Assert.Equal("10", text(u.accPanel, "Icon-Diamond/Lab-Price"));
		Assert.False(u.accPanel.Find("Icon-Gold").gameObject.activeSelf);
		Assert.Equal("27", text(u.fullBtn, "Price"));
		Assert.Equal("Max", text(u.topSpeedPanel, "Lab- After"));
		// Only the gold-priced nos upgrade goes through: 1000 less 180 is 820, while the maxed top
		// speed and the gem-priced acceleration, with no gems held, change nothing.
		u.onUpgradeNosSpeed();
		Assert.Equal(820f, gold());
		u.onUpgradeTopSpeed();
		u.onUpgradeAcc();
		Assert.Equal(820f, gold());
		Assert.Equal(5, LocalDB.getCarTopSpeedLevel(0));
		Assert.Equal(3, LocalDB.getCarAccLevel(0));

		// Free gold by an ad, then its button waits out the cooldown.
		u.onFreeGold();
		// The ad adds 300 gold, 820 to 1120, and the reopened dialog hides the button while it
		// cools down.
		Assert.Equal(1120f, gold());
		u.show();
		Assert.False(u.freeCoinBtn.activeSelf);

		// The second level's sale match below three stars offers its locked sale car.
		XGlobal.curBigLv = 1;
		XGlobal.curSubLv = 0;
		RatingDlg.curLevelStarNum = 2;
		u.onNext();
		Host.step(1f);
		GarageUI g = Object.FindObjectOfType<GarageUI>();
		Assert.True(g.carSaleDlg.gameObject.activeSelf && g.carSaleDlg.onlyCarPanel.gameObject.activeSelf);
	}

	[Fact]
	public void freeCoinDialogGivesGoldAndGemsByAdsAfterTheirCooldowns()
	{
		GarageUI g = GarageTests.garage();
		MsgFacade.sendMsg(M.ShowFreeCoinDlg);
		FreeCoinDlg f = g.freeCoinDlg;
		Assert.True(f.freeCoinBtn.interactable && f.freeDiamondBtn.interactable);
		// One ad each gives 300 gold and 2 gems, and both buttons turn off.
		f.commonClick(button("WatchGold"));
		f.commonClick(button("WatchDia"));
		Assert.Equal(300f, gold());
		Assert.Equal(2f, gems());
		Assert.Equal("300", text(g.moneyPanel, "BG-diamond/Lab-Money"));
		Assert.False(f.freeCoinBtn.interactable || f.freeDiamondBtn.interactable);
		// The grants and their cooldowns are kept: a new start reads them back.
		LocalDB.init();
		Assert.True(gold() == 300f && gems() == 2f && LocalDB.freeCoinCount == 1);
		Host.step(60f);
		// A minute after the ads, the gold timer has about a minute left and the gem timer about
		// three, so their cooldowns are about two and four minutes.
		Assert.Matches("^00:0(0:59|1:00)$", text(f.freeCoinBtn.transform, "Time"));
		Assert.Matches("^00:0(2:59|3:00)$", text(f.freeDiamondBtn.transform, "Time"));
		// At 121 s the gold button is back with its label, while the gems wait until 241 s.
		Host.step(61f);
		Assert.True(f.freeCoinBtn.interactable && f.freeCoinBtn.transform.Find("Text").gameObject.activeSelf);
		Assert.False(f.freeDiamondBtn.interactable);
		Host.step(120f);
		Assert.True(f.freeDiamondBtn.interactable);
	}

	[Fact]
	public void shopSellsGemPacksByBillingGoldBoxesAndVipLevelsForGemsAndDropsBoughtGiftPacks()
	{
		GarageUI g = GarageTests.garage();
		ShopDlg s = g.shopDlg;
		GarageTests.Probe p = new GarageTests.Probe();
		MsgFacade.registorMediator(p);
		List<string> log = logged();
		// Box 1 costs gems; with none it logs the lack and grants no gold.
		s.commonClick(button("Box 1"));
		Assert.Contains(log, l => l.Contains("Lack of GEM!"));
		Assert.Equal(0f, gold());

		// A gem pack by billing: unpaid, the failure goes out with its billing id; paid, the gems.
		MsgFacade.sendMsg(M.ShowShopDlg, ShopDlg.ShopTabState.Diamond);
		s.commonClick(button("Box 2"));
		// Before payment is allowed the billing fails, and the PayFailed body carries billing id
		// 1.
		Assert.Equal(1, p.bodies[p.got.IndexOf(M.PayFailed)]);
		Assert.Equal(0f, gems());
		RiseSdk.paid = true;
		s.commonClick(button("Box 2"));
		Assert.Contains(M.PaySuccess, p.got);
		// A paid gem pack grants 40 gems and sets hasFreeAd.
		Assert.True(gems() == 40f && LocalDB.hasFreeAd);
		Assert.Equal("40", text(g.moneyPanel, "BG-diamond/Lab-Diamond"));
		LocalDB.updateDiamond(20);
		// 40 plus 20 is 60 gems; Box 1 and Box 5 together cost 55, leaving 5, and grant 27500
		// gold.
		s.commonClick(button("Box 1"));
		s.commonClick(button("Box 5"));
		Assert.Equal(5f, gems());
		Assert.Equal(27500f, gold());

		MsgFacade.sendMsg(M.ShowShopDlg, ShopDlg.ShopTabState.Vip);
		// Buying VIP with 5 gems switches the shop to the gem tab instead.
		s.commonClick(button("VipBuy"));
		Assert.True(s.diamondTg.isOn && !s.vipTg.isOn);
		LocalDB.updateDiamond(1095);
		// With 1100 gems, one purchase stores VIP level 0, shown as 1.
		s.commonClick(button("VipBuy"));
		Assert.Equal(0, LocalDB.vipLv);
		Assert.Equal("1", s.curVipLvTxt.text);
		Assert.True(on(s.vipContent, "BG/Vip1") && on(s.vipContent, "BG/Btn"));
		// Four more purchases reach stored level 4 at exactly 0 gems; at VIP 5 the buy button and
		// the right arrow are hidden.
		for (int i = 0; i < 4; i++)
			s.commonClick(button("VipBuy"));
		Assert.Equal(4, LocalDB.vipLv);
		Assert.Equal(0f, gems());
		Assert.True(on(s.vipContent, "BG/Vip5"));
		Assert.False(on(s.vipContent, "BG/Btn") || s.vipRightBtn.activeSelf);

		Transform packs = s.carGiftContent.Find("MatchList/Content");
		// The first car gift pack unlocks car 7; reopened, with a frame passed, the tab lists four
		// packs led by Car2, so the bought pack is gone.
		s.commonClick(packs.Find("Car1").gameObject);
		Assert.True(LocalDB.isCarUnlocked(7));
		MsgFacade.sendMsg(M.ShowShopDlg, ShopDlg.ShopTabState.CarGift);
		Host.frame();
		Assert.Equal(4, packs.childCount);
		Assert.Equal("Car2", packs.GetChild(0).name);

		// Free gold by a reward ad; then its button waits out the cooldown.
		MsgFacade.sendMsg(M.ShowShopDlg, ShopDlg.ShopTabState.Diamond);
		Button free = s.diamondContent.Find("WatchGold").GetComponent<Button>();
		Assert.True(free.interactable);
		s.commonClick(free.gameObject);
		Assert.False(free.interactable);
	}

	[Fact]
	public void innerShopInTheRaceGrantsPaidGemsAndEndsTheAds()
	{
		RaceTests.load(0);
		MsgFacade.sendMsg(M.ShowInnerShop);
		InnerShop s = GameUI.instance.innerShop;
		Assert.True(s.gameObject.activeSelf);
		RiseSdk.paid = true;
		s.commonClick(button("Box 2"));
		Assert.Equal(40f, gems());
		Assert.True(LocalDB.hasFreeAd);
		s.commonClick(button("Box 1"));
		Assert.Equal(35f, gems());
		Assert.Equal(2500f, gold());
		Assert.Equal("35", text(GameUI.instance.moneyPanel, "BG-diamond/Lab-Diamond"));
		s.commonClick(button("Button"));
		Host.step(0.5f);
		Assert.False(s.gameObject.activeSelf);
		// A paying player sees no full-screen ad at the race's end.
		List<string> log = logged();
		MsgFacade.sendMsg(M.ShowRatingDlg);
		Assert.DoesNotContain(log, l => l.Contains("full screen ad"));
	}

	[Fact]
	public void paymentsGrantByBillingIdAndRewardAdsReportTheirItem()
	{
		GarageUI g = GarageTests.garage();
		RiseSdk.paid = true;
		// Two VIP billings give stored level 1 and 50 plus 100 bonus gems, and the car 6 pack adds
		// 100: 250 in all.
		XGlobal.DoBilling(XGlobal.XReadOnly.BuyVipNormal);
		XGlobal.DoBilling(XGlobal.XReadOnly.BuyVipDiscount);
		XGlobal.DoBilling(XGlobal.XReadOnly.BuyCar6Diamond100);
		// One gift pack billing unlocks cars 14 to 16.
		XGlobal.DoBilling(XGlobal.XReadOnly.BuyCarGift2_CarId_14_15_16);
		// Each VIP level brings its extra gems: 50 at VIP 1, 100 at VIP 2.
		Assert.Equal(1, LocalDB.vipLv);
		Assert.Equal(250f, gems());
		Assert.True(LocalDB.isCarUnlocked(6) && LocalDB.isCarUnlocked(14) && LocalDB.isCarUnlocked(16));
		Assert.Equal("250", text(g.moneyPanel, "BG-diamond/Lab-Diamond"));

		GarageTests.Probe p = new GarageTests.Probe();
		MsgFacade.registorMediator(p);
		// Each grant with a valid car and item sends its success message.
		XGlobal.getFreeColor(0, 3);
		XGlobal.getFreeWheel(0, 1);
		XGlobal.getFreeTail(0, 2);
		// No car, nothing to grant.
		XGlobal.getFreeColor(-1, 3);
		XGlobal.getFreeTail(0, -1);
		XGlobal.getFreeRepair(-1);
		MsgFacade.sendMsg(M.ShowCarSaleDlg, CarSaleDlg.CarSaleFrom.SelectMatch);
		g.carSaleDlg.onGetFreeTrialCar();
		// The probe also records ShowCarSaleDlg, which the test sends itself, and the trial car
		// success comes from the dialog's free trial.
		Assert.Equal(new[] { M.GetFreeColorSuccess, M.GetFreeWheelSuccess, M.GetFreeTailSuccess,
			M.ShowCarSaleDlg, M.GetFreeTrialCarSuccess }, p.got);
		// The free color and free trial car indexes are back to -1 after their grants.
		Assert.Equal(-1, XGlobal.curFreeColorCarIdx);
		Assert.Equal(-1, XGlobal.curFreeTrialCarIdx);
		Assert.Equal(0, LocalDB.freeRepairCount);
	}
}
