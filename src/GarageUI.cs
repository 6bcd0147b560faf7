/*
 * Mediates the garage scene: once registered with MsgFacade, it turns each message into showing or
 * hiding one of its dialogs, switching between the main menu and the garage panel, or forwarding
 * pay and back events. Start picks the first screen by comparing the stored XGlobal with the
 * current one. OnDestroy unregisters this mediator and drops the main menu's listener. Two buttons
 * open their dialogs directly instead of by message.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The garage scene's mediator: opens and closes the garage dialogs by message, as GameUI does in
/// the race.
/// </summary>
public class GarageUI : MonoBehaviour,MsgMediator {
	public UIMainMenu mainMenu;
	public GameObject garage;
	public UISelectLevel selectLevel;
	public UISelectMatch selectMatch;
	public ShopDlg shopDlg;
	public FreeCoinDlg freeCoinDlg;
	public MissionDlg missionDlg;
	public SettingDlg settingDlg;
	public RankDlg rankDlg;
	public ChangeNameDlg changeNameDlg;
	public DriverInfo driverInfo;
	public LoginRewardDlg loginRewardDlg;
	public NoticeDlg noticeDlg;
	public CarSaleDlg carSaleDlg;
	public MaintainTimerDlg maintainTimerDlg;
	public CDKeyDlg cdKeyDlg;

	public Transform moneyPanel;
	public GameObject waitMask;

	// The XGlobal of the run that last entered the garage. A destroyed one compares equal to null,
	// so a new run starts at the main menu and a return from a race at the garage.
	private static XGlobal enteredWith;

	/// <summary>
	/// Registering in Awake, before any Start of the scene runs, lets messages sent from those
	/// Starts reach this mediator.
	/// </summary>
	void Awake(){
		MsgFacade.registorMediator(this);
	}

	void Start(){
		if(enteredWith == XGlobal.instance)
			showGarage();
		else
			mainMenu.show();
		// Stored only after the comparison, so only the first Start of a run sees a mismatch.
		enteredWith = XGlobal.instance;
	}

	void OnDestroy(){
		MsgFacade.removeMediator(this);
		mainMenu.removeMsgListener();
	}

	// Buttons of the garage screen whose dialogs no message opens.
	public void onClick(GameObject obj){
		// Dispatch is by the clicked object's name; any other name does nothing.
		switch(obj.name){
		case "BtnDriver":
			driverInfo.show();
			break;
		case "BtnCDKey":
			cdKeyDlg.show();
			break;
		}
	}

	public void handleMsg(MsgFacade.MsgType msgId, object body, System.Action action){
		switch(msgId)
		{
		// The main menu is registered as a mediator as well before it is shown, so it receives
		// messages alongside this one.
		case MsgFacade.MsgType.ShowMainMenu:
			garage.SetActive(false);
			MsgFacade.registorMediator(mainMenu);
			mainMenu.show(action);
			break;
		case MsgFacade.MsgType.ShowGarage:
			// The car sale dialog is hidden first, whether or not it is open.
			carSaleDlg.hide();
			showGarage();
			break;
		case MsgFacade.MsgType.ShowGuideScene:
			XGlobal.instance.curCfgMatch = XGlobal.instance.guideMatch;
			UILoading.LoadGameLevel(XGlobal.XReadOnly.GUIDE_SCENE);
			break;
		case MsgFacade.MsgType.ShowSelectLevel:
			selectLevel.show(action);
			break;
		case MsgFacade.MsgType.ShowSelectMatch:
			selectMatch.show(action);
			break;
		case MsgFacade.MsgType.ShowShopDlg:
			shopDlg.show(action);
			// A null body opens the shop on tab None; otherwise the body must be a boxed
			// ShopTabState.
			shopDlg.setShopTab(body == null ? ShopDlg.ShopTabState.None : (ShopDlg.ShopTabState)body);
			break;
		case MsgFacade.MsgType.ShowFreeCoinDlg:
			freeCoinDlg.show(action);
			break;
		case MsgFacade.MsgType.HideFreeCoinDlg:
			freeCoinDlg.hide(action);
			break;
		case MsgFacade.MsgType.GetFreeMoneySuccess:
			// Both dialogs can be open at once; each one showing gets the success.
			if(shopDlg.isShow)
				shopDlg.getFreeMoneySuccess();
			if(freeCoinDlg.isShow)
				freeCoinDlg.getFreeMoneySuccess();
			break;
		case MsgFacade.MsgType.ShowMissionDlg:
			missionDlg.show(action);
			break;
		case MsgFacade.MsgType.MissionDlgScrollToReward:
			if(missionDlg.isShow)
				missionDlg.scrollToRewardItem();
			break;
		case MsgFacade.MsgType.ShowSettingDlg:
			settingDlg.show(action);
			break;
		case MsgFacade.MsgType.ShowRankDlg:
			// Until the rank has been uploaded the message is ignored; after that the dialog shows
			// the locally saved rank data and gets no callback, whatever action came with the
			// message.
			if(XGlobal.rankUploaded == false)
				break;
			XGlobal.rankGetting = false;
			rankDlg.setRankInfo(LocalDB.localRankData);
			rankDlg.show(null);
			break;
		case MsgFacade.MsgType.HideRankDlg:
			rankDlg.hide(action);
			break;
		case MsgFacade.MsgType.ShowChangeNameDlg:
			changeNameDlg.show(action);
			break;
		case MsgFacade.MsgType.ShowLoginRewardDlg:
			loginRewardDlg.show(action);
			break;
		case MsgFacade.MsgType.HideLoginRewardDlg:
			loginRewardDlg.hide(action);
			break;
		case MsgFacade.MsgType.ShowNoticeDlg:
			// The body must be the notice text, and it is set before the dialog shows.
			noticeDlg.setNoticeData((string)body);
			noticeDlg.show(action);
			break;
		case MsgFacade.MsgType.ShowCarSaleDlg:
			carSaleDlg.show(action);
			// The body must be a boxed CarSaleFrom; unboxing a null body throws.
			carSaleDlg.updateContent((CarSaleDlg.CarSaleFrom)body);
			break;
		case MsgFacade.MsgType.ShowMaintainTimerDlg:
			maintainTimerDlg.show(action);
			break;
		case MsgFacade.MsgType.HideMaintainTimerDlg:
			maintainTimerDlg.hide(action);
			break;
		case MsgFacade.MsgType.GetFreeRepairSuccess:
			// Like PaySuccess and PayFailed, this message carries a boxed int in body.
			maintainTimerDlg.repairComplete((int)body);
			break;
		case MsgFacade.MsgType.HideCDKeyDlg:
			cdKeyDlg.hide(action);
			break;
		case MsgFacade.MsgType.UpdateNums:
			updateNums();
			break;
		case MsgFacade.MsgType.ShowWaitMask:
			waitMask.SetActive(true);
			break;
		case MsgFacade.MsgType.HideWaitMask:
			waitMask.SetActive(false);
			break;
		case MsgFacade.MsgType.PaySuccess:
			GameUI.paySuccess((int)body);
			break;
		case MsgFacade.MsgType.PayFailed:
			GameUI.payFailed((int)body);
			break;
		case MsgFacade.MsgType.OnBack:
			TipManager.instance.onBack();
			break;
		}
	}

	private void showGarage(){
		// Back leaves the game from the main menu only.
		mainMenu.removeMsgListener();
		garage.SetActive(true);
		updateNums();
	}

	private void updateNums(){
		// Subtracting LocalDB's salt turns the stored values into the shown amounts; for example,
		// a stored gold of -928646 shows as 100.
		moneyPanel.Find("BG-diamond/Lab-Money").GetComponent<Text>().text = (LocalDB.gold - -928746f).ToString();
		moneyPanel.Find("BG-diamond/Lab-Diamond").GetComponent<Text>().text = (LocalDB.diamond - -928746f).ToString();
	}
}
