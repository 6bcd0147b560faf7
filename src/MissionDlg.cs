/*
 * Builds one mission row per daily task and per achievement when the dialog wakes, then refreshes
 * every row each time it is shown. Task rows map to config entries through
 * XGlobal.instance.taskIdxes, and achievement rows map to config entries by position. Two panels
 * share a single ScrollRect, and whichever tab turns on becomes its content. Hiding turns both
 * panels off and saves LocalDB.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionDlg : BasePopupUI {
	public enum ContentType {
		Task,
		Achieve,
		None,
	}

	public ScrollRect scroll;
	public RectTransform taskPanel;
	public RectTransform achievePanel;
	public MissionItem originItem;
	public Toggle taskBtn;
	public Toggle achieveBtn;

	/// <summary>
	/// Filled once by initItems in config order, so list position i matches taskIdxes[i] or
	/// achievement i when show refreshes the rows.
	/// </summary>
	private List<MissionItem> taskItems = new List<MissionItem>();
	private List<MissionItem> achieveItems = new List<MissionItem>();

	void Awake() {
		initItems();
	}

	public override void show(Action showCompleteEvent = null) {
		base.show(showCompleteEvent);
		achieveBtn.isOn = true;
		taskBtn.isOn = true;
		// Row i of the task list shows daily task taskIdxes[i]; the counts match because initItems
		// sized the task list from the same array.
		for (int i = taskItems.Count - 1; i >= 0; i--) {
			taskItems[i].updateState(XGlobal.instance.taskIdxes[i], i, ContentType.Task);
		}
		for (int i = achieveItems.Count - 1; i >= 0; i--) {
			achieveItems[i].updateState(i, i, ContentType.Achieve);
		}
	}

	public override void ShowAnimationEnd() {
		base.ShowAnimationEnd();
	}

	public override void hide(Action hideCompleteEvent = null) {
		base.hide(hideCompleteEvent);
		onTaskTab(false);
		onAchieveTab(false);
		LocalDB.save();
	}

	public override void HideAnimationEnd() {
		base.HideAnimationEnd();
	}

	void initItems() {
		XGameConfigs.MissionSet[] missions = null;
		// The template is active only while cloning, so each copy starts active; it is switched
		// off again at the end so the template itself stays hidden.
		originItem.gameObject.SetActive(true);
		for (int loop = 0; loop < 2; loop++) {
			MissionItem item = null;
			ContentType contentType = ContentType.None;
			Transform panel = taskPanel;
			if (loop == 0) {
				contentType = ContentType.Task;
				panel = taskPanel;
				missions = new XGameConfigs.MissionSet[XGlobal.instance.taskIdxes.Length];
				for (int i = 0, max = missions.Length; i < max; i++) {
					missions[i] = XGameConfigs.instance.dailyTasks[XGlobal.instance.taskIdxes[i]];
				}
			} else {
				contentType = ContentType.Achieve;
				panel = achievePanel;
				missions = XGameConfigs.instance.achievements;
			}
			if (missions != null) {
				for (int i = 0, max = missions.Length; i < max; i++) {
					item = Instantiate(originItem);
					// SetParent keeps the world transform, so scale, rotation and local z are
					// reset afterwards to make each row sit flat inside its panel.
					item.transform.SetParent(panel);
					item.transform.localScale = Vector3.one;
					item.transform.localRotation = Quaternion.identity;
					Vector3 pos = item.transform.localPosition;
					pos.z = 0;
					item.transform.localPosition = pos;
					if (contentType == ContentType.Task) {
						taskItems.Add(item);
					} else {
						achieveItems.Add(item);
					}
				}
			}
		}
		originItem.gameObject.SetActive(false);
	}

	public void onTaskTab(bool state) {
		taskPanel.gameObject.SetActive(state);
		if (state) {
			scroll.content = taskPanel;
		}
	}

	public void onAchieveTab(bool state) {
		achievePanel.gameObject.SetActive(state);
		if (state) {
			scroll.content = achievePanel;
			scrollToRewardItem();
		}
	}

	public void scrollToRewardItem() {
		// The position is set after 0.15 s, and only if the dialog is still shown, the achievement
		// panel is still the scroll content, and an unclaimed index is set (a negative value means
		// there is none).
		DelayInvoke.delayDo(() => {
			if (this.isShow && scroll.content == achievePanel && XGlobal.firstAchieveRewardNoGettedIdx >= 0) {
				Vector2 pos = achievePanel.anchoredPosition;
				// This treats all rows as equal height: a 1000-unit panel with 10 achievements and
				// index 3 gives y = 300.
				pos.y = achievePanel.rect.height / XGameConfigs.instance.achievements.Length * XGlobal.firstAchieveRewardNoGettedIdx;
				achievePanel.anchoredPosition = pos;
			}
		}, 0.15f);
	}
}
