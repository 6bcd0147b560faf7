/*
 * Runs races through the host. load boots a new game, picks a level-1 match or the guide race and
 * steps until RaceScene.instance exists. go taps past the loading screen and waits out the
 * countdown. drive steers the player car with the touch arrows towards its current target node,
 * one frame at a time. The facts check the classic, time-trial, elimination and guide races from
 * start to end, then call lap, ranking, wrong-way and path-node code directly. load must run
 * before go, drive or hold, since those read RaceScene.instance and GameUI.instance.
 */
using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The race jobs on the host's race scene (a ring of 20 nodes, the player on the touch buttons), then
/// the rules of laps, ranking, wrong way and the node loop.
/// </summary>
public class RaceTests
{
	// Loads the level-1 match subLv (or the guide race) as Race now does, without the tap to start.
	internal static RaceScene load(int subLv, bool guide = false)
	{
		// boot starts from a new process with an empty PlayerPrefs folder, so stars, best times
		// and gold from another test never carry over.
		TestGame.boot();
		LocalDB.hasForceGuide = guide;
		// hold and drive press buttons under Control-Touch, so touch control is chosen before the
		// scene loads.
		LocalDB.updateControlMode(LocalDB.ControlMode.Touch);
		XGlobal.curSubLv = subLv;
		// subLv indexes the first level's match list; these tests use 0 for the classic race, 1
		// for elimination and 3 for the time trial. The guide race takes its own config but still
		// sets curSubLv.
		XGlobal.instance.curCfgMatch = guide ? XGlobal.instance.guideMatch : XGameConfigs.instance.matchLevels[0].matches[subLv];
		UILoading.LoadGameLevel(XGlobal.instance.curCfgMatch.scene);
		// Half a second of host time lets the scene load so that RaceScene.instance is set before
		// it is returned.
		Host.step(0.5f);
		return RaceScene.instance;
	}

	// The loading screen's tap, then the countdown.
	internal static XCarController go(RaceScene race)
	{
		Object.FindObjectOfType<UILoading>().OnTap();
		// There is no time limit here: the loop runs frame by frame until the countdown sets
		// isReady.
		while (!GameUI.isReady)
			Host.frame();
		Host.step(1f);
		return race.playerCarEngine;
	}

	// The guide race from the tap to its first stop, the choice of control.
	internal static RaceScene guide()
	{
		RaceScene race = load(0, true);
		Object.FindObjectOfType<UILoading>().OnTap();
		// Eight seconds after the tap takes the guide race to its first stop, where the guide test
		// expects SelectControl and a timeScale of 0.
		Host.step(8f);
		return race;
	}

	internal static int achieve(XGameConfigs.MissionType type)
	{
		// Reads achievement progress at the index XGlobal keeps for that mission type. The guide
		// test uses it to show that no match was counted.
		return LocalDB.getMissionProgress(type, MissionDlg.ContentType.Achieve, XGlobal.instance.getAchieveMissionTypeIdx(type));
	}

	static GameObject btn(string name)
	{
		// An unknown name makes Find return null, and the .gameObject access then throws.
		return GameUI.instance.baseUI.Find("Control-Touch/" + name).gameObject;
	}

	internal static void hold(string name, bool down)
	{
		GameObject b = btn(name);
		// A pointer event is sent only when the pressed state changes, so drive can call hold
		// every frame without sending a fresh press each time.
		if (b.GetComponent<XCarInput>().pressed != down)
		{
			if (down)
				Host.pointerDown(b);
			else
				Host.pointerUp(b);
		}
	}

	// A person steering with the arrow buttons towards the car's next node, until done or time is up.
	internal static void drive(float seconds, System.Func<bool> done)
	{
		XCarController p = RaceScene.instance.playerCarEngine;
		// Time advances by Host.frameTime per frame, so seconds is game time, not a frame count.
		// done is checked before each frame, so a condition already true runs no frames.
		for (float t = 0; t < seconds && !done(); t += Host.frameTime)
		{
			// x is the node's sideways offset in the car's own frame. A node 5 m to the left gives
			// x = -5, so BtnL is held and BtnR released; within ±2 m both are released and the car
			// runs straight.
			float x = p.trans.InverseTransformPoint(XRoadSystem.instance.pathNodes[p.curTargetIdx].position).x;
			hold("BtnL", x < -2f);
			hold("BtnR", x > 2f);
			Host.frame();
		}
	}

