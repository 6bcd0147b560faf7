/*
 * Routes shop button clicks by the clicked object's name. "Box 1" and "Box 5" trade 5 or 50
 * diamonds for 2500 or 25000 gold in LocalDB and broadcast UpdateNums. Boxes 2–4 and 6–8 pass
 * billing indices 1 to 6 to XGlobal.DoBilling, and "Button" closes the popup. A failed diamond
 * check shows an Android toast instead.
 */
using UnityEngine;
using System.Collections.Generic;


public class InnerShop : BasePopupUI
{
	static Dictionary<string, int> rd;

	public enum ShopTabState
	{
		None,
		Diamond,
		Vip,
		CarGift,
	}

	public override void show(System.Action showCompleteEvent = null)
	{
		base.show (showCompleteEvent);



	}

	public override void ShowAnimationEnd ()
	{
		base.ShowAnimationEnd ();
	}

	public override void hide (System.Action hideCompleteEvent = null)
	{
		base.hide (hideCompleteEvent);
	}

	public override void HideAnimationEnd ()
	{
		base.HideAnimationEnd ();
	}

	public void commonClick(GameObject btn)
	{
		switch (btn.name)
		{
		case "Box 1":
			{
				if (LocalDB.diamond - -928746f >= 5)
				{
					LocalDB.updateDiamond(-5);
					LocalDB.updateGold(2500);
					MsgFacade.sendMsg(MsgFacade.MsgType.UpdateNums);
				}
				else
				{
					showLackToast();
				}
			}
			break;
		case "Box 2":
			XGlobal.DoBilling(1);
			
			break;
		case "Box 3":
			XGlobal.DoBilling(2);
			break;
		case "Box 4":
			XGlobal.DoBilling(3);
			break;
		case "Box 5":
			{
				if (LocalDB.diamond - -928746f >= 50)
				{
					LocalDB.updateDiamond(-50);
					LocalDB.updateGold(25000);
					MsgFacade.sendMsg(MsgFacade.MsgType.UpdateNums);
				}
				else
				{
					showLackToast();
				}
			}
			break;
		case "Box 6":
			XGlobal.DoBilling(4);
			break;
		case "Box 7":
			XGlobal.DoBilling(5);
			break;
		case "Box 8":
			XGlobal.DoBilling(6);
			break;
		case "Button":
			hide();
			break;
		}
	}

	void showLackToast()
	{
		// Calls showToast on the current Unity Android activity; the using blocks dispose both
		// Java proxies afterwards.
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			jo.Call("showToast", new object[1]{ "Lack of GEM!"});
		}
	}
}
