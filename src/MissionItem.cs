/*
 * Shows one daily task or achievement row and pays out its reward. updateState looks up the
 * mission config, reads progress and claimed state from LocalDB, and toggles the reward icons, the
 * claimed mark, the hook and the claim button; it also caches the id, index and type. onGetReward
 * relies on that cache, so updateState must run first, and onGetReward calls updateState again
 * afterwards to redraw the row as claimed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionItem : BasePopupUI {
	public Transform gold;
	public Transform diamond;
	public Text nameTxt;
	public Text describTxt;
	public Text progressTxt;
	public GameObject gettedObj;
	public GameObject completeObj;
	public GameObject getRewardBtn;
	
	/// <summary>
	/// Set by updateState from the LocalDB progress and claim state.
	/// </summary>
	[HideInInspector]
	public bool completed = false;
	[HideInInspector]
	public bool rewardGetted = false;

	private int itemId = 0;
	private int itemIndex = 0;
	private MissionDlg.ContentType type = MissionDlg.ContentType.None;

	public override void show(System.Action showCompleteEvent = null) {
		base.show(showCompleteEvent);
	}

	public override void ShowAnimationEnd() {
		base.ShowAnimationEnd();
	}
	
	public override void hide(System.Action hideCompleteEvent = null) {
		base.hide(hideCompleteEvent);
	}
	
	public override void HideAnimationEnd() {
		base.HideAnimationEnd();
	}
	
	public void onGetReward() {
		float vipBonus = 0;
		// A negative VIP level leaves the bonus at 0; otherwise achievements use
		// achievementReward, and tasks replace it with taskReward.
		if (LocalDB.vipLv >= 0) {
			vipBonus = XGlobal.instance.vipSet[LocalDB.vipLv].achievementReward;
		}
		XGameConfigs.MissionSet mission = XGameConfigs.instance.achievements[itemId];
		if (type == MissionDlg.ContentType.Task) {
			mission = XGameConfigs.instance.dailyTasks[itemId];
			if (LocalDB.vipLv >= 0) {
				vipBonus = XGlobal.instance.vipSet[LocalDB.vipLv].taskReward;
			}
		}

		// Price types other than Gold or Diamond grant nothing, but the reward is still marked as
		// claimed below.
		if (mission.reward.priceType == XGameConfigs.PriceType.Gold) {
			LocalDB.updateGold((int)(mission.reward.price * (1 + vipBonus)));
		} else if (mission.reward.priceType == XGameConfigs.PriceType.Diamond) {
			LocalDB.updateDiamond((int)(mission.reward.price * (1 + vipBonus)));
		}
		// Broadcasts UpdateNums to every registered mediator after the balance changes.
		MsgFacade.sendMsg(MsgFacade.MsgType.UpdateNums, null, null);
		
		LocalDB.updateMissionRewardGetted(mission.type, type, itemId, true);
		updateState(itemId, itemIndex, type);
	}

	public void updateState(int id, int index, MissionDlg.ContentType contentType) {
		itemId = id;
		itemIndex = index;
		type = contentType;
		float vipBonus = 0;
		if (LocalDB.vipLv >= 0) {
			vipBonus = XGlobal.instance.vipSet[LocalDB.vipLv].achievementReward;
		}
		XGameConfigs.MissionSet mission = XGameConfigs.instance.achievements[id];
		if (contentType == MissionDlg.ContentType.Task) {
			mission = XGameConfigs.instance.dailyTasks[id];
			if (LocalDB.vipLv >= 0) {
				vipBonus = XGlobal.instance.vipSet[LocalDB.vipLv].taskReward;
			}
		}

		XGameConfigs.MissionType missionType = mission.type;
		int curProgress = LocalDB.getMissionProgress(missionType, contentType, id);
		XGameConfigs.CarPrice rewardPrice = mission.reward;
		nameTxt.text = mission.missionName;
		describTxt.text = mission.describe.Replace("{num}", mission.completeNum.ToString());
		// Progress text is capped at the goal: a progress of 7 against a goal of 5 shows 5/5.
		progressTxt.text = (curProgress > mission.completeNum ? mission.completeNum : curProgress) + "/" + mission.completeNum;
		rewardGetted = LocalDB.isMissionRewardGetted(missionType, contentType, id);
		completed = curProgress >= mission.completeNum;
		// Claimed rows hide both reward icons and the button and always show the hook; unclaimed
		// rows show only the icon that matches the price type.
		if (rewardGetted) {
			gold.gameObject.SetActive(false);
			diamond.gameObject.SetActive(false);
			gettedObj.SetActive(true);
			completeObj.transform.Find("Hook").gameObject.SetActive(true);
			getRewardBtn.SetActive(false);
		} else {
			gold.gameObject.SetActive(rewardPrice.priceType == XGameConfigs.PriceType.Gold);
			diamond.gameObject.SetActive(rewardPrice.priceType == XGameConfigs.PriceType.Diamond);
			// Both labels get the same boosted amount, truncated toward zero: a price of 100 with
			// a 0.25 bonus shows 125.
			gold.Find("Text").GetComponent<Text>().text = ((int)(rewardPrice.price * (1 + vipBonus))).ToString();
			diamond.Find("Text").GetComponent<Text>().text = ((int)(rewardPrice.price * (1 + vipBonus))).ToString();
			gettedObj.SetActive(false);
			completeObj.transform.Find("Hook").gameObject.SetActive(completed);
			getRewardBtn.SetActive(true);
			// The button stays visible until the reward is claimed, but it only accepts clicks
			// once progress reaches completeNum.
			getRewardBtn.GetComponent<Button>().interactable = completed;
		}
	}
}