	internal static int activeStars()
	{
		// Counts a star as shown only by its own activeSelf flag.
		return GameUI.instance.ratingDlg.stars.Count(s => s.gameObject.activeSelf);
	}

	[Fact]
	public void classicRaceRunsItsLapsToTheRatingDialog()
	{
		RaceScene race = load(0);
		// Baseline for the gold check after the rating.
		float gold0 = gold();
		// During "3, 2, 1" the camera sweeps along the start path.
		Vector3 cam = XCarCamera.instance.transform.position;
		Object.FindObjectOfType<UILoading>().OnTap();
		Host.step(1f);
		// After one second of countdown the camera must already have moved from where the loading
		// left it.
		Assert.NotEqual(cam, XCarCamera.instance.transform.position);
		while (!GameUI.isReady)
			Host.frame();
		Host.step(1f);
		XCarController p = race.playerCarEngine;
		// The text is the lap being run over the lap count, so "1/2" shows before any lap is done.
		Assert.Equal("1/2", GameUI.instance.lap.text);
		// getCurLap counts finished laps, so this stops when the first lap is complete.
		drive(40f, () => p.getCurLap() == 1);
		Assert.Equal("2/2", GameUI.instance.lap.text);
		Assert.NotEqual("0", GameUI.instance.speed.text);
		// Each racer has made progress by now: either nodes detected in this lap or a lap already
		// done.
		Assert.All(race.getAllRankedRacers(), c => Assert.True(c.curLapDetectList.Count + c.getCurLap() > 0));
		drive(40f, () => GameUI.levelComplete);
		Assert.Equal(2, p.getCurLap());
		float time = p.totalRunTime;
		Assert.InRange(time, 30f, 70f);
		Assert.Equal(p.rankIdx + "/4", GameUI.instance.rankIdx.text);
		Host.step(3f);
		// Three seconds after the finish the run time is unchanged, so the clock stops at the
		// finish line.
		Assert.Equal(time, p.totalRunTime);
		Assert.True(GameUI.instance.ratingDlg.gameObject.activeSelf);
		Assert.Equal(p.rankIdx.ToString(), GameUI.instance.ratingDlg.rankIdx.text);
		// Stars are 4 minus the rank with a floor of 0: first place gives 3 and fourth gives 0.
		Assert.Equal(System.Math.Max(0, 4 - p.rankIdx), activeStars());
		// 10 more for each brush past, safe drive and broken item on the way
		GameUI ui = GameUI.instance;
		// Index 0 is never used because ranks start at 1. For example, second place with three
		// bonus events gives 30×4 + 10×3 = 150.
		int score = 30 * new[] { 0, 8, 4, 2, 1 }[p.rankIdx] + 10 * (ui.brushPastCount + ui.safeDriveCount + ui.cityBreakCount);
		Assert.Equal(score.ToString(), GameUI.instance.ratingDlg.totalScore.text);
		// The rating's total score is the same amount added to gold.
		Assert.Equal(score, gold() - gold0);
		// The AI drives the player's car on after the finish.
		Assert.True(p.car is XAICar && p.currentSpeedKPH > 50f);
	}

	[Fact]
	public void timeTrialEndsWithItsTimeStars()
	{
		// Sub-level 3 is a time trial, so the player races alone.
		RaceScene race = load(3);
		XCarController p = go(race);
		drive(60f, () => GameUI.levelComplete);
		Host.step(2f);
		Assert.InRange(p.totalRunTime, 20f, 35f);
		Assert.Equal("1", GameUI.instance.ratingDlg.rankIdx.text);
		// A run time in the 20–35 s range earns all three stars, and they are saved for sub-level
		// 3 together with the best time.
		Assert.Equal(3, activeStars());
		Assert.Equal(3, LocalDB.getSubLevelStar(0, 3));
		Assert.Equal(p.totalRunTime, LocalDB.getLevelBestTime(0, 3), 3);
	}

