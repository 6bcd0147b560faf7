/*
 * Checks the UI widgets where they are used. The match picture fade and the repair bar run on the
 * garage built by GarageTests, and tilt steering runs on races from RaceTests. Buttons, sounds,
 * the comment line, the light ray, the garage car and the input device are tested on bare
 * GameObjects after TestGame.fresh. heard wraps TestGame.logged and keeps only the text after
 * "sound: ", so sound checks compare names and volumes. CircleQueue is checked on its own.
 */
using System.Collections.Generic;
using System.Linq;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// The small widgets where the game's scenes use them (or on their own where no scene does), and
/// CircleQueue's rules.
/// </summary>
public class WidgetTests
{
	// The sounds a person would hear while a runs, from the audio stand-in's log lines.
	static List<string> heard(System.Action a)
	{
		// logged points Host.log at a new list, so each call collects only lines from then on, and
		// an earlier list gets nothing more.
		List<string> l = logged();
		a();
		// Substring(7) drops the seven characters of "sound: ".
		return l.Where(s => s.StartsWith("sound: ")).Select(s => s.Substring(7)).ToList();
	}

	[Fact]
	public void matchPictureFadesInOnEachChoice()
	{
		UISelectMatch sm = GarageTests.choose(GarageTests.garage(), 0, 0);
		UIFadeImage fade = sm.uiPicture.GetComponent<UIFadeImage>();
		System.Func<int, float> choose = i =>
		{
			GarageTests.item(sm, i).toggle.isOn = true;
			// The alpha is read straight after the toggle, so it shows where the fade restarts.
			return sm.uiPicture.color.a;
		};
		Host.step(1f);
		Assert.InRange(choose(1), 0.01f, 0.5f);
		Assert.True(fade.enabled);
		Host.step(1f);
		Assert.Equal(1f, sm.uiPicture.color.a);
		// When the fade reaches full alpha, the component disables itself.
		Assert.False(fade.enabled);
		Assert.InRange(choose(2), 0.01f, 0.5f);
		// A choice while the picture still fades starts it again.
		Host.frame();
		float a = sm.uiPicture.color.a;
		// A new choice during a fade starts over from low alpha, at least 0.1 below where the fade
		// had got to.
		Assert.InRange(choose(3), 0.01f, a - 0.1f);
		Host.step(1f);
		Assert.Equal(1f, sm.uiPicture.color.a);
	}

	[Fact]
	public void repairBarFillsAndTurnsFromRedToGreen()
	{
		GarageUI g = GarageTests.garage();
		LocalDB.updateCarReducedMaintainNum(0, 75);
		LocalDB.startMaintainCar(0);
		MsgFacade.sendMsg(MsgFacade.MsgType.ShowMaintainTimerDlg);
		Image fill = g.maintainTimerDlg.maintainProgress.imgFill;
		// The bar is 100 wide as laid out; 75 of wear leaves a quarter, red.
		Assert.Equal(25f, fill.rectTransform.sizeDelta.x, 1);
		Assert.Equal(Color.red, fill.color);
		// The repair takes 225 s; it fills the rest of the bar over that time.
		Host.frameTime = 0.5f;
		Host.step(45f);
		// 45 s is a fifth of the 225 s repair and refills a fifth of the missing 75, that is 15,
		// so the bar goes from 25 to 40 and turns orange.
		Assert.Equal(40f, fill.rectTransform.sizeDelta.x, 0);
		Assert.Equal(new Color(1, 0.5f, 0, 1), fill.color);
		Host.step(45f);
		// After 90 s, 30 has been refilled, giving 55 and green.
		Assert.Equal(55f, fill.rectTransform.sizeDelta.x, 0);
		Assert.Equal(Color.green, fill.color);
	}

	static void tilt(float x)
	{
		// The car may read its inputs before the tilt sets them: a frame later.
		Host.acceleration = new Vector3(x, 0, -1);
		Host.frame();
		// Two frames, so the steer is read after the new tilt has reached it.
		Host.frame();
	}

