/*
 * Drives the booted game through its boot, main menu, back key and garage dialogs, and checks the
 * message hub the dialogs listen on. The shared helpers build on one another: garage boots and
 * clears the guide flag, and choose uses a booted garage to tap through level and match selection,
 * with item reading one row of the match list. Most checks post a MsgFacade message, then read
 * which dialog objects are active. Probe records what the hub delivers, so dispatch order, bodies
 * and removal during a send can be checked directly.
 */
using System.Collections.Generic;
using EngineHost;
using UnityEngine;
using Xunit;
using static TestGame;
using M = MsgFacade.MsgType;

/// <summary>
/// The boot, the main menu and the back key, GarageUI's messages, as the booted game joins them, and
/// MsgFacade's rules.
/// </summary>
public class GarageTests
{
	/// <summary>
	/// A mediator that only records: each delivered id and body go into parallel lists at the same
	/// index, and the optional callback lets a test act from inside a dispatch.
	/// </summary>
	internal class Probe : MsgMediator
	{
		public List<M> got = new List<M>();
		public List<object> bodies = new List<object>();
		public System.Action then;

		public void handleMsg(M msgId, object body, System.Action action)
		{
			got.Add(msgId);
			bodies.Add(body);
			// The callback runs after recording, so a mediator that removes itself here still logs
			// the message that caused it.
			if (then != null)
				then();
		}
	}

	// The booted garage past the guide, with the main menu's Start tapped unless told not to.
	internal static GarageUI garage(bool start = true)
	{
		TestGame.boot();
		// Cleared after boot, because with the guide flag set Start goes to the guide race instead
		// of the garage, as the first test shows.
		LocalDB.hasForceGuide = false;
		GarageUI g = Object.FindObjectOfType<GarageUI>();
		if (start)
			g.mainMenu.onStart();
		return g;
	}

	internal static UIMatchListItem item(UISelectMatch sm, int i)
	{
		// The index is the child order under the match list root, so 0 is the first match shown.
		return sm.uiMatchItemRoot.GetChild(i).GetComponent<UIMatchListItem>();
	}

	// Select level, a level, then one of its matches, as a person taps them.
	internal static UISelectMatch choose(GarageUI g, int level, int match)
	{
		MsgFacade.sendMsg(M.ShowSelectLevel);
		g.selectLevel.onClickLevelBtn(level);
		Host.frame(); // a list shown before goes at the frame's end
		item(g.selectMatch, match).toggle.isOn = true;
		return g.selectMatch;
	}

	[Fact]
	public void aNewPlayersStartGoesToTheGuideRaceThenBackToTheGarage()
	{
		TestGame.boot();
		GarageUI g = Object.FindObjectOfType<GarageUI>();
		// A fresh boot has the guide flag set and shows the menu rather than the garage.
		Assert.True(LocalDB.hasForceGuide && g.mainMenu.gameObject.activeSelf);
		Assert.False(g.garage.activeSelf);
		g.mainMenu.onStart();
		// Start with the guide pending loads the guide scene, so the scene name is read only after
		// half a second of stepped time.
		Host.step(0.5f);
		Assert.Equal(XGlobal.XReadOnly.GUIDE_SCENE, Application.loadedLevelName);
		Assert.Same(XGlobal.instance.guideMatch, XGlobal.instance.curCfgMatch);

		// The guide race's rating leads back to the garage once and for all.
		MsgFacade.sendMsg(M.ShowRatingDlg);
		// The first Next only finishes the rating's count-up and the second acts, as
		// RaceDialogsTests shows for taps during the count.
		GameUI.instance.ratingDlg.onClick(button("BtnNext"));
		GameUI.instance.ratingDlg.onClick(button("BtnNext"));
		Host.step(0.5f);
		Assert.False(LocalDB.hasForceGuide);
		Assert.Equal("Garage", Application.loadedLevelName);
		// The garage scene was loaded again, so the GarageUI found before is no longer the live
		// one.
		g = Object.FindObjectOfType<GarageUI>();
		Assert.True(g.garage.activeSelf);
		Assert.False(g.mainMenu.gameObject.activeSelf);
	}