	[Fact]
	public void eliminationRaceEndsByEliminatingTheLastCars()
	{
		RaceScene race = load(1);
		// A car fast enough to stay ahead.
		race.playerCarEngine.topSpeedKPH = 300f;
		XCarController p = go(race);
		// For the first 19 s no car may be eliminated.
		drive(19f, () => false);
		Assert.DoesNotContain(race.getAllRankedRacers(), c => c.eliminated);
		drive(30f, () => race.getAllRankedRacers().Any(c => c.eliminated));
		// Exactly one car is out at the first elimination. It is the one ranked fourth, and the
		// player's rank is then counted out of 3.
		XCarController last = race.getAllRankedRacers().Single(c => c.eliminated);
		Assert.Same(last, race.getAllRankedRacers()[3]);
		Assert.EndsWith("/3", GameUI.instance.rankIdx.text);
		drive(5f, () => false);
		// Five seconds after being eliminated the car is standing still.
		Assert.Equal(0f, last.currentSpeedKPH);
		float lastTime = last.totalRunTime;
		drive(50f, () => GameUI.levelComplete);
		// An eliminated car's time stays frozen until the race ends.
		Assert.Equal(lastTime, last.totalRunTime);
		// The race ends only when every car, the winner included, is marked eliminated, and this
		// happens before a ninth lap.
		Assert.All(race.getAllRankedRacers(), c => Assert.True(c.eliminated));
		Assert.Same(p, race.getAllRankedRacers()[0]);
		Assert.True(p.getCurLap() < 9);
		Host.step(2f);
		Assert.Equal("1", GameUI.instance.ratingDlg.rankIdx.text);
	}

	[Fact]
	public void guideRaceStopsAtEachTriggerUntilTheTaughtButtonThenPaysButKeepsNoResult()
	{
		RaceScene race = guide();
		float gold0 = gold();
		// The guide stops the game with timeScale 0 at each step it teaches.
		Assert.Equal(GuideItem.GuideType.SelectControl, GuideItem.curGuideType);
		Assert.Equal(0f, Time.timeScale);
		// No pause while the guide forces its steps.
		Assert.True(GuideItem.forceGuiding);
		// Pause is pressed while the guide forces its steps, and no pause dialog opens.
		GameUI.instance.onClick(button("BtnPause"));
		Assert.False(GameUI.instance.pauseDlg.gameObject.activeSelf);
		// Choosing touch control ends the first stop.
		GameUI.instance.onClick(button("Touch"));
		Assert.Equal(1f, Time.timeScale);
		// Each lesson's buttons in order; the last lesson needs BtnL and BtnBrakeR held together.
		string[][] taught = { new[] { "BtnL" }, new[] { "BtnNitroL" }, new[] { "BtnNitroR" }, new[] { "BtnBrakeR" }, new[] { "BtnL", "BtnBrakeR" } };
		for (int i = 0; i < taught.Length; i++)
		{
			drive(30f, () => Time.timeScale == 0f);
			// Guide types follow one another from Direction, so the i-th stop is Direction + i;
			// for example, i = 4 is the fifth lesson.
			Assert.Equal(GuideItem.GuideType.Direction + i, GuideItem.curGuideType);
			Vector3 at = race.playerCarEngine.trans.position;
			Host.step(1f);
			// While paused, one second of host time leaves the car where it stopped.
			Assert.Equal(at, race.playerCarEngine.trans.position);
			// drive may have left an arrow held, so both are released before the lesson's own
			// buttons are pressed.
			hold("BtnL", false);
			hold("BtnR", false);
			// A button the guide has not taught yet does nothing.
			if (i < 3)
			{
				hold("BtnBrakeL", true);
				Assert.Equal(0f, Time.timeScale);
			}
			foreach (string b in taught[i])
				hold(b, true);
			Assert.Equal(1f, Time.timeScale);
			foreach (string b in taught[i])
				hold(b, false);
		}
		drive(30f, () => GameUI.levelComplete);
		Assert.Equal(GuideItem.GuideType.GuideEnd, GuideItem.curGuideType);
		Assert.False(GuideItem.forceGuiding);
		// The guide race finishes before a single lap is counted.
		Assert.Equal(0, race.playerCarEngine.getCurLap());
		Host.step(5f);
		RatingDlg r = GameUI.instance.ratingDlg;
		Assert.True(r.gameObject.activeSelf);
		// Its rating pays the coins but keeps no stars, best time, task or wear.
		Assert.NotEqual("0", r.totalCoin.text);
		Assert.Equal(r.totalCoin.text, (gold() - gold0).ToString());
		Assert.Equal(0, LocalDB.getSubLevelStar(0, 0));
		Assert.Equal(0f, LocalDB.getLevelBestTime(0, 0));
		Assert.Equal(0, achieve(XGameConfigs.MissionType.TotalMatch));
		Assert.Equal(0, LocalDB.getCarReducedMaintainNum(0));
	}

