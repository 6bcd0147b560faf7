/*
 * Popup offering free gold and diamonds on cooldowns. Each show, and each successful claim through
 * getFreeMoneySuccess, recomputes the remaining cooldown from a stored start time and the current
 * epoch seconds. Update then counts it down every frame and shows it as hour-format text. Near
 * zero, the button becomes claimable again. Clicking a claim button disables it and asks XGlobal
 * for the reward. The tab enum and the tab, VIP and gift methods carry no behavior.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using XUtils;

public class FreeCoinDlg : BasePopupUI
{
	public enum ShopTabState
	{
		None,
		Diamond,
		Vip,
		CarGift
	}

	public Transform diamondContent;

	private float goldRemainTime;
	private bool goldCounting;
	private Text goldCountDownTxt;
	public Button freeCoinBtn;

	private float diamondRemainTime;
	private bool diamondCounting;
	private Text diamondCountDownTxt;
	public Button freeDiamondBtn;

	private void Update ()
	{
		if (goldCounting) {
			goldRemainTime -= Time.deltaTime;
			// Seconds are converted to milliseconds for convertToHourTime; for example, 90.5 s
			// remaining passes 90500.
			goldCountDownTxt.text = XUtils.Tools.convertToHourTime ((int)(goldRemainTime * 1000));
			// Below 0.01 s, updateFreeCoinState(true) stops the countdown and re-enables the
			// button.
			if (goldRemainTime < 0.01f) {
				updateFreeCoinState (true);
			}
		}

		if (diamondCounting) {
			diamondRemainTime -= Time.deltaTime;
			diamondCountDownTxt.text = XUtils.Tools.convertToHourTime ((int)(diamondRemainTime * 1000));
			if (diamondRemainTime < 0.01f) {
				updateFreeDiamondState (true);
			}
		}
	}

	public override void show (Action showCompleteEvent = null)
	{
		base.show (showCompleteEvent);
		// Each countdown label is looked up once under its button's "Time" child and cached. This
		// lookup must run before onDiamondTab, which is what starts the countdowns Update writes
		// to.
		if (goldCountDownTxt == null) {
			goldCountDownTxt = freeCoinBtn.transform.Find ("Time").GetComponent<Text> ();
			diamondCountDownTxt = freeDiamondBtn.transform.Find ("Time").GetComponent<Text> ();
		}
		onDiamondTab (true);
	}

	public override void ShowAnimationEnd ()
	{
		base.ShowAnimationEnd ();
	}

	public override void hide (Action hideCompleteEvent = null)
	{
		base.hide (hideCompleteEvent);
	}

	public override void HideAnimationEnd ()
	{
		base.HideAnimationEnd ();
	}

	public void setShopTab (ShopTabState state)
	{
		switch (state) {
		case ShopTabState.Diamond:
			break;
		case ShopTabState.Vip:
			break;
		case ShopTabState.CarGift:
			break;
		}
	}

	public void commonClick (GameObject btn)
	{
		switch (btn.name) {
		case "WatchGold":
			// Disabled right away so the claim can't repeat while the request is pending; only a
			// later state refresh enables the button again.
			freeCoinBtn.interactable = false;
			XGlobal.getFreeGold();
			break;
		case "WatchDia":
			freeDiamondBtn.interactable = false;
			XGlobal.getFreeDiamond();
			break;
		}
	}

	public void onDiamondTab (bool state)
	{
		diamondContent.gameObject.SetActive (state);
		// Once the claim limit is reached, the countdown is hidden, the "Text" label is shown and
		// the button stays disabled.
		if (LocalDB.freeCoinCount >= XGlobal.XReadOnly.MAX_FREE_COIN_COUNT) {
			goldCounting = false;
			goldCountDownTxt.gameObject.SetActive (false);
			freeCoinBtn.transform.Find ("Text").gameObject.SetActive (true);
			freeCoinBtn.interactable = false;
		} else {
			// Converts to seconds since the epoch, taken in local time: ticks are 100 ns, so
			// dividing by 10,000,000 gives seconds. Example: with an interval of 3600 and a start
			// time 1000 s ago, 2600 s remain.
			long nowSeconds = (DateTime.Now.Ticks - TimeZone.CurrentTimeZone.ToLocalTime (new System.DateTime (1970, 1, 1, 0, 0, 0)).Ticks) / 10000000;
			goldRemainTime = XGlobal.XReadOnly.FREE_COIN_INTERVAL - (nowSeconds - LocalDB.getFreeCoinStartTime ());
			if (goldRemainTime > 0) {
				updateFreeCoinState (false);
			} else {
				updateFreeCoinState (true);
			}
		}

		if (LocalDB.freeCoinCount >= XGlobal.XReadOnly.MAX_FREE_COIN_COUNT) {
			diamondCounting = false;
			diamondCountDownTxt.gameObject.SetActive (false);
			freeDiamondBtn.transform.Find ("Text").gameObject.SetActive (true);
			freeDiamondBtn.interactable = false;
		} else {
			long nowSeconds = (DateTime.Now.Ticks - TimeZone.CurrentTimeZone.ToLocalTime (new System.DateTime (1970, 1, 1, 0, 0, 0)).Ticks) / 10000000;
			diamondRemainTime = XGlobal.XReadOnly.FREE_DIAMOND_INTERVAL - (nowSeconds - LocalDB.getFreeDiamondStartTime ());
			if (diamondRemainTime > 0) {
				updateFreeDiamondState (false);
			} else {
				updateFreeDiamondState (true);
			}
		}
	}

	public void onVipTab (bool state)
	{
	}

	public void onCarGiftTab (bool state)
	{
	}

	private void updateVipPage (int page)
	{
	}

	public void buyVipSuccess ()
	{
		updateVipPage (LocalDB.vipLv);
	}

	public void checkCarGiftState ()
	{
	}

	/// <summary>
	/// state true means claimable: counting stops, the button is enabled, the "Text" label is shown
	/// and the countdown is hidden; false does the reverse.
	/// </summary>
	private void updateFreeCoinState (bool state)
	{
		goldCounting = !state;
		freeCoinBtn.interactable = state;
		goldCountDownTxt.gameObject.SetActive (!state);
		freeCoinBtn.transform.Find ("Text").gameObject.SetActive (state);
	}

	private void updateFreeDiamondState (bool state)
	{
		diamondCounting = !state;
		freeDiamondBtn.interactable = state;
		diamondCountDownTxt.gameObject.SetActive (!state);
		freeDiamondBtn.transform.Find ("Text").gameObject.SetActive (state);
	}

	public void getFreeMoneySuccess ()
	{
		onDiamondTab (true);
	}
}
