/*
 * Drives the shop popup with three tabs for diamonds, VIP and car gifts, each shown or hidden by
 * its toggle handler. show builds the VIP page array once, and the VIP tab handler and the arrow
 * and buy buttons depend on it, so show must run before them. commonClick routes each button by
 * its GameObject name. Some buttons spend diamonds locally for gold or a VIP level and broadcast
 * UpdateNums, and others pass a billing id to XGlobal.DoBilling. The diamond tab recomputes the
 * free gold and gem cooldowns from stored start times, and getFreeMoneySuccess reruns it after a
 * reward.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopDlg : BasePopupUI
{
    public Toggle diamondTg;
    public Toggle vipTg;
    public Toggle carGiftTg;

    public Transform diamondContent;
    public Transform vipContent;
    public Transform carGiftContent;

    public GameObject vipLeftBtn;
    public GameObject vipRightBtn;
    public Text vipOldPriceTxt;
    public Text vipNewPriceTxt;
    public Text vipExtraGetDiamondTxt;

    public Text curVipLvTxt;

    /// <summary>
    /// Index of the VIP page now shown. It is set to -1 while the VIP tab opens, so that curVipPage
    /// + 1 yields page 0.
    /// </summary>
    private int curVipPage;
    /// <summary>
    /// The five VIP pages, BG/Vip1 to BG/Vip5, found in show. Null until the first show.
    /// </summary>
    private GameObject[] vipItems;
    private Text cardVipLvTxt;

    public enum ShopTabState
    {
        None,

        Diamond,
        Vip,
        CarGift,
    }

    /// <summary>
    /// Seconds left before the free gold button unlocks. Set in onDiamondTab.
    /// </summary>
    private float goldRemainTime;
    private float diamondRemainTime;
    private bool diamondCounting;

    void Update()
    {
    }

    public override void show(Action showCompleteEvent = null)
    {
        base.show(showCompleteEvent);

        // Built only on the first show. Later shows reuse the cached pages and card label.
        if (vipItems == null)
        {
            vipItems = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                // Page i is the child Vip(i+1) and is titled VIP(i+1), so page 0 reads VIP1.
                vipItems[i] = vipContent.Find("BG/Vip" + (i + 1)).gameObject;
                vipItems[i].transform.Find("Title").GetComponent<Text>().text = "VIP" + (i + 1);
            }

            cardVipLvTxt = vipContent.Find("Card/VipLv").GetComponent<Text>();
        }
    }

    public override void ShowAnimationEnd()
    {
        base.ShowAnimationEnd();

    }

    public override void hide(Action hideCompleteEvent = null)
    {
        base.hide(hideCompleteEvent);
    }

    public override void HideAnimationEnd()
    {
        base.HideAnimationEnd();
    }

    public void setShopTab(ShopTabState state)
    {
        carGiftTg.isOn = true;
        vipTg.isOn = true;
        diamondTg.isOn = true;

        switch (state)
        {
            case ShopTabState.Diamond:
                diamondTg.isOn = true;
                break;
            case ShopTabState.Vip:
                vipTg.isOn = true;
                break;
            case ShopTabState.CarGift:
                carGiftTg.isOn = true;
                break;
        }
    }

    public void commonClick(GameObject btn)
    {
        switch (btn.name)
        {
            // Local exchange: when the check passes, 5 diamonds become 2500 gold and UpdateNums
            // tells other views to refresh; otherwise the lack-of-gem toast is shown.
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
                        ShowLackToast();
                    }

                }
                break;
            case "Box 2":
                {
                    // Paid packs go through XGlobal.DoBilling with a billing id, and this method
                    // does nothing more for them.
                    XGlobal.DoBilling(1);
                }

                break;
            case "Box 3":
                {
                    XGlobal.DoBilling(2);
                }
                break;
            case "Box 4":
                {
                    XGlobal.DoBilling(3);
                }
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
                        ShowLackToast();
                    }
                }
                break;
            case "Box 6":
                {
                    XGlobal.DoBilling(4);
                }
                break;
            case "Box 7":
                {
                    XGlobal.DoBilling(5);
                }
                break;
            case "Box 8":
                {
                    XGlobal.DoBilling(6);
                }
                break;
            // Arrows step one page. updateVipPage hides the left arrow on page 0 and the right
            // arrow on page 4.
            case "Btn-ArrowL":
                updateVipPage(curVipPage - 1);
                break;
            case "Btn-ArrowR":
                updateVipPage(curVipPage + 1);
                break;
            // When the check passes, 220 diamonds raise the VIP level by one and buyVipSuccess
            // moves the page to the new level. Otherwise the diamond toggle is turned on instead.
            case "VipBuy":
                if (LocalDB.diamond - -928746f >= 220)
                {
                    LocalDB.updateDiamond(-220);

                    LocalDB.updateVipLevel(LocalDB.vipLv + 1);


                    buyVipSuccess();
                    MsgFacade.sendMsg(MsgFacade.MsgType.UpdateNums);
                }
                else
                {
                    diamondTg.isOn = true;
                }
                break;
            // Car gift buttons share the billing path, each with its own id.
            case "Car1":
                XGlobal.DoBilling(7);
                break;
            case "Car2":
                XGlobal.DoBilling(8);
                break;
            case "Car3":
                XGlobal.DoBilling(11);
                break;
            case "Car4":
                XGlobal.DoBilling(12);
                break;
            case "Car5":
                XGlobal.DoBilling(13);
                break;
            // Free gold and gem requests are handed to XGlobal.
            case "WatchGold":
                XGlobal.getFreeGold();
                break;
            case "WatchDia":
                XGlobal.getFreeDiamond();
                break;

        }
    }

    /// <summary>
    /// Toggle handler that shows or hides the diamond page. Even when state is false, it still
    /// recomputes both free reward cooldowns and button states.
    /// </summary>
    public void onDiamondTab(bool state)
    {
        diamondContent.gameObject.SetActive(state);

        if (LocalDB.freeCoinCount < XGlobal.XReadOnly.MAX_FREE_COIN_COUNT)
        {
            // The tick difference divided by 10,000,000 gives whole seconds since the local 1970
            // epoch, and subtracting the stored start second gives the elapsed time. For example,
            // with an interval of 300 s and 120 s elapsed, goldRemainTime is 180 and the button
            // stays disabled.
            float timePass = (DateTime.Now.Ticks - TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).Ticks) / 10000000 - LocalDB.getFreeCoinStartTime();
            goldRemainTime = XGlobal.XReadOnly.FREE_COIN_INTERVAL - timePass;
            if (goldRemainTime > 0)
            {
                updateFreeCoinState(false);
            }
            else
            {
                updateFreeCoinState(true);
            }
        }

        if (LocalDB.freeCoinCount < XGlobal.XReadOnly.MAX_FREE_COIN_COUNT)
        {
            float timePass = (DateTime.Now.Ticks - TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).Ticks) / 10000000 - LocalDB.getFreeDiamondStartTime();
            diamondRemainTime = XGlobal.XReadOnly.FREE_DIAMOND_INTERVAL - timePass;
            if (diamondRemainTime > 0)
            {
                updateFreeDiamondState(false);
            }
            else
            {
                updateFreeDiamondState(true);
            }
        }
    }

    /// <summary>
    /// Opening the tab jumps to the page matching the stored VIP level, or to page 0 when the level
    /// is 0.
    /// </summary>
    public void onVipTab(bool state)
    {
        vipContent.gameObject.SetActive(state);

        if (state)
        {
            curVipPage = -1;
            if (LocalDB.vipLv > 0)
            {
                updateVipPage(LocalDB.vipLv);
            }
            else
            {
                updateVipPage(curVipPage + 1);
            }

        }
    }

    /// <summary>
    /// Prunes the car gift list each time the tab opens.
    /// </summary>
    public void onCarGiftTab(bool state)
    {
        carGiftContent.gameObject.SetActive(state);

        if (state)
        {
            checkCarGiftState();
        }

    }

    /// <summary>
    /// Shows only the page at index page; any out-of-range value hides all five. It hides the buy
    /// button BG/Btn once the level reaches 4 and labels the level as vipLv + 1, so level 0 reads
    /// 1. Needs vipItems from show.
    /// </summary>
    private void updateVipPage(int page)
    {
        if (LocalDB.vipLv >= 4)
        {
            vipContent.Find("BG/Btn").gameObject.SetActive(false);
        }
        else
        {
            vipContent.Find("BG/Btn").gameObject.SetActive(true);
        }


        for (int i = vipItems.Length - 1; i >= 0; i--)
        {
            vipItems[i].SetActive(i == page);
        }

        curVipLvTxt.text = (LocalDB.vipLv + 1).ToString();
        curVipLvTxt.gameObject.SetActive(LocalDB.vipLv >= 0);
        cardVipLvTxt.text = curVipLvTxt.text;

        vipLeftBtn.SetActive(page != 0);
        vipRightBtn.SetActive(page != 4);

        // Saved so the arrow buttons step relative to the page now shown.
        curVipPage = page;
    }

    /// <summary>
    /// Refreshes to the page of the newly raised level.
    /// </summary>
    public void buyVipSuccess()
    {
        updateVipPage(LocalDB.vipLv);
    }

    /// <summary>
    /// For each gift index 0 to 4 whose stored state is false, destroys the list item Car(index +
    /// 1). Once the item is destroyed, later calls no longer find it, so the null checks skip it.
    /// </summary>
    public void checkCarGiftState()
    {
        Transform content = carGiftContent.Find("MatchList/Content");
        Transform giftItem = null;

        if (!LocalDB.getCarGiftState(0))
        {
            giftItem = content.Find("Car1");
            if (giftItem != null) GameObject.Destroy(giftItem.gameObject);
        }
        if (!LocalDB.getCarGiftState(1))
        {
            giftItem = content.Find("Car2");
            if (giftItem != null) GameObject.Destroy(giftItem.gameObject);
        }
        if (!LocalDB.getCarGiftState(2))
        {
            giftItem = content.Find("Car3");
            if (giftItem != null) GameObject.Destroy(giftItem.gameObject);
        }
        if (!LocalDB.getCarGiftState(3))
        {
            giftItem = content.Find("Car4");
            if (giftItem != null) GameObject.Destroy(giftItem.gameObject);
        }
        if (!LocalDB.getCarGiftState(4))
        {
            giftItem = content.Find("Car5");
            if (giftItem != null) GameObject.Destroy(giftItem.gameObject);
        }

    }

    // The shop's free gold and gem buttons wait out their cooldowns, as the free coin dialog's do.
    private void updateFreeCoinState(bool state)
    {
        diamondContent.Find("WatchGold").GetComponent<Button>().interactable = state;
    }

    private void updateFreeDiamondState(bool state)
    {
        diamondContent.Find("WatchDia").GetComponent<Button>().interactable = state;
    }

    /// <summary>
    /// Recomputes the cooldown buttons only while the diamond tab is on. Otherwise they are
    /// recomputed when the tab next opens.
    /// </summary>
    public void getFreeMoneySuccess()
    {
        if (diamondTg.isOn)
        {
            onDiamondTab(true);
        }
    }

    /// <summary>
    /// Calls a showToast method on the current Android activity through JNI. The using blocks
    /// dispose the Java references afterwards.
    /// </summary>
    public void ShowLackToast()
    {
        using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            activity.Call("showToast", "Lack of GEM!");
        }
    }
}