	[Fact]
	public void aLapIsDoneWhenEveryNodeIsPassedAndTheLastLapEndsTheRace()
	{
		RaceScene race = load(0);
		XCarController p = race.playerCarEngine;
		// A new lap's list starts with node 0 already in it.
		Assert.Equal(new[] { 0 }, p.curLapDetectList);
		for (int i = 19; i > 0; i--)
			p.addDetectedPoint(i == 5 ? 6 : i);
		p.removeDetectedPoint(19);
		Assert.Equal(0, p.getCurLap());
		// 19 distinct nodes minus the removed 19 leaves 18.
		Assert.Equal(18, p.curLapDetectList.Count);
		p.addDetectedPoint(5);
		p.addDetectedPoint(19);
		// Adding 5 and 19 completes all 20 nodes. The lap counts, this lap's list empties and the
		// whole-race list keeps all 20.
		Assert.Equal(1, p.getCurLap());
		Assert.Empty(p.curLapDetectList);
		Assert.Equal(20, p.totalLapDetectList.Count);
		Assert.Equal("2/2", GameUI.instance.lap.text);
		Assert.False(GameUI.levelComplete);
		for (int i = 0; i < 20; i++)
			p.addDetectedPoint(i);
		// A second full round of 20 nodes ends a two-lap race, and the lap text stays "2/2" rather
		// than going past the count.
		Assert.True(GameUI.levelComplete);
		Assert.Equal("2/2", GameUI.instance.lap.text);
	}

	[Fact]
	public void rankingGoesByLapsThenNodesThenNearnessToTheTarget()
	{
		RaceScene race = load(0);
		XCarController p = race.playerCarEngine;
		XCarController[] ai = race.getAllRankedRacers().Where(c => c.isAI).ToArray();
		Transform[] nodes = XRoadSystem.instance.pathNodes;
		for (int i = 0; i < 20; i++)
			ai[2].addDetectedPoint(i);
		for (int k = 0; k < 2; k++)
		{
			for (int i = 1; i <= 5; i++)
				ai[k].addDetectedPoint(i);
			ai[k].curTargetIdx = 6;
			// Both AIs have nodes 0 to 5 and target node 6, placed back along the road towards
			// node 5: ai[0] 20 m from node 6 and ai[1] 30 m away, so ai[0] ranks higher.
			ai[k].trans.position = nodes[6].position + (nodes[5].position - nodes[6].position).normalized * (20f + 10f * k);
		}
		// The test skips go, so it sets isReady itself before stepping the ranking.
		GameUI.isReady = true;
		Host.step(0.5f);
		// The player has only node 0 and ranks last. Ranks are numbered from 1.
		Assert.Equal(new[] { ai[2], ai[0], ai[1], p }, race.getAllRankedRacers());
		Assert.Equal(new[] { 1, 2, 3, 4 }, race.getAllRankedRacers().Select(c => c.rankIdx));
		Assert.Equal("4/4", GameUI.instance.rankIdx.text);
		// One node more this lap beats being closer to the target.
		ai[1].addDetectedPoint(6);
		Host.step(0.5f);
		// With node 6 added, ai[1] has 7 nodes against ai[0]'s 6, so it takes second place
		// although it is 10 m farther from node 6.
		Assert.Equal(2, ai[1].rankIdx);
	}

