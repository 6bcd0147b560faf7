using System.Collections.Generic;
using EngineHost;
using UnityEngine;
using Xunit;

/// <summary>
/// The garage's jobs through GarageUI, as the booted game joins them, and MsgFacade's rules.
/// </summary>
public class GarageTests
{
	const float salt = -928746f;

	internal class Probe : MsgMediator
	{
		public List<MsgFacade.MsgType> got = new List<MsgFacade.MsgType>();
		public List<object> bodies = new List<object>();
		public System.Action then;

		public void handleMsg(MsgFacade.MsgType msgId, object body, System.Action action)
		{
			got.Add(msgId);
			bodies.Add(body);
			if (then != null)
				then();
		}
	}

	class Gone : MonoBehaviour, MsgMediator
	{
		public int count;

		public void handleMsg(MsgFacade.MsgType msgId, object body, System.Action action)
		{
			count++;
		}
	}

	internal static GarageUI garage(bool guideDone = true)
	{
		TestGame.boot();
		LocalDB.hasForceGuide = !guideDone;
		return Object.FindObjectOfType<GarageUI>();
	}

	internal static GameObject button(string name)
	{
		return new GameObject(name);
	}

	[Fact]
	public void startGoesToTheGuideRaceThenBackToTheGarage()
	{
		GarageUI g = garage(false);
		Assert.True(g.mainMenu.gameObject.activeSelf);
		Assert.False(g.garage.activeSelf);
		g.mainMenu.onStart();
		Host.step(0.5f);
		Assert.Equal(XGlobal.XReadOnly.GUIDE_SCENE, Application.loadedLevelName);
		Assert.Same(XGlobal.instance.guideMatch, XGlobal.instance.curCfgMatch);

		// The guide race's rating leads back to the garage once and for all.
		MsgFacade.sendMsg(MsgFacade.MsgType.ShowRatingDlg);
		RatingDlg rating = Object.FindObjectOfType<RatingDlg>();
		rating.onClick(button("BtnNext"));
		rating.onClick(button("BtnNext"));
		Host.step(0.5f);
		Assert.False(LocalDB.hasForceGuide);
		Assert.Equal("Garage", Application.loadedLevelName);
		g = Object.FindObjectOfType<GarageUI>();
		Assert.True(g.garage.activeSelf);
		Assert.False(g.mainMenu.gameObject.activeSelf);
	}

	[Fact]
	public void startGoesToTheGarageAndBackLeavesOnlyFromTheMenu()
	{
		GarageUI g = garage();
		List<string> log = new List<string>();
		System.Action<string> old = Host.log;
		Host.log = s => log.Add(s);
		try
		{
			Host.pressKey(KeyCode.Escape);
			Host.frame();
			Assert.Contains(log, s => s.Contains("exit"));
			log.Clear();
			LocalDB.updateGold(1200);
			g.mainMenu.onStart();
			Assert.True(g.garage.activeSelf);
			Assert.False(g.mainMenu.gameObject.activeSelf);
			Assert.Equal("1200", g.moneyPanel.Find("BG-diamond/Lab-Money").GetComponent<UnityEngine.UI.Text>().text);
			Host.pressKey(KeyCode.Escape);
			Host.frame();
			Assert.DoesNotContain(log, s => s.Contains("exit"));
		}
		finally
		{
			Host.log = old;
		}
	}

	[Fact]
	public void eachDialogOpensByItsMessageAndCloses()
	{
		GarageUI g = garage();
		g.mainMenu.onStart();
		var opens = new (MsgFacade.MsgType msg, object body, BaseUI dlg)[] {
			(MsgFacade.MsgType.ShowSelectLevel, null, g.selectLevel),
			(MsgFacade.MsgType.ShowShopDlg, ShopDlg.ShopTabState.Vip, g.shopDlg),
			(MsgFacade.MsgType.ShowFreeCoinDlg, null, g.freeCoinDlg),
			(MsgFacade.MsgType.ShowMissionDlg, null, g.missionDlg),
			(MsgFacade.MsgType.ShowSettingDlg, null, g.settingDlg),
			(MsgFacade.MsgType.ShowRankDlg, null, g.rankDlg),
			(MsgFacade.MsgType.ShowChangeNameDlg, null, g.changeNameDlg),
			(MsgFacade.MsgType.ShowLoginRewardDlg, null, g.loginRewardDlg),
			(MsgFacade.MsgType.ShowNoticeDlg, "Race day!", g.noticeDlg),
			(MsgFacade.MsgType.ShowCarSaleDlg, CarSaleDlg.CarSaleFrom.SelectMatch, g.carSaleDlg),
			(MsgFacade.MsgType.ShowMaintainTimerDlg, null, g.maintainTimerDlg) };
		foreach (var o in opens)
		{
			MsgFacade.sendMsg(o.msg, o.body);
			Assert.True(o.dlg.gameObject.activeSelf, o.msg.ToString());
		}
		Assert.True(g.shopDlg.vipTg.isOn);
		Assert.Equal("Race day!", g.noticeDlg.noticeTxt.text);
		Assert.True(g.carSaleDlg.onlyCarPanel.gameObject.activeSelf);

		MsgFacade.MsgType[] hides = { MsgFacade.MsgType.HideFreeCoinDlg, MsgFacade.MsgType.HideRankDlg, MsgFacade.MsgType.HideLoginRewardDlg,
			MsgFacade.MsgType.HideMaintainTimerDlg, MsgFacade.MsgType.ShowGarage };
		foreach (MsgFacade.MsgType m in hides)
			MsgFacade.sendMsg(m);
		Host.step(0.2f);
		foreach (BaseUI d in new BaseUI[] { g.freeCoinDlg, g.rankDlg, g.loginRewardDlg, g.maintainTimerDlg, g.carSaleDlg })
			Assert.False(d.gameObject.activeSelf, d.name);

		MsgFacade.sendMsg(MsgFacade.MsgType.ShowWaitMask);
		Assert.True(g.waitMask.activeSelf);
		MsgFacade.sendMsg(MsgFacade.MsgType.HideWaitMask);
		Assert.False(g.waitMask.activeSelf);
	}

