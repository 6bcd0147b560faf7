/*
 * Checks the race-side flow: the one-rival and test-drive modes, then the pause, rating and
 * race-over dialogs reached through GameUI. Races are loaded and started through RaceTests' load
 * and go, and driven by drive and by held buttons. finish sets the player's place and feeds it
 * every path node, lap after lap, until GameUI reports the level complete, so the rating opens
 * without real driving. The checks then read dialog labels while stepping host time through the
 * rating's count-up, and read LocalDB for stars, best times, wear and mission progress.
 */
using System.Linq;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static RaceTests;
using static TestGame;

/// <summary>
/// The 1 VS 1 and Test Drive modes, then the dialogs of the race: pause, rating and race over,
/// through GameUI as the race scene joins them.
/// </summary>
public class RaceDialogsTests
{
	// The player runs its laps at once, at the given place.
	static RatingDlg finish(XCarController p, int rank)
	{
		// The place is set before the laps are completed, so it is the place the rating reports.
		p.rankIdx = rank;
		// Marks each path node in order as one lap and repeats until the race counts as complete,
		// however many laps the match needs.
		while (!GameUI.levelComplete)
			for (int i = 0; i < XRoadSystem.instance.pathNodes.Length; i++)
				p.addDetectedPoint(i);
		// 1.2 s of stepped time lets the rating dialog appear before it is returned.
		Host.step(1.2f);
		return GameUI.instance.ratingDlg;
	}

	[Fact]
	public void oneVsOneIsAgainstOneRivalAndSecondPlaceIsTheWorstResult()
	{
		// Match index 2 is the 1 VS 1 match: two ranked racers, and the rank label ends in /2.
		RaceScene race = load(2);
		XCarController p = go(race);
		Assert.Equal(2, race.getAllRankedRacers().Length);
		Assert.EndsWith("/2", GameUI.instance.rankIdx.text);
		RatingDlg r = finish(p, 2);
		Host.step(2f);
		Assert.Equal("2", r.rankIdx.text);
		// Second of two gives no stars, and the saved star count for that match is 0.
		Assert.Equal(0, activeStars());
		// (30 + 5 x the match's index 2) x 1, the worst place's score.
		Assert.Equal("40", r.totalScore.text);
		Assert.Equal(0, LocalDB.getSubLevelStar(0, 2));
	}

	[Fact]
	public void testDriveRacesTheMatchCarThenOffersItForSale()
	{
		GarageUI g = GarageTests.garage();
		// Match 4 of the first level is a test drive: the race runs in the match's required car,
		// not the player's own.
		GarageTests.choose(g, 0, 4).onRaceNow();
		Host.step(0.5f);
		XGameConfigs.Match m = XGameConfigs.instance.matchLevels[0].matches[4];
		Assert.Equal(m.scene, Application.loadedLevelName);
		Assert.Same(m, XGlobal.instance.curCfgMatch);
		Assert.Equal(m.needCarIdx, LocalDB.curCarIdx);
		XCarController p = go(RaceScene.instance);
		Assert.Equal("Viper", p.carName);
		// The car's top speed comes from the user's car data for car 1.
		Assert.Equal(XUser.instance.GetCarData(1).TopSpeed, p.topSpeedKPH);
		finish(p, 1);
		Host.step(3f);
		Assert.True(GameUI.instance.ratingDlg.gameObject.activeSelf);
		// A car on trial takes no wear.
		Assert.Equal(0, LocalDB.getCarReducedMaintainNum(1));
		// Next from a test drive of an unowned car goes to the garage, where the sale offer shows
		// the test-drive panel with 5000 cut to 4000.
		GameUI.instance.ratingDlg.onClick(button("BtnNext"));
		Host.step(1f);
		Assert.Equal("Garage", Application.loadedLevelName);
		CarSaleDlg sale = Object.FindObjectOfType<GarageUI>().carSaleDlg;
		Assert.True(sale.testDrivePanel.gameObject.activeSelf);
		Assert.False(sale.onlyCarPanel.gameObject.activeSelf);
		Assert.Equal("5000", text(sale.testDrivePanel, "PriceBefore"));
		Assert.Equal("4000", text(sale.testDrivePanel, "PriceAfter"));

		// Declined: the save keeps the player's own car, and the next race is run in it.
		sale.commonClick(button("Btn-NotBuy"));
		// Saving after the refusal writes curCarIdx 0, so the trial car was not kept as current.
		LocalDB.save();
		Assert.Equal(0, PlayerPrefs.GetInt("curCarIdx", -1));
		GarageTests.choose(Object.FindObjectOfType<GarageUI>(), 0, 0).onRaceNow();
		Assert.Equal(0, LocalDB.curCarIdx);
	}

