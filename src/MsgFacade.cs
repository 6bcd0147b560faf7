/*
 * Keeps a static list of mediators and broadcasts each message id, with an optional body and
 * callback, to all of them.
 */
using UnityEngine;
using System;

public class MsgFacade {
	public enum MsgType {
		ShowMainMenu,
		ShowSelectMatch,
		ShowSelectLevel,
		ShowPauseDlg,
		ShowRaceOverDlg,
		ShowRatingDlg,
		ShowGarage,
		BackToGarage,
		RestartGame,
		ShowMaintainDlg,
		ShowMaintainTimerDlg,
		HideMaintainTimerDlg,
		ShowMissionDlg,
		ShowShopDlg,
		UpdateNums,
		UpdateCurCar,
		Show7DayDlg,
		PaySuccess,
		PayFailed,
		ShowLoginRewardDlg,
		HideLoginRewardDlg,
		ShowUpgradeCar,
		ShowFreeCoinDlg,
		HideFreeCoinDlg,
		ShowInnerShop,
		ShowBuyCarTip,
		ShowGuideScene,
		ShowSettingDlg,
		ShowRankDlg,
		HideRankDlg,
		ShowChangeNameDlg,
		GetFreeRepairSuccess,
		ShowWaitMask,
		HideWaitMask,
		ShowNoticeDlg,
		UpdateNewMissionRewardTip,
		HideCDKeyDlg,
		MissionDlgScrollToReward,
		ShowActiveSaleDlg,
		ShowCarSaleDlg,
		GetFreeMoneySuccess,
		OnBack,
		GetFreeColorSuccess,
		GetFreeTailSuccess,
		GetFreeWheelSuccess,
		GetFreeTrialCarSuccess,
		GetExtraDataSuccess
	}

	/// <summary>
	/// Shared across the whole program; registorMediator keeps it free of duplicates, so each
	/// mediator gets one call per message.
	/// </summary>
	private static System.Collections.Generic.List<MsgMediator> mediators = new System.Collections.Generic.List<MsgMediator>();

	public static void sendMsg(MsgType msgId, object body = null, Action action = null) {
		// Walks from the end so that RemoveAt on a null entry does not shift entries still to be
		// visited; dispatch order is the reverse of registration.
		for (int i = mediators.Count - 1; i >= 0; i--) {
			if (mediators[i] == null) {
				mediators.RemoveAt(i);
				continue;
			}
			mediators[i].handleMsg(msgId, body, action);
		}
	}

	public static void registorMediator(MsgMediator mediator) {
		if (!mediators.Contains(mediator)) {
			mediators.Add(mediator);
		}
	}
	
	/// <summary>
	/// Does nothing if the mediator is not registered.
	/// </summary>
	public static void removeMediator(MsgMediator mediator) {
		mediators.Remove(mediator);
	}
}
