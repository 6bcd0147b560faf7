/*
 * Runs a timed maintenance for the current car. show reads the car's maintain count from LocalDB
 * and either offers a gold-paid start or, when a start time is stored, resumes the countdown.
 * Update ticks repairTime down and fills the bar from a baseline taken on its first frame. Paying
 * 2 diamonds or reaching zero calls repairComplete, which resets the UI and updates the stored
 * maintain count.
 */
using UnityEngine;
public class MaintainDlg : BasePopupUI
{
	/// <summary>
	/// Baseline for the bar, taken on the first repairing frame: oldTime is the remaining time and
	/// oldvalue the part of the bar still to fill. OnEnable clears the flag so each opening takes a
	/// new baseline.
	/// </summary>
	bool recordFirstTime = false;
	float oldvalue = 0;
	float oldTime = 0;
	public Transform repairBtn;
	public Transform finishBtn;
	public UIProgressBar maintainProgress;
	public UnityEngine.UI.Text maintainTime;
	public Transform gold;
	public Transform diamond;
	public GameObject freeRepairBtn;
	bool repairing;
	float repairTime;
	private void Awake()
	{
		maintainProgress.MaxValue = 100;
	}

	void OnEnable()
	{
		recordFirstTime = false;
	}

	/// <summary>
	/// Stores the bar value under the car's name, and the next baseline starts from it.
	/// </summary>
	void OnDisable()
	{
		LocalDB.updatecurCarrepairvalue(XGameConfigs.instance.cars[LocalDB.curCarIdx].name,maintainProgress.Value);
	}
	/// <summary>
	/// On resume, rebuilds the remaining time from the wall clock because Update does not run
	/// during the pause.
	/// </summary>
	void OnApplicationPause(bool isPause)
	{
		if (!isPause)
		{
			// Elapsed is the tick difference to the epoch divided by 10,000,000, that is whole
			// seconds, minus the stored start. Duration is maintainNum × (car index + 1) × 3, so
			// count 30 on car index 2 lasts 270 seconds.
			float elapsed = (System.DateTime.Now.Ticks - System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0)).Ticks) / 10000000 - LocalDB.getCarStartMaintainTime(LocalDB.curCarIdx);
			float duration = LocalDB.getCarReducedMaintainNum(LocalDB.curCarIdx) * (LocalDB.curCarIdx + 1) * 3;
			repairTime = duration - elapsed;
		}
	}
	void Update()
	{
		if (repairing)
		{
			repairTime -= UnityEngine.Time.deltaTime;
			if (!recordFirstTime)
			{
				recordFirstTime = true;
				oldTime = repairTime;
				float savedValue = LocalDB.getcurCarrepairvalue(XGameConfigs.instance.cars[LocalDB.curCarIdx].name);
				// A stored -1 or 100 is taken as no partial value, so the baseline falls back to
				// the bar's current value.
				if (savedValue == -1 || savedValue == 100)
				{
					oldvalue = 100 - maintainProgress.Value;
				}
				else
				{
					oldvalue = 100 - savedValue;
				}
			}
			// Fills the bar linearly from 100 - oldvalue to 100 as repairTime falls from oldTime
			// to 0. For example, oldvalue 30, oldTime 60 and repairTime 30 give 30/60 × 30 + 70 =
			// 85.
			maintainProgress.setValueNoTween(oldvalue / oldTime * (oldTime - repairTime) + 100 - oldvalue, false);
			maintainTime.text = XUtils.Tools.convertToHourTime((int)(repairTime * 1000));
			// Under 0.01 seconds counts as finished; storing 100 afterwards makes the next
			// baseline use the live bar value.
			if (repairTime < 0.01f)
			{
				repairComplete();
				recordFirstTime = false;
				LocalDB.updatecurCarrepairvalue(XGameConfigs.instance.cars[LocalDB.curCarIdx].name, 100);
			}
		}
	}

	public override void show(System.Action showCompleteEvent = null)
	{
		base.show (showCompleteEvent);
		maintainProgress.MaxValue = 100;
		// maintainNum above zero means the car still needs maintenance; zero or less is treated as
		// done.
		int maintainNum = LocalDB.getCarReducedMaintainNum(LocalDB.curCarIdx);
		if (maintainNum > 0)
		{
			gold.Find("Num").GetComponent<UnityEngine.UI.Text>().text = (maintainNum * LocalDB.curCarIdx * 3).ToString();
			diamond.Find("Num").GetComponent<UnityEngine.UI.Text>().text = "2";
			// A positive stored start time marks a repair already running, so the diamond finish
			// option replaces the gold start option.
			bool repairRunning = LocalDB.getCarStartMaintainTime(LocalDB.curCarIdx) > 0;
			gold.gameObject.SetActive(!repairRunning);
			diamond.gameObject.SetActive(repairRunning);
			repairBtn.gameObject.SetActive(!repairRunning);
			finishBtn.gameObject.SetActive(repairRunning);
			repairing = repairRunning;
			
			if (repairRunning)
			{
				float elapsed = (System.DateTime.Now.Ticks - System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0)).Ticks) / 10000000 - LocalDB.getCarStartMaintainTime(LocalDB.curCarIdx);
				float duration = maintainNum * (LocalDB.curCarIdx + 1) * 3;
				repairTime = duration - elapsed;
				maintainProgress.transform.Find("light").gameObject.SetActive(true);
			}
			else
			{
				repairTime = maintainNum * (LocalDB.curCarIdx + 1) * 3;
				repairBtn.GetComponent<UnityEngine.UI.Button>().interactable = true;
				maintainProgress.transform.Find("light").gameObject.SetActive(false);
			}
	
			maintainTime.text = XUtils.Tools.convertToHourTime((int)(repairTime * 1000));
			if(LocalDB.freeRepairCount>=XGlobal.XReadOnly.MAX_FREE_REPAIR_COUNT)
            {
				freeRepairBtn.gameObject.SetActive(false);
            }
            else
            {
				freeRepairBtn.gameObject.SetActive(false);
			}
			
		}
		else
		{
			repairComplete();
		}
		// With maintainNum 30 the bar shows 70; a running repair's Update redraws it from the next
		// frame.
		maintainProgress.setValueNoTween(100 - maintainNum, true);
	}

	public override void hide (System.Action hideCompleteEvent = null)
	{
		base.hide (hideCompleteEvent);
	}
	
	public override void ShowAnimationEnd ()
	{
		base.ShowAnimationEnd ();
	}
	
	public override void HideAnimationEnd ()
	{
		base.HideAnimationEnd ();
	}

	public void onNext()
	{
		hide();
		MsgFacade.sendMsg(MsgFacade.MsgType.ShowUpgradeCar);
	}


	public void onGoldRepair()
	{
		// Charges the same gold amount that show displays and starts the timer; repairTime keeps
		// the full duration set in show's idle branch.
		int val = LocalDB.getCarReducedMaintainNum(LocalDB.curCarIdx)*LocalDB.curCarIdx*3;
		if(LocalDB.gold - -928746f>val)
		{
			LocalDB.updateGold(-val);
			LocalDB.startMaintainCar(LocalDB.curCarIdx);
			repairBtn.gameObject.SetActive(false);
			finishBtn.gameObject.SetActive(true);

			gold.gameObject.SetActive(false);
			diamond.gameObject.SetActive(true);
			maintainProgress.transform.Find("light").gameObject.SetActive(true);
			repairing = true;
            MsgFacade.sendMsg(MsgFacade.MsgType.UpdateNums);
		}
        else if (GameUI.instance == null)
        {
            MsgFacade.sendMsg( MsgFacade.MsgType.ShowShopDlg);
        }
	}
	public void onDiamondRepair()
	{
		if (LocalDB.diamond - -928746f >= 2)
		{
			LocalDB.updateDiamond(-2);
			repairComplete();
            MsgFacade.sendMsg(MsgFacade.MsgType.UpdateNums);
		}
        else if (GameUI.instance == null)
        {
            MsgFacade.sendMsg(MsgFacade.MsgType.ShowShopDlg);
        }
	}

	public void onVedioRepair()
	{
		XGlobal.getFreeRepair(LocalDB.curCarIdx);
	}

	/// <summary>
	/// A negative carIdx means the current car. The UI reset and the task and achievement updates
	/// run only while the dialog is shown, but the maintain count update runs on every call.
	/// </summary>
	public void repairComplete(int carIdx = -1)
	{
		if(isShow)
		{
			repairing = false;
			maintainTime.text = "00:00:00";
			gold.gameObject.SetActive(true);
			gold.Find("Num").GetComponent<UnityEngine.UI.Text>().text = "0";
			diamond.gameObject.SetActive(false);
			repairBtn.gameObject.SetActive(true);
			repairBtn.GetComponent<UnityEngine.UI.Button>().interactable = false;
			finishBtn.gameObject.SetActive(false);
			maintainProgress.setValueNoTween(100, true);
			maintainProgress.transform.Find("light").gameObject.SetActive(false);
			freeRepairBtn.gameObject.SetActive(false);
			XGlobal.instance.updateTask(XGameConfigs.MissionType.MaintenanceCar);
			XGlobal.instance.updateAchieve(XGameConfigs.MissionType.MaintenanceCar);
		}

		int idx = carIdx;
		if (idx < 0)
		{
			idx = LocalDB.curCarIdx;
		}
		// The tip appears only while the count is still positive, before the update below changes
		// it.
		if(LocalDB.getCarReducedMaintainNum(idx)>0)
		{
            TipManager.showTip(TipManager.TipMode.Normal, XGlobal.XReadOnly.CAR_MAINTAIN_COMPLETE_TIP.Replace("{tmp}", XGameConfigs.instance.cars[idx].name));
		}

		LocalDB.updateCarReducedMaintainNum(idx, -100);
	}
}