	[Fact]
	public void testDriveOfAnOwnedCarGoesOnToMaintenance()
	{
		RaceScene race = load(4);
		// Car 1 is made current and unlocked, so the same test-drive match treats it as the
		// player's own.
		LocalDB.updateCarUnlocked(LocalDB.curCarIdx = 1, true);
		RatingDlg r = finish(go(race), 1);
		Host.step(2f);
		// Next stays in the race scene and opens maintenance with the money panel, instead of the
		// sale offer in the garage.
		r.onClick(button("BtnNext"));
		Host.step(0.5f);
		Assert.Equal("LV1_05_City", Application.loadedLevelName);
		Assert.True(GameUI.instance.maintainDlg.gameObject.activeSelf);
		Assert.True(GameUI.instance.moneyPanel.gameObject.activeSelf);
	}

	[Fact]
	public void pauseFreezesTheRaceKeepsSettingsAndContinuesRestartsOrLeaves()
	{
		RaceScene race = load(0);
		XCarController p = go(race);
		// Drives for 2 s first, so the frozen position and clock are read from a car that is
		// already moving.
		drive(2f, () => false);
		GameUI.instance.onClick(button("BtnPause"));
		PauseDlg pause = GameUI.instance.pauseDlg;
		Assert.True(pause.gameObject.activeSelf);
		// Pausing sets the time scale to 0; defaults are full music and high quality.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(1f, pause.musicSlider.value);
		Assert.True(pause.highQualityToggle.isOn && !pause.mediumQualityToggle.isOn);
		Vector3 at = p.trans.position;
		string clock = GameUI.instance.totalTime.text;
		Host.step(1f);
		Assert.Equal(at, p.trans.position);
		Assert.Equal(clock, GameUI.instance.totalTime.text);

		// Each control takes effect at once: the music slider sets the player's audio volume
		// before Continue is pressed.
		pause.musicSlider.value = 0.3f;
		pause.soundSlider.value = 0.4f;
		pause.shockToggle.isOn = false;
		pause.mediumQualityToggle.isOn = true;
		Assert.Equal(0.3f, AudioPlayer.instance.GetComponent<AudioSource>().volume);
		pause.onClick(button("BtnContinue"));
		Assert.False(pause.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		// Medium quality draws at half the screen size.
		Assert.Equal((int)(XGlobal.screenW * 0.5f), Screen.width);
		Assert.NotEqual(0, Screen.width);
		Host.step(1f);
		// After Continue the car moves and the clock runs again.
		Assert.NotEqual(at, p.trans.position);
		Assert.NotEqual(clock, GameUI.instance.totalTime.text);

		GameUI.instance.onClick(button("BtnPause"));
		// Restart loads a new RaceScene of the same level, resets the time scale and clears both
		// the ready and pause flags.
		pause.onClick(button("BtnRestart"));
		Host.step(0.5f);
		Assert.NotSame(race, RaceScene.instance);
		Assert.Equal("LV1_01_City", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GameUI.isReady || GameUI.gamePause);
		// The settings were saved and come back in the new race's pause.
		LocalDB.init();
		p = go(RaceScene.instance);
		GameUI.instance.onClick(button("BtnPause"));
		pause = GameUI.instance.pauseDlg;
		Assert.Equal(0.3f, pause.musicSlider.value);
		Assert.Equal(0.4f, LocalDB.soundVolume);
		Assert.False(pause.shockToggle.isOn);
		Assert.True(pause.mediumQualityToggle.isOn && !pause.highQualityToggle.isOn);
		// The run time starts over in the restarted race.
		Assert.InRange(p.totalRunTime, 0f, 1f);

		// Exit goes to the garage with the time scale back at 1 and the garage panel shown.
		pause.onClick(button("BtnExit"));
		Host.step(0.5f);
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Object.FindObjectOfType<GarageUI>().garage.activeSelf);
	}