	[Fact]
	public void raceNowLoadsTheSelectedMatchWithItsCar()
	{
		GarageUI g = garage();
		g.mainMenu.onStart();
		MsgFacade.sendMsg(MsgFacade.MsgType.ShowSelectLevel);
		g.selectLevel.onClickLevelBtn(0);
		Host.frame();
		Assert.True(g.selectMatch.gameObject.activeSelf);
		XGameConfigs.Match testDrive = XGameConfigs.instance.matchLevels[0].matches[4];
		g.selectMatch.uiMatchItemRoot.GetChild(4).GetComponent<UIMatchListItem>().toggle.isOn = true;
		g.selectMatch.onRaceNow();
		Host.step(0.5f);
		Assert.Equal(testDrive.scene, Application.loadedLevelName);
		Assert.Same(testDrive, XGlobal.instance.curCfgMatch);
		Assert.Equal(testDrive.needCarIdx, LocalDB.curCarIdx);
	}

	[Fact]
	public void billingFailsUnpaidAndGrantsGemsWhenPaid()
	{
		GarageUI g = garage();
		g.mainMenu.onStart();
		Probe p = new Probe();
		MsgFacade.registorMediator(p);
		try
		{
			MsgFacade.sendMsg(MsgFacade.MsgType.ShowShopDlg, ShopDlg.ShopTabState.Diamond);
			g.shopDlg.commonClick(button("Box 2"));
			Assert.Contains(MsgFacade.MsgType.PayFailed, p.got);
			Assert.Equal(1, p.bodies[p.got.IndexOf(MsgFacade.MsgType.PayFailed)]);
			Assert.Equal(0f, LocalDB.diamond - salt);

			RiseSdk.paid = true;
			g.shopDlg.commonClick(button("Box 2"));
			Assert.Contains(MsgFacade.MsgType.PaySuccess, p.got);
			Assert.Equal(40f, LocalDB.diamond - salt);
			Assert.True(LocalDB.hasFreeAd);
			Assert.Equal("40", g.moneyPanel.Find("BG-diamond/Lab-Diamond").GetComponent<UnityEngine.UI.Text>().text);
		}
		finally
		{
			RiseSdk.paid = false;
			MsgFacade.removeMediator(p);
		}
	}

	[Fact]
	public void shopBoxesAndLevelUnlockTakeTheSaltOff()
	{
		GarageUI g = garage();
		g.mainMenu.onStart();
		LocalDB.updateDiamond(60);
		MsgFacade.sendMsg(MsgFacade.MsgType.ShowShopDlg);
		g.shopDlg.commonClick(button("Box 1"));
		g.shopDlg.commonClick(button("Box 5"));
		Assert.Equal(5f, LocalDB.diamond - salt);
		Assert.Equal(27500f, LocalDB.gold - salt);

		LocalDB.updateDiamond(25);
		MsgFacade.sendMsg(MsgFacade.MsgType.ShowSelectLevel);
		g.selectLevel.onClickLevelBtn(1);
		g.selectLevel.onUnlock();
		Assert.True(LocalDB.isBigLevelUnlocked(1));
		Assert.Equal(0f, LocalDB.diamond - salt);
	}

	[Fact]
	public void msgFacadeSendsEachMediatorOnceEvenWhenOneLeaves()
	{
		TestGame.fresh();
		Probe a = new Probe(), leaver = new Probe(), b = new Probe();
		leaver.then = () => MsgFacade.removeMediator(leaver);
		MsgFacade.registorMediator(a);
		MsgFacade.registorMediator(a);
		MsgFacade.registorMediator(leaver);
		MsgFacade.registorMediator(b);
		// A destroyed mediator (its scene unloaded) gets nothing more.
		Gone gone = new GameObject("Gone").AddComponent<Gone>();
		MsgFacade.registorMediator(gone);
		Object.DestroyImmediate(gone.gameObject);
		MsgFacade.sendMsg(MsgFacade.MsgType.GetFreeTailSuccess, 7);
		MsgFacade.sendMsg(MsgFacade.MsgType.GetFreeWheelSuccess);
		MsgFacade.removeMediator(a);
		MsgFacade.removeMediator(b);
		MsgFacade.sendMsg(MsgFacade.MsgType.GetFreeTailSuccess);
		Assert.Equal(new[] { MsgFacade.MsgType.GetFreeTailSuccess, MsgFacade.MsgType.GetFreeWheelSuccess }, a.got);
		Assert.Equal(a.got, b.got);
		Assert.Equal(7, b.bodies[0]);
		Assert.Equal(new[] { MsgFacade.MsgType.GetFreeTailSuccess }, leaver.got);
		Assert.Equal(0, gone.count);
	}
}