	[Fact]
	public void wrongWayIsWarnedThenTheCarIsPutBackOnItsLastNode()
	{
		RaceScene race = load(0);
		XCarController p = go(race);
		// Six seconds of driving puts the car on the road and moving before it is turned.
		drive(6f, () => false);
		hold("BtnL", false);
		hold("BtnR", false);
		Transform tip = GameUI.instance.reverseDirTip;
		Assert.False(tip.gameObject.activeSelf);
		// Turning the car to face backwards raises the warning within half a second.
		p.trans.rotation = Quaternion.LookRotation(-p.trans.forward);
		Host.step(0.5f);
		Assert.True(race.reverseDir && tip.gameObject.activeSelf);
		// Facing on again ends the warning.
		p.trans.rotation = Quaternion.LookRotation(-p.trans.forward);
		Host.step(0.5f);
		Assert.False(race.reverseDir || tip.gameObject.activeSelf);

		p.trans.rotation = Quaternion.LookRotation(-p.trans.forward);
		float t = 0f;
		// t counts the time from the end of that first half second until reverseDir clears. The
		// car is turned back after about 5.5 to 7.5 s more.
		for (Host.step(0.5f); race.reverseDir; t += Host.frameTime)
			Host.frame();
		Assert.InRange(t, 5.5f, 7.5f);
		Assert.False(tip.gameObject.activeSelf);
		XRoadSystem road = XRoadSystem.instance;
		Vector3 dir = road.GetPathNodeDirection(p.curTargetIdx);
		// On a 20-node ring, (target + 19) % 20 is the node before the target; for example, target
		// 0 gives node 19. The car is placed there.
		Assert.True(Vector3.Distance(p.trans.position, road.pathNodes[(p.curTargetIdx + 19) % 20].position) < 0.1f);
		// It is also turned to face along the road's direction at its target and left almost
		// stopped.
		Assert.True(Vector3.Dot(p.trans.forward, dir) > 0.99f);
		Assert.True(p.currentSpeedKPH < 5f);
	}

	[Fact]
	public void pathNodesWrapAtBothEnds()
	{
		TestGame.fresh();
		XRoadSystem road = null;
		Host.build(() =>
		{
			road = new GameObject("Road").AddComponent<XRoadSystem>();
			road.pathNodes = new Transform[4];
			for (int i = 0; i < 4; i++)
			{
				road.pathNodes[i] = new GameObject("Node" + i).transform;
				// Nodes at (0,0,0), (30,0,0), (30,0,40) and (0,0,40) form a 30 by 40 rectangle, so
				// the loop length is 30 + 40 + 30 + 40 = 140.
				road.pathNodes[i].position = new Vector3(i % 3 == 0 ? 0 : 30, 0, i < 2 ? 0 : 40);
			}
		});
		Assert.Equal(new[] { 1, 2, 3, 0 }, new[] { 0, 1, 2, 3 }.Select(road.GetNextIndex));
		// The direction at a node points from the previous node to it: from node 3 (0,0,40) to
		// node 0 (0,0,0) is (0,0,-1).
		Assert.Equal(new Vector3(0, 0, -1), road.GetPathNodeDirection(0));
		Assert.Equal(140f, road.getSplineLength(), 3);
		// The nearest node among those within the height tolerance, so not a road above or below.
		Assert.Equal(3, road.GetNearestPathNode(new Vector3(1, 2, 30), 3f));
		Assert.Equal(-1, road.GetNearestPathNode(new Vector3(1, 20, 30), 3f));
		road.antiClockwise = true;
		// antiClockwise reverses the order, so the node before 3 is 0, and the direction from
		// (0,0,0) to (0,0,40) is forward.
		Assert.Equal(new[] { 3, 0, 1, 2 }, new[] { 0, 1, 2, 3 }.Select(road.GetNextIndex));
		Assert.Equal(Vector3.forward, road.GetPathNodeDirection(3));
	}
}