	[Fact]
	public void ratingCountsUpBonusesAndVipCoinsKeepsTheResultAndGoesToMaintenance()
	{
		RaceScene race = load(0);
		// Stored VIP level 0, which the score comment counts as the 10% coin bonus.
		LocalDB.updateVipLevel(0);
		float gold0 = gold();
		XCarController p = go(race);
		drive(3f, () => false);
		// Sets the fly time and the perfect drifts directly before the race ends, so the rating
		// scores exactly these values.
		GameUI.instance.totalFlyTime = 3.74f;
		GameUI.instance.perfectDrift = 2;
		RatingDlg r = finish(p, 2);
		Assert.True(r.gameObject.activeSelf);
		Assert.Equal("2", r.rankIdx.text);
		Assert.Equal(2, activeStars());
		Assert.Equal(XUtils.Tools.convertToMinuteTime((int)(p.totalRunTime * 1000)), r.totalTime.text);
		// Place 2 scores 30 x 4, fly time 3.7 s gives 18, two perfect drifts 20; VIP level 0 adds 10% coins.
		int score = 120 + 18 + 20, coins = (int)(score * 1.1f);
		// The coins are already credited when the dialog opens, while the score label still reads
		// 0 and only counts up later.
		Assert.Equal(coins, gold() - gold0);
		Assert.Equal("0", r.totalScore.text);
		// Rows other than the template named Item are the bonus lines, in the order shown and
		// spaced by itemDisY.
		Transform[] rows = r.itemPanel.Cast<Transform>().Where(t => t.name != "Item").ToArray();
		Assert.Equal(new[] { "Fly Time x", "Perfect Dirft x" }, rows.Select(t => text(t, "Lab-ShowItems")));
		Assert.Equal(new[] { "18", "20" }, rows.Select(t => text(t, "Lab-ShowAddScore")));
		Assert.Equal(r.itemDisY, rows[0].GetComponent<RectTransform>().anchoredPosition.y - rows[1].GetComponent<RectTransform>().anchoredPosition.y, 3);
		// The rows show one at a time: at 0.5 s only the first is shown and the score has started
		// moving; by 2 s both are shown and the totals are final.
		Host.step(0.5f);
		Assert.True(rows[0].gameObject.activeSelf && !rows[1].gameObject.activeSelf);
		Assert.NotEqual("0", r.totalScore.text);
		Host.step(1.5f);
		Assert.True(rows[1].gameObject.activeSelf);
		Assert.Equal(score.ToString(), r.totalScore.text);
		Assert.Equal(coins.ToString(), r.totalCoin.text);

		Assert.Equal(2, LocalDB.getSubLevelStar(0, 0));
		Assert.Equal(p.totalRunTime, LocalDB.getLevelBestTime(0, 0), 3);
		Assert.Equal(1, achieve(XGameConfigs.MissionType.TotalMatch));
		Assert.Equal(0, achieve(XGameConfigs.MissionType.Rank1st));
		// Every Classic task among the day's tasks advances by one.
		Assert.All(XGlobal.instance.taskIdxes.Where(i => XGameConfigs.instance.dailyTasks[i].type == XGameConfigs.MissionType.Classic),
			i => Assert.Equal(1, LocalDB.getMissionProgress(XGameConfigs.MissionType.Classic, MissionDlg.ContentType.Task, i)));
		// The race wears the car by 10, less the VIP's 20%.
		Assert.Equal(8, LocalDB.getCarReducedMaintainNum(0));

		r.onClick(button("BtnNext"));
		Host.step(0.5f);
		Assert.False(r.gameObject.activeSelf);
		Assert.True(GameUI.instance.maintainDlg.gameObject.activeSelf);
		Assert.Equal((gold0 + coins).ToString(), text(GameUI.instance.moneyPanel, "BG-diamond/Lab-Money"));
	}

