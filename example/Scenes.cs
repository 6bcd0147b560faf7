/*
 * Builds in code the objects that the game's components expect to find in its scenes and prefabs.
 * registerAll gives Host a builder for each scene and prefab name. boot builds the Global object
 * (configs, XGlobal, audio, the loading screen), then asks UILoading for the garage and steps
 * frames until it is shown. garage and race each make a canvas, the tip manager and their dialogs,
 * then set each component's fields and button listeners by hand. Small helpers (go, add, dlg, at,
 * label, button, tab) put every object under its parent, so the child paths the components look up
 * by name exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using EngineHost;
using Cfg = XGameConfigs;

/// <summary>
/// What the missing scenes and the boot scene held: the builders of the Garage and race scenes and
/// of the prefabs, the objects that live through every scene and the designer values.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Radius of the ring that ring(), the starting grid, the race camera and the camera sweeps are
	/// all placed on; node 0 sits at (R, 0, 0).
	/// </summary>
	const float R = 150f; // the track: a ring of 20 path nodes, 47 m apart

	public static void registerAll()
	{
		Host.registerScene(XGlobal.XReadOnly.GARAGE_SCENE_NAME, garage);
		// levels() builds new objects here and again in boot, but both calls give the same scene
		// names, so every match the config lists has a scene registered.
		foreach (Cfg.MatchLevel l in levels())
			foreach (Cfg.Match m in l.matches)
				Host.registerScene(m.scene, () => race(false));
		// The guide scene uses the same race builder with guide set, which adds the training
		// triggers along the road.
		Host.registerScene(XGlobal.XReadOnly.GUIDE_SCENE, () => race(true));
		// These names match the Resources.Load paths used by car(), prefabs() and boot.
		Host.registerPrefab("Cars/Falcon", () => car("Falcon"));
		Host.registerPrefab("Cars/Viper", () => car("Viper"));
		Host.registerPrefab("Cars/Beetle", () => car("Beetle"));
		Host.registerPrefab("Cars/Traffic", () => car("Traffic"));
		Host.registerPrefab("UI/MatchListItem", matchItem);
		Host.registerPrefab("GameCamera", () =>
		{
			GameObject g = new GameObject("GameCamera", typeof(Camera));
			// Each countdown label is a child of Countdown, and each one's text is its own name.
			foreach (string n in new[] { "3", "2", "1", "GO" })
				label(n, g.transform.Find("Countdown"), n);
			go("FxPos", g.transform);
			return g;
		});
	}

	// The boot scene: configs, XGlobal, audio and the loading screen, then the garage.
	public static void boot()
	{
		// Captured by the build lambda so that the wait loop below can watch the loading screen
		// after the build has run.
		UILoading loading = null;
		Host.build(() =>
		{
			GameObject g = go("Global", null);
			Cfg c = g.AddComponent<Cfg>();
			// The list order gives the car indices: Falcon 0 (free), Viper 1 and Beetle 2.
			// saleCarIdx and needCarIdx 1 in levels() mean Viper, and match() uses 0, 1 and 2 for
			// its racers.
			c.cars = new List<Cfg.Car> { car("Falcon", Cfg.CarRange.D, 180, 6, 15, 20, Cfg.PriceType.Gold, 0), car("Viper", Cfg.CarRange.B, 230, 4.5f, 20, 26, Cfg.PriceType.Gold, 5000),
				car("Beetle", Cfg.CarRange.D, 150, 7, 10, 18, Cfg.PriceType.Gold, 1500) };
			c.matchLevels = levels();
			// The first daily task pays 2 diamonds; the others use task's default of gold.
			c.dailyTasks = new[] { task(Cfg.MissionType.CompleteTask, 3, "Complete {num} daily tasks", 2, Cfg.PriceType.Diamond),
				task(Cfg.MissionType.TotalMatch, 3, "Finish {num} races", 300), task(Cfg.MissionType.Classic, 2, "Finish {num} classic races", 200),
				task(Cfg.MissionType.Vs, 1, "Win a 1 VS 1 race", 200), task(Cfg.MissionType.Timer, 1, "Finish a time trial", 200),
				task(Cfg.MissionType.UpgradeCar, 1, "Upgrade your car", 150) };
			// Both arrays hold six entries, so any mission id from 0 to 5 also indexes
			// achievements.
			c.achievements = new[] { task(Cfg.MissionType.TotalMatch, 10, "Finish {num} races", 5, Cfg.PriceType.Diamond),
				task(Cfg.MissionType.Rank1st, 3, "Win {num} races", 1000), task(Cfg.MissionType.UpgradeCar, 5, "Upgrade {num} times", 500),
				task(Cfg.MissionType.MaintenanceCar, 3, "Repair your car {num} times", 300), task(Cfg.MissionType.Elimination, 3, "Survive {num} eliminations", 400),
				task(Cfg.MissionType.BrushPast, 10, "Brush past {num} cars", 10, Cfg.PriceType.Diamond) }; // MissionItem reads achievements[id] for tasks too
			XGlobal x = g.AddComponent<XGlobal>();
			// the boot scene took the native screen size, which the quality settings scale
			XGlobal.screenW = Screen.width;
			XGlobal.screenH = Screen.height;
			// The training match has one lap, one racer and no traffic, and uses match's default
			// star times of 150, 120 and 100.
			x.guideMatch = match(Cfg.MatchType.Classic, XGlobal.XReadOnly.GUIDE_SCENE, "Training Ground", 1, 1, 0);
			x.matchModeInfo = new[] { "Finish first of all racers.", "The last car is out every 20 seconds.", "Beat one rival.",
				"Beat the clock: the faster, the more stars.", "Try the match's car." };
			x.carColors = new[] { Color.red, Color.blue, Color.green, Color.yellow, Color.white, Color.black, new Color(0, 1, 1), new Color(1, 0, 1), Color.gray, new Color(1, 0.5f, 0) };
			x.carRangeImg = new Sprite[6];
			x.vipSet = new XGlobal.VipSet[5];
			// VIP level i earns 10·(i+1)% more on rewards and 50·(i+1) extra diamonds. For
			// example, i = 4 gives 0.5 and 250. Free paint starts at the third level (i ≥ 2).
			for (int i = 0; i < 5; i++)
				x.vipSet[i] = new XGlobal.VipSet { taskReward = 0.1f * (i + 1), achievementReward = 0.1f * (i + 1), levelReward = 0.1f * (i + 1), paintForFree = i >= 2, extraGetDiamond = 50 * (i + 1) };
			go("AudioPlayer", null).AddComponent<AudioPlayer>();
			loading = canvas("UILoading").gameObject.AddComponent<UILoading>();
			loading.loadCompleteClip = Resources.Load<AudioClip>("Sounds/sfx_load_complete");
			loading.playerList = new Transform[6];
			// Six racer slots sit under Loading/Player, one for each starting point that race()
			// builds.
			for (int i = 0; i < 6; i++)
				loading.playerList[i] = go("Racer" + i, loading.transform.Find("Loading/Player")).transform;
		});
		UILoading.LoadGarageLevel(XGlobal.XReadOnly.GARAGE_SCENE_NAME);
		// Waits for two things: the garage must be the loaded scene and the loading screen must be
		// hidden. After 100 frames the loop ends either way, and the caller carries on in whatever
		// scene is loaded.
		for (int i = 0; i < 100 && (Application.loadedLevelName != XGlobal.XReadOnly.GARAGE_SCENE_NAME || loading.gameObject.activeSelf); i++)
			Host.frame();
	}

	static Cfg.MatchLevel[] levels()
	{
		// The arguments are type, scene, shown name, laps, racers, traffic cars and optional star
		// times. Downtown, for example, has 2 laps, 3 AI racers and 3 traffic cars. Tunnel is one
		// lap with no racers, and its stars come at 60, 45 and 35 seconds.
		Cfg.MatchLevel city = new Cfg.MatchLevel { name = "CITY", saleCarIdx = 1, saleCarLevelIdx = 4, saleCarOldPrice = 5000, saleCarNewPrice = 3500, matches = new[] {
			match(Cfg.MatchType.Classic, "LV1_01_City", "Downtown", 2, 3, 3),
			match(Cfg.MatchType.Elimination, "LV1_02_City", "Harbour", 9, 3, 0),
			match(Cfg.MatchType.OneVsOne, "LV1_03_City", "Bridge", 2, 1, 2),
			match(Cfg.MatchType.TimeTrail, "LV1_04_City", "Tunnel", 1, 0, 2, 60, 45, 35),
			match(Cfg.MatchType.TestDrive, "LV1_05_City", "Seaside", 1, 2, 0) } };
		// The test drive requires car 1 (Viper). The elimination requires range B, which is
		// Viper's range in boot's car list.
		city.matches[4].needCarIdx = 1;
		city.matches[1].needCarRange = Cfg.CarRange.B;
		// Desert opens with 9 stars or 30 diamonds. Its time trial also needs 12 stars.
		Cfg.MatchLevel desert = new Cfg.MatchLevel { name = "DESERT", unlockStarNum = 9, saleCarIdx = 1, saleCarLevelIdx = 0, saleCarOldPrice = 5000, saleCarNewPrice = 4000,
			unlockPrice = new Cfg.CarPrice { priceType = Cfg.PriceType.Diamond, price = 30 }, matches = new[] {
			match(Cfg.MatchType.Classic, "LV2_01_Desert", "Canyon", 2, 4, 3),
			match(Cfg.MatchType.TimeTrail, "LV2_02_Desert", "Dunes", 1, 0, 2, 55, 42, 33) } };
		desert.matches[1].unlockStarNum = 12;
		return new[] { city, desert };
	}

	// timeStar from the one-star time down
	static Cfg.Match match(Cfg.MatchType type, string scene, string show, int lap, int racers, int traffic, params float[] timeStar)
	{
		// With no times given, every match gets the same default of 150, 120 and 100 seconds.
		Cfg.Match m = new Cfg.Match { type = type, scene = scene, showSceneName = show, lap = lap, racers = new Cfg.Racer[racers],
			obstacleAiCars = new Cfg.ObstacleAiCarSet[traffic], timeStar = timeStar.Length > 0 ? timeStar : new float[] { 150, 120, 100 } };
		// More than three racers alternate Falcon and Viper (i % 2 gives 0, 1, 0, …). Otherwise
		// every racer drives Beetle (index 2), as in all the matches built here.
		for (int i = 0; i < racers; i++)
			m.racers[i] = new Cfg.Racer { carIndex = racers > 3 ? i % 2 : 2, carColor = Color.red, performance = 100 };
		// Traffic cars alternate direction, starting clockwise at i = 0.
		for (int i = 0; i < traffic; i++)
			m.obstacleAiCars[i] = new Cfg.ObstacleAiCarSet { clockwise = i % 2 == 0 };
		return m;
	}

	static Cfg.Car car(string name, Cfg.CarRange range, float top, float acc, float nos, float handle, Cfg.PriceType pt, float price)
	{
		Cfg.Car c = new Cfg.Car { name = name, carRangeId = range, topSpeed = top, acc = acc, nosSpeed = nos, handle = handle, color = Color.white, decalColor = Color.white,
			unlockPrice = new Cfg.CarPrice { priceType = pt, price = price }, fullUpgradePrice = new Cfg.CarPrice { priceType = Cfg.PriceType.Diamond, price = 30 },
			upgradePrices = new Cfg.Price[5] };
		// The first three upgrades cost gold in steps of 300, 250, 200 and 200, so i = 2 costs
		// 900, 750, 600 and 600. The last two cost diamonds: i = 3 costs 15, 12, 9 and 9, and i =
		// 4 costs 20, 16, 12 and 12.
		for (int i = 0; i < 5; i++)
			c.upgradePrices[i] = new Cfg.Price { priceType = i < 3 ? Cfg.PriceType.Gold : Cfg.PriceType.Diamond, topSpeed = i < 3 ? 300 * (i + 1) : 5 * i, acc = i < 3 ? 250 * (i + 1) : 4 * i, nosSpeed = i < 3 ? 200 * (i + 1) : 3 * i, handle = i < 3 ? 200 * (i + 1) : 3 * i };
		// Both car models are the single prefab registered under Cars/ plus the car's name.
		c.lowpoly = c.standard = Resources.Load("Cars/" + name);
		return c;
	}

	static Cfg.MissionSet task(Cfg.MissionType type, int num, string describe, float reward, Cfg.PriceType pt = Cfg.PriceType.Gold)
	{
		// missionName is the enum's name, such as "TotalMatch". The reward is in gold unless
		// another price type is passed.
		return new Cfg.MissionSet { type = type, completeNum = num, describe = describe, missionName = type.ToString(), reward = new Cfg.CarPrice { priceType = pt, price = reward } };
	}

	static void garage()
	{
		// Each scene builds its own XGamePrefabs, so match list items and traffic cars can load in
		// the garage and in races.
		prefabs();
		Transform c = canvas("Canvas");
		tips(c);
		GarageUI g = add<GarageUI>("GarageUI", c);
		g.waitMask = go("WaitMask", c, false);
		g.mainMenu = dlg<UIMainMenu>("MainMenu", c);
		g.garage = go("Garage", c, false);
		g.moneyPanel = go("MoneyPanel", c).transform;
		UISelectLevel lv = g.selectLevel = dlg<UISelectLevel>("SelectLevel", c);
		// One level item for each of the two levels that levels() returns.
		lv.levelItems = new List<Transform> { go("Level1", lv.transform).transform, go("Level2", lv.transform).transform };
		lv.unlockedBigLevel = go("unlockedBigLevel", lv.transform);
		// The unlock button is wired to the dialog's own handler, which is how a tap found through
		// the button reaches onUnlock.
		button("Btn-Unlock", lv.unlockedBigLevel.transform, lv.onUnlock);
		UISelectMatch sm = g.selectMatch = dlg<UISelectMatch>("SelectMatch", c);
		sm.uiPicture = add<RawImage>("uiPicture", sm.transform);
		sm.uiPicture.gameObject.AddComponent<UIFadeImage>().enabled = false;
		sm.pageIcons = new[] { add<Image>("Page1", sm.transform), add<Image>("Page2", sm.transform) };
		button("Btn-RaceNow", sm.transform.Find("Panel"), sm.onRaceNow);
		ShopDlg shop = g.shopDlg = dlg<ShopDlg>("ShopDlg", c);
		ToggleGroup tabs = add<ToggleGroup>("Tabs", shop.transform);
		// All three tabs share one ToggleGroup. Each tab's handler is bound by method name, so the
		// names must match ShopDlg's methods exactly.
		shop.diamondTg = tab(tabs, "diamondTg", shop, "onDiamondTab");
		shop.vipTg = tab(tabs, "vipTg", shop, "onVipTab");
		shop.carGiftTg = tab(tabs, "carGiftTg", shop, "onCarGiftTab");
		for (int i = 1; i <= 5; i++)
			go("Car" + i, shop.transform.Find("carGiftContent/MatchList/Content")); // the gift packs, named as commonClick reads them
		for (int i = 1; i <= 8; i++)
			go("Box " + i, shop.transform.Find("diamondContent")); // the gem packs and gold boxes
		shop.vipLeftBtn = go("Btn-ArrowL", shop.transform.Find("vipContent"));
		shop.vipRightBtn = go("Btn-ArrowR", shop.transform.Find("vipContent"));
		go("VipBuy", shop.transform.Find("vipContent/BG/Btn")); // the VIP button's argument, hidden with it at the top level
		// The same two button names appear again in FreeCoinDlg. A name lookup that counts only
		// active objects finds whichever of the two dialogs is shown.
		add<Button>("WatchGold", shop.transform.Find("diamondContent"));
		add<Button>("WatchDia", shop.transform.Find("diamondContent"));
		FreeCoinDlg fc = g.freeCoinDlg = dlg<FreeCoinDlg>("FreeCoinDlg", c);
		fc.freeCoinBtn = add<Button>("WatchGold", fc.transform);
		fc.freeDiamondBtn = add<Button>("WatchDia", fc.transform);
		MissionDlg ms = g.missionDlg = dlg<MissionDlg>("MissionDlg", c);
		// The mission item template is made hidden through dlg. Its reward button calls the
		// template's own onGetReward.
		ms.originItem = dlg<MissionItem>("MissionItem", ms.transform);
		ms.originItem.getRewardBtn = button("getRewardBtn", ms.originItem.transform, ms.originItem.onGetReward);
		tabs = add<ToggleGroup>("Tabs", ms.transform);
		ms.taskBtn = tab(tabs, "taskBtn", ms, "onTaskTab");
		ms.achieveBtn = tab(tabs, "achieveBtn", ms, "onAchieveTab");
		g.settingDlg = settings(dlg<SettingDlg>("SettingDlg", c));
		g.rankDlg = dlg<RankDlg>("RankDlg", c);
		g.changeNameDlg = dlg<ChangeNameDlg>("ChangeNameDlg", c);
		g.driverInfo = dlg<DriverInfo>("DriverInfo", c);
		LoginRewardDlg lr = g.loginRewardDlg = dlg<LoginRewardDlg>("LoginRewardDlg", c);
		for (int i = 0; i < 7; i++)
		{
			// Day slots 2 and 6 give a car. Slots with i % 3 == 1 (1 and 4) give 10 and 25
			// diamonds. The rest give 500·(i+1) gold, for example 2000 on slot 3. Every slot also
			// gives 10·(i+1) diamonds.
			bool isCar = i == 2 || i == 6;
			lr.rewardSet[i] = new LoginRewardDlg.LoginRewardSet { reward1Type = isCar ? LoginRewardDlg.LoginRewardType.Car : i % 3 == 1 ? LoginRewardDlg.LoginRewardType.Diamond : LoginRewardDlg.LoginRewardType.Gold,
				reward1Num = isCar ? 1 : i % 3 == 1 ? 5 * (i + 1) : 500 * (i + 1), reward2Type = LoginRewardDlg.LoginRewardType.Diamond, reward2Num = 10 * (i + 1) };
		}
		g.noticeDlg = dlg<NoticeDlg>("NoticeDlg", c);
		CarSaleDlg cs = g.carSaleDlg = dlg<CarSaleDlg>("CarSaleDlg", c);
		// each buy button in the panel that updateContent shows for its sale
		add<Button>("OnlyCar", cs.transform.Find("onlyCarPanel"));
		add<Button>("TestCar", cs.transform.Find("testDrivePanel"));
		add<Button>("LevelCar", cs.transform.Find("levelCarPanel"));
		// The free trial button sits under an "ads" child of the sale dialog.
		button("Btn-FreeTrial", cs.transform.Find("ads"), cs.onGetFreeTrialCar);
		g.maintainTimerDlg = dlg<MaintainTimerDlg>("MaintainTimerDlg", c);
		g.maintainTimerDlg.maintainProgress = add<UIProgressBar>("maintainProgress", g.maintainTimerDlg.transform);
		// finishBtn is stored as a Transform but freeRepairBtn as a GameObject, matching the types
		// of the dialog's fields.
		g.maintainTimerDlg.finishBtn = button("finishBtn", g.maintainTimerDlg.transform, g.maintainTimerDlg.onDiamondRepair).transform;
		g.maintainTimerDlg.freeRepairBtn = button("freeRepairBtn", g.maintainTimerDlg.transform, g.maintainTimerDlg.onVedioRepair);
		g.cdKeyDlg = dlg<CDKeyDlg>("CDKeyDlg", c);
		add<Button>("Confirm", g.cdKeyDlg.transform); // the game locks it for a second after a code is sent
	}

	static void race(bool guide)
	{
		prefabs();
		XRoadSystem road = go("Road", null).AddComponent<XRoadSystem>();
		road.pathNodes = new Transform[20];
		for (int i = 0; i < 20; i++)
			road.pathNodes[i] = at("Node" + i, road.transform, ring(i, 0));
		// a grid of two columns just before node 0, facing the way to node 1 (+z)
		road.startingPoints = new Transform[6];
		for (int i = 0; i < 6; i++)
			road.startingPoints[i] = at("Start" + i, road.transform, new Vector3(R - 4 + i % 2 * 8, 0, -6 - i / 2 * 8));
		GameObject cam = go("Main Camera", null);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<XCarCamera>();
		// The camera starts at (150, 4, −40), behind the last row of the grid.
		cam.transform.position = new Vector3(R, 4, -40);
		RaceScene scene = go("RaceScene", null).AddComponent<RaceScene>();
		scene.obstacleAiCarPoints = go("TrafficPoints", null).transform;
		// Traffic points sit at nodes 4, 8, 12 and 16. Nodes 8 and 16 are 5 m outside the ring and
		// nodes 4 and 12 are 5 m inside.
		for (int i = 4; i < 20; i += 4)
			at("Point" + i, scene.obstacleAiCarPoints, ring(i, i % 8 == 0 ? 5 : -5));
		scene.startCamPath = camPath("StartCam", 1);
		// A side of −1 mirrors the 1 VS 1 sweeps across the road.
		scene.startCamPath_OneVsOne = camPath("StartCam1VS1", -1);
		// breakable items (blank art): a row across the road at nodes 5 and 15
		for (int i = 0; i < 6; i++)
		{
			// i / 3 picks node 5 or node 15, and i % 3 · 8 − 8 sets the radius offset to −8, 0 or
			// 8 m across the road.
			GameObject item = at("Item" + i, null, ring(5 + i / 3 * 10, i % 3 * 8 - 8)).gameObject;
			item.layer = LayerMask.NameToLayer(XGlobal.XReadOnly.ITEM_LAYER);
			SphereCollider col = item.AddComponent<SphereCollider>();
			col.isTrigger = true;
			col.radius = 1.5f;
		}
		if (guide)
		{
			GuideItem.GuideType[] steps = { GuideItem.GuideType.Direction, GuideItem.GuideType.Nitro1, GuideItem.GuideType.Nitro2, GuideItem.GuideType.Brake, GuideItem.GuideType.Drift, GuideItem.GuideType.GuideEnd };
			for (int i = 0; i < steps.Length; i++)
			{
				// The six guide triggers sit on nodes 2, 4, … 12 in the order of steps. Each
				// trigger has a radius of 15 m, wide enough to catch a car anywhere across the
				// road.
				GameObject t = at(steps[i].ToString(), null, ring(2 + 2 * i, 0)).gameObject;
				t.AddComponent<GuideItem>().guideType = steps[i];
				SphereCollider col = t.AddComponent<SphereCollider>();
				col.isTrigger = true;
				col.radius = 15;
			}
		}

		Transform c = canvas("GameUI");
		tips(c);
		GameUI ui = c.gameObject.AddComponent<GameUI>();
		Transform b = ui.baseUI = go("BaseUI", c).transform;
		Transform k = go("Control-Touch", b).transform;
		foreach (string n in new[] { "BtnL", "BtnR", "BtnBrakeL", "BtnBrakeR", "BtnNitroL", "BtnNitroR" })
			add<XCarButtonInput>(n, k);
		// The tilt layout steers with two plain XCarInput buttons and has only one brake button
		// and one nitro button.
		k = go("Control-Tilt", b).transform;
		XCarTiltInput tilt = k.gameObject.AddComponent<XCarTiltInput>();
		tilt.leftInput = add<XCarInput>("BtnL", k);
		tilt.rightInput = add<XCarInput>("BtnR", k);
		add<XCarButtonInput>("BtnBrakeR", k);
		add<XCarButtonInput>("BtnNitroL", k);
		// the bonus tips, hidden till the race shows them
		ui.driftTip = go("driftTip", b, false).GetComponent<RectTransform>();
		// Each bonus tip is named without spaces, for example PerfectNitroTip, and holds a Lab
		// text.
		foreach (string n in new[] { "Perfect Nitro", "City Break", "Safe Drive", "Brush Past" })
			label("Lab", go(n.Replace(" ", "") + "Tip", b, false).transform, n);
		label("Tilt", b.Find("Control-Option"), "TILT");
		label("Touch", b.Find("Control-Option"), "TOUCH");
		string[] hints = { "Steer to follow the road", "Tap NITRO to boost", "Boost again", "Tap BRAKE to slow down", "Steer and brake together to drift" };
		// Both control layouts get the same five hints under GuideTips/Touch and GuideTips/Tilt;
		// only Tip0 starts with text specific to its layout.
		foreach (string n in new[] { "Touch", "Tilt" })
			for (int i = 0; i < 5; i++)
				label("Tip" + i, b.Find("GuideTips/" + n), (i == 0 ? (n == "Touch" ? "Tap the arrows: " : "Tilt the phone: ") : "") + hints[i]);
		ui.ratingDlg = dlg<RatingDlg>("RatingDlg", c);
		ui.ratingDlg.gameObject.AddComponent<AnimatorControler>().进场动画延时 = 0; // its score counts up after it has come in
		ui.ratingDlg.stars = new Transform[3];
		for (int i = 0; i < 3; i++)
			ui.ratingDlg.stars[i] = label("Star" + (i + 1), ui.ratingDlg.transform, "*").transform;
		ui.pauseDlg = settings(dlg<PauseDlg>("PauseDlg", c));
		ui.raceOverDlg = dlg<RaceOverDlg>("RaceOverDlg", c);
		// Six rank rows, one per starting point on the grid.
		ui.raceOverDlg.rankList = new List<Transform>();
		for (int i = 0; i < 6; i++)
			ui.raceOverDlg.rankList.Add(go("Rank" + (i + 1), ui.raceOverDlg.transform).transform);
		ui.maintainDlg = dlg<MaintainDlg>("MaintainDlg", c);
		ui.maintainDlg.maintainProgress = add<UIProgressBar>("maintainProgress", ui.maintainDlg.transform);
		ui.maintainDlg.repairBtn = button("repairBtn", ui.maintainDlg.transform, ui.maintainDlg.onGoldRepair).transform;
		ui.maintainDlg.finishBtn = button("finishBtn", ui.maintainDlg.transform, ui.maintainDlg.onDiamondRepair).transform;
		ui.maintainDlg.freeRepairBtn = button("freeRepairBtn", ui.maintainDlg.transform, ui.maintainDlg.onVedioRepair);
		ui.upgradeCarDlg = dlg<UpgradeCarDlg>("UpgradeCarDlg", c);
		ui.upgradeCarDlg.fullBtn = button("fullBtn", ui.upgradeCarDlg.transform, ui.upgradeCarDlg.onFullUpgrade).transform;
		ui.upgradeCarDlg.freeCoinBtn = button("freeCoinBtn", ui.upgradeCarDlg.transform, ui.upgradeCarDlg.onFreeGold);
		ui.innerShop = dlg<InnerShop>("InnerShop", c);
		ui.rankDlg = dlg<RankDlg>("RankDlg", c);
		ui.changeNameDlg = dlg<ChangeNameDlg>("ChangeNameDlg", c);
	}

	// the camera's three sweeps during "3, 2, 1": past the grid on one side, from behind, then low in
	// front, each looking at the start line
	static RaceScene.CameraPath camPath(string name, float side)
	{
		Transform p = go(name, null).transform;
		// Every sweep looks at this point, (150, 1, −10), just ahead of the grid's first row.
		Transform line = at("StartLine", p, new Vector3(R, 1, -10));
		RaceScene.CameraPath c = new RaceScene.CameraPath { pathSet = new RaceScene.CameraPathSet[3], lookAtType = new GoLookAtType[3], lookAtTarget = new Transform[3] };
		Vector3[] from = { new Vector3(side * 15, 3, -30), new Vector3(side * 6, 6, -45), new Vector3(-side * 8, 2, 8) };
		Vector3[] by = { new Vector3(0, 0, 12), new Vector3(-side * 6, -2, 10), new Vector3(side * 8, 0, 0) };
		for (int i = 0; i < 3; i++)
		{
			c.pathSet[i] = new RaceScene.CameraPathSet { pathNode = new Transform[3] };
			for (int j = 0; j < 3; j++)
				c.pathSet[i].pathNode[j] = at("Cam" + i + j, p, new Vector3(R, 0, 0) + from[i] + j * by[i]);
			c.lookAtType[i] = GoLookAtType.TargetTransform;
			c.lookAtTarget[i] = line;
		}
		return c;
	}

	static Vector3 ring(int node, float side)
	{
		// π/10 per node makes 20 nodes one full turn. side moves the point outward for positive
		// values and inward for negative ones.
		float a = node * Mathf.PI / 10;
		return new Vector3((R + side) * Mathf.Cos(a), 0, (R + side) * Mathf.Sin(a));
	}

	static void prefabs()
	{
		XGamePrefabs p = go("XGamePrefabs", null).AddComponent<XGamePrefabs>();
		p.uiMatchListItem = Resources.Load("UI/MatchListItem");
		p.obstacleAiCar = new[] { Resources.Load<GameObject>("Cars/Traffic") };
	}

	static void tips(Transform c)
	{
		TipManager m = add<TipManager>("TipManager", c);
		// All five tips start hidden until TipManager shows one.
		m.normalTip = go("NormalTip", m.transform, false).transform;
		m.getCarTip = go("GetCarTip", m.transform, false).transform;
		m.payPushTip = go("PayPushTip", m.transform, false).transform;
		m.ratePushTip = go("RatePushTip", m.transform, false).transform;
		m.suggestion = go("Suggestion", m.transform, false).transform;
		label("Text", m.payPushTip, "Become a VIP: more coins from every race!");
		label("Text", m.ratePushTip, "Enjoying the races? Rate us!");
		label("Text", m.suggestion, "Tell us what to make better");
		button("Btn-Ok", m.getCarTip, m.onGetCarTipOk);
		button("Btn-Vip", m.payPushTip, m.goToGetVip);
		button("Btn-Rate", m.ratePushTip, m.goToRate);
		button("Btn-NotRate", m.ratePushTip, m.notGoRate);
		button("Btn-Submit", m.suggestion, m.submitSuggestion);
	}

	// Transform.Find makes the missing parts of these paths
	static GameObject car(string name)
	{
		GameObject g = new GameObject(name);
		XCarController c = g.AddComponent<XCarController>();
		g.AddComponent<XAICar>();
		// This collider and layer are what make the car a car to other objects.
		g.AddComponent<SphereCollider>().radius = 2;
		g.layer = LayerMask.NameToLayer(XGlobal.XReadOnly.CAR_NORMAL_LAYER);
		c.wheelFL = g.transform.Find("Wheels/Wheel/Wheel_L");
		c.wheelFR = g.transform.Find("Wheels/Wheel/Wheel_R");
		c.wheelRL = g.transform.Find("Wheels/Wheel/Wheel_Back_L");
		c.wheelRR = g.transform.Find("Wheels/Wheel/Wheel_Back_R");
		g.transform.Find("Tails/Tail");
		g.transform.Find("Tails/Tail1");
		// Traffic cars are capped at 70 km/h; the racing cars keep the controller's own speed.
		if (name == "Traffic")
			c.topSpeedKPH = 70;
		return g;
	}

	static GameObject matchItem()
	{
		GameObject g = new GameObject("MatchItem");
		UIMatchListItem m = g.AddComponent<UIMatchListItem>();
		m.toggle = g.AddComponent<Toggle>();
		m.stars = new GameObject[3];
		m.grayStars = new Image[3];
		for (int i = 0; i < 3; i++)
		{
			m.stars[i] = go("Star" + i, g.transform);
			m.grayStars[i] = add<Image>("GrayStar" + i, g.transform);
		}
		return g;
	}

	// the volume sliders and option toggles of SettingDlg and PauseDlg, wired as in the inspector
	static T settings<T>(T d) where T : BaseUI
	{
		foreach (string n in new[] { "music", "sound" })
		{
			Slider s = add<Slider>(n + "Slider", d.transform);
			s.onValueChanged.AddListener(handler<float>(d, n + "ValueChange"));
			// T must have public fields named musicSlider and soundSlider (and the four toggles
			// below). Without them, GetField returns null and SetValue throws.
			typeof(T).GetField(n + "Slider").SetValue(d, s);
		}
		foreach (string n in new[] { "blur", "shock", "highQuality", "mediumQuality" })
		{
			Toggle t = add<Toggle>(n + "Toggle", d.transform);
			t.onValueChanged.AddListener(handler<bool>(d, n + "ValueChange"));
			typeof(T).GetField(n + "Toggle").SetValue(d, t);
		}
		return d;
	}

	static UnityAction<A> handler<A>(Component target, string method)
	{
		// Delegate.CreateDelegate throws ArgumentException if the target has no instance method of
		// that name taking an A, so a misspelt handler fails while the scene is built.
		return (UnityAction<A>)Delegate.CreateDelegate(typeof(UnityAction<A>), target, method);
	}

	// a button whose onClick the inspector wired to its handler
	static GameObject button(string name, Transform parent, UnityAction onClick)
	{
		Button b = add<Button>(name, parent);
		b.onClick.AddListener(onClick);
		return b.gameObject;
	}

	static Toggle tab(ToggleGroup group, string name, Component dlg, string method)
	{
		Toggle t = add<Toggle>(name, group.transform);
		t.group = group;
		t.onValueChanged.AddListener(handler<bool>(dlg, method));
		return t;
	}

	static GameObject go(string name, Transform parent, bool active = true)
	{
		GameObject g = new GameObject(name);
		// SetParent with false keeps the local position, so a new child starts at its parent's
		// origin.
		if (parent != null)
			g.transform.SetParent(parent, false);
		// Objects made inactive here are still found later by Transform.Find, but a lookup that
		// counts only active objects skips them.
		g.SetActive(active);
		return g;
	}

	static T add<T>(string name, Transform parent) where T : Component
	{
		return go(name, parent).AddComponent<T>();
	}

	// a dialog starts hidden; its trans is its own transform, not a child the serialiser would make
	static T dlg<T>(string name, Transform parent) where T : BaseUI
	{
		T d = go(name, parent, false).AddComponent<T>();
		// trans must be set here because the dialog is built in code rather than loaded from a
		// serialised scene.
		d.trans = d.transform;
		return d;
	}

	static Transform at(string name, Transform parent, Vector3 pos)
	{
		Transform t = go(name, parent).transform;
		// The position is set after parenting and in world space, so it stays the same whatever
		// the parent's transform is.
		t.position = pos;
		return t;
	}

	static Text label(string name, Transform parent, string text)
	{
		Text t = add<Text>(name, parent);
		t.text = text;
		return t;
	}

	static Transform canvas(string name)
	{
		GameObject g = go(name, null);
		// Program's screen listing starts from root objects that carry a Canvas, so every UI tree
		// hangs under one of these.
		g.AddComponent<Canvas>();
		return g.transform;
	}
}