	[Fact]
	public void tiltSteersBeyondItsDeadZoneUpToTheFullLock()
	{
		XCarController p = RaceTests.go(RaceTests.load(0));
		// The controls show a moment after GO.
		Host.step(1f);
		// BtnControl switches from touch control to tilt.
		GameUI.instance.onClick(button("BtnControl"));
		Assert.Equal(LocalDB.ControlMode.Tilt, LocalDB.controlMode);
		tilt(-0.2f);
		// Tilts of -0.2 → -0.4 and 0.3 → 0.6 both fit steer = 2 × tilt. A tilt of 0.8 would give
		// 1.6 and is capped at 1.
		Assert.Equal(-0.4f, p.steer, 4);
		Vector3 ahead = p.trans.position + p.trans.forward * 50f;
		Host.step(1f);
		// A point 50 m ahead now lies more than 1 m to the car's right, so a negative steer turns
		// the car left.
		Assert.True(p.trans.InverseTransformPoint(ahead).x > 1f);
		tilt(0.8f);
		Assert.Equal(1f, p.steer);
		tilt(0.04f);
		// 0.04 falls inside the dead zone and gives no steer.
		Assert.Equal(0f, p.steer);

		// In the guide race the tilt steers nothing until the steering lesson, which it ends.
		p = RaceTests.guide().playerCarEngine;
		GameUI.instance.onClick(button("Tilt"));
		tilt(-0.3f);
		// At the control-choice stop, tilt does not steer yet.
		Assert.Equal(0f, p.steer);
		tilt(0f);
		// Runs at most 900 frames, until the guide pauses at its steering lesson.
		for (int i = 0; i < 900 && Time.timeScale > 0f; i++)
			Host.frame();
		Assert.Equal(GuideItem.GuideType.Direction, GuideItem.curGuideType);
		tilt(0.3f);
		// Tilting during the steering lesson ends it and steers at once.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.6f, p.steer, 4);
	}

	[Fact]
	public void buttonsSendThemselvesAndPanelsPlayTheirSounds()
	{
		TestGame.fresh();
		new GameObject("Audio").AddComponent<AudioPlayer>();
		GameObject b = new GameObject("BtnBuy");
		UIButton button = b.AddComponent<UIButton>();
		button.bindData = new XGlobal.XVariant { intValue = 3 };
		b.AddComponent<UITapSound>().tapSoundName = "sfx_click";
		int got = -1;
		button.onClick += sender => got = sender.bindData.intValue;
		// A click plays the tap sound at volume 1 and hands the button itself to onClick, so the
		// handler reads its bindData.
		Assert.Equal(new[] { "sfx_click at volume 1" }, heard(() => Host.click(b)));
		Assert.Equal(3, got);

		GameObject panel = new GameObject("Panel");
		panel.SetActive(false);
		UIActiveSound show = panel.AddComponent<UIActiveSound>();
		show.activeSoundNames = new[] { "voice_wow", "voice_good" };
		// Exactly one voice line plays when the panel is shown.
		Assert.Single(heard(() => panel.SetActive(true)), s => s.StartsWith("voice_"));
		// A delayed one plays after its delay, unless it is switched off before.
		show.delayTime = 0.5f;
		panel.SetActive(false);
		Assert.Empty(heard(() => { panel.SetActive(true); Host.step(0.4f); }));
		// Nothing plays by 0.4 s; the line plays between 0.4 and 0.6 s.
		Assert.Single(heard(() => Host.step(0.2f)));
		panel.SetActive(false);
		Assert.Empty(heard(() => { panel.SetActive(true); show.enabled = false; Host.step(1f); }));
	}