	[Fact]
	public void safeDrivesItemsCleanDriftsAndCloseShavesCountIntoTheRatingButHitsSpoilThem()
	{
		RaceScene race = load(0);
		XCarController p = go(race);
		GameUI ui = GameUI.instance;
		// Every car but the player's is switched off, so no hit can interrupt the safe drive.
		XCarController[] others = Object.FindObjectsOfType<XCarController>().Where(c => c != p).ToArray();
		foreach (XCarController c in others)
			c.gameObject.SetActive(false);
		// Alone on the road: twenty seconds without a hit are a safe drive, each row of items loses one,
		// and a drift without a hit is perfect.
		drive(20f, () => ui.safeDriveCount > 0);
		Assert.Equal(new[] { 1, 2 }, new[] { ui.safeDriveCount, ui.cityBreakCount });
		// Steering left and braking for 0.3 s, then letting go, counts one perfect drift.
		hold("BtnR", false);
		hold("BtnL", true);
		hold("BtnBrakeL", true);
		Host.step(0.3f);
		hold("BtnBrakeL", false);
		Host.step(0.1f);
		Assert.Equal(1, ui.perfectDrift);
		// A traffic car hit in a drift stops and halves the player's speed, which flashes for a while;
		// the drift is spoiled, and a car that touched is no brush past.
		XCarController traffic = others.First(c => ((XAICar)c.car).obstacle);
		hold("BtnBrakeL", true);
		Host.step(0.1f);
		traffic.gameObject.SetActive(true);
		// A traffic car placed 4.5 m ahead, mid drift, is hit on the next frame.
		traffic.trans.position = p.trans.position + p.trans.forward * 4.5f;
		float speed = p.currentSpeedKPH;
		Host.frame();
		// The player drops to about half speed, the traffic car stops, and the player's layer
		// switches to the flash layer.
		Assert.InRange(p.currentSpeedKPH, speed * 0.4f, speed * 0.6f);
		Assert.True(traffic.currentSpeedKPH < 1f);
		Assert.Equal(LayerMask.NameToLayer(XGlobal.XReadOnly.CAR_FLASH_LAYER), p.gameObject.layer);
		hold("BtnBrakeL", false);
		hold("BtnL", false);
		// After 2.5 s the layer is normal again; the spoiled drift added no perfect drift, and the
		// hit car counted no brush past.
		Host.step(2.5f);
		Assert.Equal(LayerMask.NameToLayer(XGlobal.XReadOnly.CAR_NORMAL_LAYER), p.gameObject.layer);
		Assert.Equal(new[] { 1, 0 }, new[] { ui.perfectDrift, ui.brushPastCount });
		// A racer at rest, passed 5 m off on the outer side, is a brush past.
		drive(2f, () => false);
		XCarController racer = others.First(c => !((XAICar)c.car).obstacle);
		racer.gameObject.SetActive(true);
		// A stopped racer 10 m ahead and 5 m off to the side along the player's position vector is
		// passed without contact.
		racer.trans.position = p.trans.position + p.trans.forward * 10f + p.trans.position.normalized * 5f;
		racer.currentSpeedKPH = 0f;
		drive(1.5f, () => false);
		Assert.Equal(1, ui.brushPastCount);

		RatingDlg r = finish(p, 1);
		Host.step(3f);
		Transform[] rows = r.itemPanel.Cast<Transform>().Where(t => t.name != "Item").ToArray();
		// All four bonus kinds are listed, in this order, and the total comes to 290.
		Assert.Equal(new[] { "Perfect Dirft x", "City Break x", "Safe Drive x", "Brush Past x" }, rows.Select(t => text(t, "Lab-ShowItems")));
		Assert.Equal("290", r.totalScore.text);
		Assert.Equal(1, achieve(XGameConfigs.MissionType.BrushPast));
	}

