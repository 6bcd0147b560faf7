/*
 * Popup that shows a notice text and closes on its Close button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NoticeDlg : BasePopupUI {
	public Text noticeTxt;
	
	public override void show(System.Action showCompleteEvent = null) {
		base.show(showCompleteEvent);
		
		// Showing the dialog clears the global pending-notice flag.
		XGlobal.hasNotice = false;
	}

	public void setNoticeData(string data) {
		// A null text shows "No Message" instead.
		if (data == null) {
			data = "No Message";
		}
		noticeTxt.text = data;
	}
	
	public void commonClick(GameObject btn) {
		switch (btn.name) {
		case "Close":
			hide();
			break;
		}
	}

	public override void hide(System.Action hideCompleteEvent = null) {
		base.hide(hideCompleteEvent);

		LocalDB.isCarUnlocked(9);
	}
}
