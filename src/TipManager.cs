/*
 * Singleton that shows one of several tips, chosen through the static showTip, which casts its
 * object argument to the type each mode needs. A shared mask button is raised with the get-car,
 * pay-push, rate-push and suggestion panels and lowered when they close. The normal tip is a timed
 * banner shown without the mask. The button handlers close their tip before acting, and onBack
 * closes every modal tip and reports whether one was open.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipManager : MonoBehaviour
{
    public static TipManager instance = null;



    public enum TipMode
    {
        None,
        Normal,
        GetCar,
        PayPush,
        RatePush,
    }

    public Transform normalTip;
    public Transform getCarTip;
    public Transform payPushTip;
    public Transform ratePushTip;
    public Transform suggestion;

    /// <summary>
    /// Optional child MaskBtn. Every use checks it for null.
    /// </summary>
    private GameObject maskBtn;


    void Awake()
    {
        instance = this;

        Transform mask = this.transform.Find("MaskBtn");
        if (mask != null)
        {
            maskBtn = mask.gameObject;
            maskBtn.SetActive(false);
        }

        // Disables the component after setup because it needs no per-frame callbacks. The static
        // and public methods still work.
        this.enabled = false;
    }

    /// <summary>
    /// Does nothing before Awake has set the instance. Normal and PayPush expect a string and
    /// GetCar an int, so an object of another type throws.
    /// </summary>
    public static void showTip(TipMode type, object obj)
    {
        if (instance == null)
        {
            return;
        }

        switch (type)
        {
            case TipMode.Normal:
                instance.setNormalTip(true, (string)obj);
                break;
            case TipMode.GetCar:
                instance.setGetCarTip(true, (int)obj);
                break;
            case TipMode.PayPush:
                instance.setPayPushTip(true, (string)obj);
                break;
            case TipMode.RatePush:
                instance.setRatePushTip(true);
                break;

        }
    }

    private void setNormalTip(bool show, string content)
    {
        if (normalTip == null)
        {
            return;
        }

        // Cancels the hide timer of any earlier tip, then deactivates and reactivates the tip so a
        // new message restarts cleanly.
        Go.killAllTweensWithTarget(normalTip);

        if(normalTip.gameObject.activeSelf)
        {
            normalTip.gameObject.SetActive(false);
        }

        normalTip.gameObject.SetActive(show);
        if (show && content != null)
        {
            normalTip.Find("Text").GetComponent<Text>().text = content;

            // The tween has an empty config, so it only serves as a 2.5 second timer that hides
            // the tip.
            Go.to(normalTip, 2.5f, new GoTweenConfig()).setOnCompleteHandler(c => {
                normalTip.gameObject.SetActive(false);
            });
        }
    }

    private void setGetCarTip(bool show, int carIdx)
    {
        if (getCarTip == null)
        {
            return;
        }

        if (maskBtn != null)
        {
            maskBtn.SetActive(show);
        }

        getCarTip.gameObject.SetActive(show);
        // A carIdx of -1 hides the tip without reading the config. Otherwise the index selects the
        // car's range sprite and name.
        if (show && carIdx >= 0)
        {
            getCarTip.Find("carkey/levels").GetComponent<Image>().sprite = XGlobal.instance.carRangeImg[(int)XGameConfigs.instance.cars[carIdx].carRangeId];
            getCarTip.Find("Image/Text").GetComponent<Text>().text = XGameConfigs.instance.cars[carIdx].name;
        }

    }

    private void setPayPushTip(bool show, string content)
    {
        if (payPushTip == null)
        {
            return;
        }

        if (maskBtn != null)
        {
            maskBtn.SetActive(show);
        }

        if (show && content != null)
        {
        }

        payPushTip.gameObject.SetActive(show);

    }

    private void setRatePushTip(bool show)
    {
        if (ratePushTip == null)
        {
            return;
        }

        if (maskBtn != null)
        {
            maskBtn.SetActive(show);
        }

        ratePushTip.gameObject.SetActive(show);
    }

    public void onGetCarTipOk()
    {
        setGetCarTip(false, -1);
    }

    public void goToGetVip()
    {
        setPayPushTip(false, null);
        // Closes the push, then asks for the shop opened on the VIP tab.
        MsgFacade.sendMsg(MsgFacade.MsgType.ShowShopDlg, ShopDlg.ShopTabState.Vip);
    }

    public void goToRate()
    {
        setRatePushTip(false);
        LocalDB.updatePlayerRated(true);

        RiseSdk.Instance.Rate();
    }

    /// <summary>
    /// Marks the player as rated, then raises the mask again, since setRatePushTip(false) has just
    /// lowered it, and opens the suggestion panel.
    /// </summary>
    public void notGoRate()
    {
        setRatePushTip(false);
        LocalDB.updatePlayerRated(true);

        if (maskBtn != null)
        {
            maskBtn.SetActive(true);
        }

        suggestion.gameObject.SetActive(true);
    }

    public bool onBack()
    {
        // Read before the panels are hidden, because afterwards it would always be false. The
        // normal tip is not counted.
        bool anyTipShown = getCarTip.gameObject.activeSelf || payPushTip.gameObject.activeSelf || ratePushTip.gameObject.activeSelf || suggestion.gameObject.activeSelf;

        setGetCarTip(false, -1);
        setPayPushTip(false, null);
        setRatePushTip(false);

        submitSuggestion();

        return anyTipShown;
    }

    /// <summary>
    /// Also called from onBack to close the suggestion panel.
    /// </summary>
    public void submitSuggestion()
    {
        if (maskBtn != null)
        {
            maskBtn.SetActive(false);
        }
        suggestion.gameObject.SetActive(false);
    }
}