	[Fact]
	public void aTapSkipsTheCountUpThenRankAndRestartAct()
	{
		RaceScene race = load(0);
		RatingDlg r = finish(go(race), 1);
		// Half a second in, the first-place score of 240 has not been reached.
		Host.step(0.5f);
		Assert.NotEqual("240", r.totalScore.text);
		// The first tap only finishes the count, whatever it hit.
		r.onClick(button("BtnRestart"));
		Assert.Equal("240", r.totalScore.text);
		Assert.Equal("240", r.totalCoin.text);
		Host.step(0.5f);
		Assert.Same(race, RaceScene.instance);
		Assert.Equal(1, achieve(XGameConfigs.MissionType.Rank1st));
		r.onClick(button("BtnRank"));
		Assert.True(GameUI.instance.rankDlg.gameObject.activeSelf);
		// With the count finished, Restart reloads the level and the new race's rating is hidden.
		r.onClick(button("BtnRestart"));
		Host.step(0.5f);
		Assert.NotSame(race, RaceScene.instance);
		Assert.Equal("LV1_01_City", Application.loadedLevelName);
		Assert.False(GameUI.instance.ratingDlg.gameObject.activeSelf);
	}

	[Fact]
	public void raceOverListsRacersByRankWithLiveTimesThenTheRatingOnce()
	{
		RaceScene race = load(0);
		XCarController p = go(race);
		drive(3f, () => false);
		// Opened by message during the race, while racers are still running.
		MsgFacade.sendMsg(MsgFacade.MsgType.ShowRaceOverDlg);
		RaceOverDlg over = GameUI.instance.raceOverDlg;
		Assert.True(over.gameObject.activeSelf);
		// Four racers: the last two of the six rows are hidden and dropped.
		Assert.Equal(4, over.rankList.Count);
		Assert.False(over.transform.Find("Rank5").gameObject.activeSelf || over.transform.Find("Rank6").gameObject.activeSelf);
		XCarController[] ranked = race.getAllRankedRacers();
		for (int i = 0; i < 4; i++)
		{
			Text name = over.rankList[i].Find("Lab-Player").GetComponent<Text>();
			// The player's row reads You in green; AI rows show their names in white.
			Assert.Equal(ranked[i].isAI ? ranked[i].playerName : "You", name.text);
			Assert.Equal(ranked[i].isAI ? Color.white : Color.green, name.color);
			Assert.Equal(ranked[i].carName, text(over.rankList[i], "Lab-Car"));
		}
		Assert.Equal(XUtils.Tools.convertToMinuteTime((int)(ranked[0].totalRunTime * 1000)), text(over.rankList[0], "Lab-Time"));
		// The player has not finished, so the player's row time keeps running between the two
		// reads.
		string time = text(over.rankList[p.rankIdx - 1], "Lab-Time");
		Host.step(0.5f);
		Assert.NotEqual(time, text(over.rankList[p.rankIdx - 1], "Lab-Time"));

		// Two quick Next taps: the dialog stays up at first, closes within a second and opens the
		// rating, and TotalMatch counts only one match.
		over.onClick(button("BtnNext"));
		over.onClick(button("BtnNext"));
		Assert.True(over.gameObject.activeSelf);
		Host.step(1f);
		Assert.False(over.gameObject.activeSelf);
		Assert.True(GameUI.instance.ratingDlg.gameObject.activeSelf);
		Assert.Equal(1, achieve(XGameConfigs.MissionType.TotalMatch));
	}
}