	[Fact]
	public void commentLineEndsWhereItsPointIsOnTheScreen()
	{
		TestGame.fresh();
		GameObject cam = new GameObject("Main Camera", typeof(Camera));
		// The tag lets the board and the ray find this object as the main camera.
		cam.tag = "MainCamera";
		GameObject canvas = new GameObject("Canvas", typeof(Canvas));
		((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
		GameObject board = new GameObject("Board");
		board.transform.SetParent(canvas.transform, false);
		UICommentBoard c = board.AddComponent<UICommentBoard>();
		c.lineStart = new GameObject("Start").transform;
		c.lineEnd = new GameObject("End").transform;
		c.lineStart.SetParent(board.transform, false);
		c.lineEnd.SetParent(board.transform, false);
		c.lineStart.localPosition = new Vector3(-300, -200, 0);
		c.worldEndpoint = new GameObject("Wheel").transform;
		c.worldEndpoint.position = new Vector3(0, 0, 10);
		Host.frame();
		LineRenderer line = board.GetComponent<LineRenderer>();
		// A point straight ahead in the camera's view maps to the centre of the canvas.
		Assert.Equal(Vector3.zero, c.lineEnd.localPosition);
		Assert.Equal(c.lineStart.position, line.positions[0]);
		// A point a quarter of the view to the right: the line's end follows it.
		c.worldEndpoint.position = new Vector3(10 * Mathf.Tan(30 * Mathf.Deg2Rad) * Screen.width / Screen.height * 0.5f, 0, 10);
		Host.frame();
		Assert.Equal(Screen.width / 4f, c.lineEnd.localPosition.x, 2);
		// The line's two points follow the start and end transforms in world space.
		Assert.Equal(c.lineEnd.position, line.positions[1]);
	}

	[Fact]
	public void lightRayTurnsToTheCameraAndFadesByItsAngle()
	{
		TestGame.fresh();
		GameObject cam = new GameObject("Main Camera", typeof(Camera));
		cam.tag = "MainCamera";
		CarLightRay ray = new GameObject("Ray").AddComponent<CarLightRay>();
		ray.meshRenderer = ray.gameObject.AddComponent<MeshRenderer>();
		ray.maxAngle = 90f;
		// The curve goes 0 → 1 → 0 over times 0, 1 and 2.
		ray.curve = new AnimationCurve { keys = new[] { new Keyframe(), new Keyframe { time = 1, value = 1 }, new Keyframe { time = 2 } } };
		cam.transform.position = new Vector3(10, 0, 0);
		cam.transform.rotation = Quaternion.LookRotation(new Vector3(-1, 0, 0));
		Host.frame();
		// A camera on the ray's level turns the ray to face it, and the ray is fully seen.
		Assert.True(Vector3.Distance(Vector3.right, ray.transform.forward) < 0.001f);
		Assert.Equal(1f, ray.meshRenderer.material.color.a, 3);
		// Seen from above at 45 degrees: it keeps upright and is half seen.
		cam.transform.position = new Vector3(0, 10, 10);
		cam.transform.rotation = Quaternion.LookRotation(new Vector3(0, -1, -1));
		Host.frame();
		Assert.True(Vector3.Distance(Vector3.forward, ray.transform.forward) < 0.001f);
		Assert.True(Vector3.Distance(Vector3.up, ray.transform.up) < 0.001f);
		// From 45° above, the ray only turns about the vertical axis and its alpha drops to 0.5.
		Assert.Equal(0.5f, ray.meshRenderer.material.color.a, 3);
	}

	[Fact]
	public void garageCarCentresOnItsAxisAndInputDeviceBindsItsButtonOnce()
	{
		TestGame.fresh();
		CarInGarage car = new GameObject("Car").AddComponent<CarInGarage>();
		car.transform.localPosition = new Vector3(2, 0, 3);
		car.centerAxis = new GameObject("Axis").transform;
		car.centerAxis.SetParent(car.transform, false);
		car.centerAxis.localPosition = new Vector3(0.5f, 0, 1);
		car.resetPosion();
		// The car is moved back by its axis offset: (2,0,3) − (0.5,0,1) = (1.5,0,2). It then
		// disables itself.
		Assert.Equal(new Vector3(1.5f, 0, 2), car.transform.localPosition);
		Assert.False(car.enabled);

		GameObject b = new GameObject("BtnNitro");
		XCarButtonInput input = b.AddComponent<XCarButtonInput>();
		XInputDevice device = b.AddComponent<XInputDevice>();
		Host.frame();
		Assert.Same(input, device.input);
		// On the first frame the device takes the button input on its own object, then switches
		// itself off, so it binds once.
		Assert.False(device.enabled);
	}

	[Fact]
	public void circleQueueOverwritesTheOldestWhenFull()
	{
		CircleQueue<string> q = new CircleQueue<string>(3);
		string v;
		// An empty queue pops false, and a plain Pop or FrontValue gives null.
		Assert.False(q.Pop(out v));
		Assert.Null(q.Pop());
		Assert.Null(q.FrontValue);
		foreach (string s in new[] { "a", "b", "c", "d" })
			q.Push(s);
		Assert.Equal(3, q.Count);
		// The indexer counts from the front, the oldest kept item.
		Assert.Equal(new[] { "b", "c", "d" }, new[] { q[0], q[1], q[2] });
		Assert.Equal("b", q.FrontValue);
		Assert.Equal("d", q.TailValue);
		Assert.True(q.Pop(out v));
		Assert.Equal("b", v);
		// The pop freed a slot, so "e" goes to the tail without dropping anything.
		q.Push("e");
		Assert.Equal("e", q.TailValue);
		Assert.Equal(new[] { "c", "d", "e" }, new[] { q.Pop(), q.Pop(), q.Pop() });
		Assert.Equal(0, q.Count);
		Assert.Null(q.TailValue);
		// A queue of capacity 0 throws IndexOutOfRangeException on its first Push.
		Assert.Throws<System.IndexOutOfRangeException>(() => new CircleQueue<int>(0).Push(1));
	}
}
