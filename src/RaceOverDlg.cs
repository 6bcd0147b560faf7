/*
 * Shows the race results table from RaceScene's ranked racers. show fills each row's player, time,
 * car and rank labels and colours the local player green, while Update keeps the times current
 * every frame. Hiding plays an exit animation and finishes the base hide 0.5 s later, and the
 * hiding flag blocks repeated Next clicks in between.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RaceOverDlg : BasePopupUI {
	public List<Transform> rankList;

	private bool hiding = false;

	void Update() {
		XCarController[] racers = RaceScene.instance.getAllRankedRacers();
		int len = racers.Length;
		// Rows past the racer count are hidden and dropped from rankList, so later frames and
		// later shows no longer touch them.
		for (int i = rankList.Count - 1; i >= 0; i--) {
			if (i >= len) {
				rankList[i].gameObject.SetActive(false);
				rankList.RemoveAt(i);
			} else {
				rankList[i].gameObject.SetActive(true);
				// Time is scaled by 1000 and truncated before formatting: 83.456 becomes 83456.
				rankList[i].Find("Lab-Time").GetComponent<Text>().text = XUtils.Tools.convertToMinuteTime((int)(racers[i].totalRunTime * 1000));
			}
		}
	}

	public override void show(System.Action showCompleteEvent = null) {
		base.show(showCompleteEvent);
		hiding = false;

		XCarController[] racers = RaceScene.instance.getAllRankedRacers();
		int len = racers.Length;
		Transform item = null;
		Text lab = null;
		bool isAI = true;
		Color c = Color.white;
		for (int i = rankList.Count - 1; i >= 0; i--) {
			if (i >= len) {
				rankList[i].gameObject.SetActive(false);
				rankList.RemoveAt(i);
			} else {
				item = rankList[i];
				rankList[i].gameObject.SetActive(true);
				isAI = racers[i].isAI;
				lab = item.Find("Lab-Player").GetComponent<Text>();
				if (isAI) {
					c = Color.white;
					lab.text = racers[i].playerName;
				} else {
					c = Color.green;
					lab.text = "You";
				}
				lab.color = c;
				lab = item.Find("Lab-Time").GetComponent<Text>();
				lab.text = XUtils.Tools.convertToMinuteTime((int)(racers[i].totalRunTime * 1000));
				lab.color = c;
				lab = item.Find("Lab-Car").GetComponent<Text>();
				lab.text = racers[i].carName;
				lab.color = c;
				lab = item.Find("Lab-Rank").GetComponent<Text>();
				lab.color = c;
			}
		}

		RiseSdk.Instance.CloseBanner();

		if (!LocalDB.hasFreeAd) {
			RiseSdk.Instance.ShowAd("passlevel");
		}
	}

	public override void hide(System.Action hideCompleteEvent = null) {
		// The base hide, and the hideCompleteEvent passed to it, runs only after the 0.5 s delay.
		transform.GetComponent<Animator>().Play("RaceOverOut");
		DelayInvoke.delayDo(() => {
			this.hiding = false;
			base.hide(hideCompleteEvent);
		}, 0.5f);
	}

	public void onClick(GameObject obj) {
		switch (obj.name) {
		case "BtnNext":
			// Clicks are ignored until the delayed hide resets the flag; ShowRatingDlg is sent
			// from the callback passed to hide.
			if (hiding) {
				return;
			}
			hiding = true;
			hide(() => {
				MsgFacade.sendMsg(MsgFacade.MsgType.ShowRatingDlg, null, null);
			});
			break;
		}
	}

	public override void HideAnimationEnd() {
		base.HideAnimationEnd();
	}
}
