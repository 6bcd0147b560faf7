/*
 * Seven-day login reward popup backed by LocalDB. On show it picks the claim or continue button
 * and marks each day's slot. Claiming grants the current day's reward, records whether a car was
 * given, refreshes the slots and asks MsgFacade to hide the dialog.
 */
using UnityEngine;

public class LoginRewardDlg : BasePopupUI
{
	public enum LoginRewardType
	{
		Gold,
		Diamond,
		Car
	}

	[System.Serializable]
	public class LoginRewardSet
	{
		public LoginRewardType reward1Type;
		public int reward1Num;
		public LoginRewardType reward2Type;
		public int reward2Num;
	}
	/// <summary>
	/// Indexed by login day minus one; updateRewardState reads seven entries, so fewer would fail
	/// there.
	/// </summary>
	public LoginRewardSet[] rewardSet = new LoginRewardSet[7];

	Transform[] rewardItems;

	public override void show(System.Action showCompleteEvent = null) {
		transform.Find("Btn-Reward").gameObject.SetActive(LocalDB.hasLoginReward);
		transform.Find("Btn-Continue").gameObject.SetActive(!LocalDB.hasLoginReward);

		base.show(showCompleteEvent);

		// Slots "Day 1" to "Day 7" are found once and cached; commonClick's refresh relies on show
		// having run first.
		if (rewardItems == null) {
			rewardItems = new Transform[7];
			var daysTrans = trans.Find("Day");
			for (int i = 0; i < 7; i++) {
				rewardItems[i] = daysTrans.Find("Day " + (i + 1));
			}
		}

		updateRewardState();

	}

    public override void ShowAnimationEnd()
    {
        base.ShowAnimationEnd();
    }

    public override void hide(System.Action hideCompleteEvent = null) {
        base.hide(hideCompleteEvent);
    }

    public override void HideAnimationEnd()
    {
        base.HideAnimationEnd();
    }

	public void commonClick(GameObject btn) {
		switch (btn.name) {
		case "Btn-Close":
			MsgFacade.sendMsg(MsgFacade.MsgType.HideLoginRewardDlg);
			break;
		case "Btn-Reward":
			// Only the upper bound is checked; loginDay 3 reads rewardSet[2].
			if (LocalDB.loginDay - 1 < rewardSet.Length) {
				var dayReward = rewardSet[LocalDB.loginDay - 1];
				var rewardType = dayReward.reward1Type;
				var rewardNum = dayReward.reward1Num;
				// An already unlocked car falls back to the second reward, e.g. day 3 giving
				// reward2 instead.
				if (rewardType == LoginRewardType.Car && LocalDB.isCarUnlocked(rewardNum)) {
					rewardType = dayReward.reward2Type;
					rewardNum = dayReward.reward2Num;
				}

				switch (rewardType) {
				case LoginRewardType.Car:
					LocalDB.updateCarUnlocked(rewardNum, true);
					// This per-day flag tells updateRewardState whether Reward1 or Reward2 was
					// actually received.
					LocalDB.updateLoginRewardCar(LocalDB.loginDay - 1, true);
					break;
				case LoginRewardType.Diamond:
					LocalDB.updateDiamond(rewardNum);
					LocalDB.updateLoginRewardCar(LocalDB.loginDay - 1, false);
					break;
				case LoginRewardType.Gold:
					LocalDB.updateGold(rewardNum);
					LocalDB.updateLoginRewardCar(LocalDB.loginDay - 1, false);
					break;
				}
			}

			// Runs even when the day is out of range, so claiming always ends the pending reward.
			LocalDB.updateLoginReward(false);
			MsgFacade.sendMsg(MsgFacade.MsgType.UpdateNums);
			trans.Find("Btn-Reward").gameObject.SetActive(false);
			trans.Find("Btn-Continue").gameObject.SetActive(true);

			updateRewardState();

			MsgFacade.sendMsg(MsgFacade.MsgType.HideLoginRewardDlg);
			break;
		case "Btn-Continue":
			MsgFacade.sendMsg(MsgFacade.MsgType.HideLoginRewardDlg);
			break;
		}
	}

	void updateRewardState() {
		int day = LocalDB.loginDay - 1;
		for (int i = 0; i < 7; i++) {
			var reward = rewardSet[i];
			// Past days show as claimed with the recorded reward; current and later days show the
			// car only while still locked.
			if (i < day) {
				rewardItems[i].Find("Get").gameObject.SetActive(true);
				if (rewardSet[i].reward1Type == LoginRewardType.Car) {
					rewardItems[i].Find("Reward1").gameObject.SetActive(LocalDB.loginRewardCar(i));
					rewardItems[i].Find("Reward2").gameObject.SetActive(!LocalDB.loginRewardCar(i));
				}
			}
			else {
				if (reward.reward1Type == LoginRewardType.Car) {
					rewardItems[i].Find("Reward1").gameObject.SetActive(!LocalDB.isCarUnlocked(reward.reward1Num));
					rewardItems[i].Find("Reward2").gameObject.SetActive(LocalDB.isCarUnlocked(reward.reward1Num));
				}
				rewardItems[i].Find("Get").gameObject.SetActive(false);
			}
		}
	}
}