	[Fact]
	public void bootSaltsPricesPicksTheDaysTasksAndTheMenuWaitsForTheExtraData()
	{
		GarageUI g = garage(false);
		Assert.Equal(5000f + salt, XGameConfigs.instance.cars[1].unlockPrice.price);
		Assert.Equal(300f + salt, XGameConfigs.instance.cars[1].upgradePrices[0].topSpeed);
		// Tasks 0 and 1, then two others of the six.
		int[] t = XGlobal.instance.taskIdxes;
		// The first two day tasks are fixed at 0 and 1, and the other two are distinct picks from
		// 2 to 5, saved as a comma-joined string.
		Assert.Equal(new[] { 0, 1 }, new[] { t[0], t[1] });
		Assert.InRange(t[2], 2, 5);
		Assert.InRange(t[3], 2, 5);
		Assert.NotEqual(t[2], t[3]);
		Assert.Equal(string.Join(",", t), LocalDB.getDayTaskIdx());

		// Until the extra data is got, the menu shows the wait mask and Start does nothing.
		Assert.False(g.waitMask.activeSelf);
		LocalDB.extraDataGetted = false;
		g.mainMenu.show();
		Assert.True(g.waitMask.activeSelf);
		g.mainMenu.onStart();
		Assert.True(g.mainMenu.gameObject.activeSelf);
		Assert.False(g.garage.activeSelf);
		// Calls the private parseExtraData by reflection to stand for the extra data arriving; the
		// wait mask drops and Start works after it.
		typeof(XGlobal).GetMethod("parseExtraData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(XGlobal.instance, null);
		Assert.False(g.waitMask.activeSelf);
		g.mainMenu.onStart();
		Assert.True(g.garage.activeSelf);

		// A second start on the same day keeps the day's tasks.
		string kept = "0,1," + t[3] + "," + t[2];
		LocalDB.setDayTaskIdx(kept);
		TestGame.boot(true);
		Assert.Equal(kept, string.Join(",", XGlobal.instance.taskIdxes));
	}

	[Fact]
	public void startGoesToTheGarageAndBackLeavesOnlyFromTheMenu()
	{
		GarageUI g = garage(false);
		List<string> log = logged();
		// Escape on the main menu logs an exit; the log is cleared so that only what happens in
		// the garage is checked next.
		Host.pressKey(KeyCode.Escape);
		Host.frame();
		Assert.Contains(log, s => s.Contains("exit"));
		log.Clear();
		LocalDB.updateGold(1200);
		g.mainMenu.onStart();
		Assert.True(g.garage.activeSelf);
		Assert.False(g.mainMenu.gameObject.activeSelf);
		// The money label shows the gold set just before Start, 1200 shown as "1200".
		Assert.Equal("1200", text(g.moneyPanel, "BG-diamond/Lab-Money"));
		Host.pressKey(KeyCode.Escape);
		Host.frame();
		Assert.DoesNotContain(log, s => s.Contains("exit"));
	}

	[Fact]
	public void eachDialogOpensByItsMessageAndCloses()
	{
		GarageUI g = garage();
		// Each row pairs a show message with the body it carries and the dialog it should open;
		// the shop takes a tab, the notice its text, and the car sale where it came from.
		var opens = new (M msg, object body, BaseUI dlg)[] {
			(M.ShowSelectLevel, null, g.selectLevel),
			(M.ShowShopDlg, ShopDlg.ShopTabState.Vip, g.shopDlg),
			(M.ShowFreeCoinDlg, null, g.freeCoinDlg),
			(M.ShowMissionDlg, null, g.missionDlg),
			(M.ShowSettingDlg, null, g.settingDlg),
			(M.ShowRankDlg, null, g.rankDlg),
			(M.ShowChangeNameDlg, null, g.changeNameDlg),
			(M.ShowLoginRewardDlg, null, g.loginRewardDlg),
			(M.ShowNoticeDlg, "Race day!", g.noticeDlg),
			(M.ShowCarSaleDlg, CarSaleDlg.CarSaleFrom.SelectMatch, g.carSaleDlg),
			(M.ShowMaintainTimerDlg, null, g.maintainTimerDlg) };
		foreach (var o in opens)
		{
			MsgFacade.sendMsg(o.msg, o.body);
			Assert.True(o.dlg.gameObject.activeSelf, o.msg.ToString());
		}
		Assert.True(g.shopDlg.vipTg.isOn);
		Assert.Equal("Race day!", g.noticeDlg.noticeTxt.text);
		Assert.True(g.carSaleDlg.onlyCarPanel.gameObject.activeSelf);

		// ShowGarage is sent with the hides, and the check after it expects the car sale dialog
		// closed too, though no hide is sent for that dialog.
		foreach (M m in new[] { M.HideFreeCoinDlg, M.HideRankDlg, M.HideLoginRewardDlg, M.HideMaintainTimerDlg, M.ShowGarage })
			MsgFacade.sendMsg(m);
		// The closes are read after 0.2 s of stepped time.
		Host.step(0.2f);
		foreach (BaseUI d in new BaseUI[] { g.freeCoinDlg, g.rankDlg, g.loginRewardDlg, g.maintainTimerDlg, g.carSaleDlg })
			Assert.False(d.gameObject.activeSelf, d.name);

		MsgFacade.sendMsg(M.ShowWaitMask);
		Assert.True(g.waitMask.activeSelf);
		MsgFacade.sendMsg(M.HideWaitMask);
		Assert.False(g.waitMask.activeSelf);
	}

	[Fact]
	public void msgFacadeSendsEachMediatorOnceEvenWhenOneLeaves()
	{
		TestGame.fresh();
		// Three mediators: a is registered twice, leaver removes itself during its first delivery,
		// and b comes after leaver in the registration order.
		Probe a = new Probe(), leaver = new Probe(), b = new Probe();
		leaver.then = () => MsgFacade.removeMediator(leaver);
		MsgFacade.registorMediator(a);
		MsgFacade.registorMediator(a);
		MsgFacade.registorMediator(leaver);
		MsgFacade.registorMediator(b);
		MsgFacade.sendMsg(M.GetFreeTailSuccess, 7);
		MsgFacade.sendMsg(M.GetFreeWheelSuccess);
		MsgFacade.removeMediator(a);
		MsgFacade.removeMediator(b);
		// With a and b removed and leaver already gone, this send reaches none of them, so no list
		// grows.
		MsgFacade.sendMsg(M.GetFreeTailSuccess);
		// a gets each message once despite being registered twice, and b gets the same two, so
		// leaver leaving mid-send skips no one after it.
		Assert.Equal(new[] { M.GetFreeTailSuccess, M.GetFreeWheelSuccess }, a.got);
		Assert.Equal(a.got, b.got);
		Assert.Equal(7, b.bodies[0]);
		Assert.Equal(new[] { M.GetFreeTailSuccess }, leaver.got);
	}
}
