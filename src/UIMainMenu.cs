/*
 * Main menu screen that receives messages through MsgFacade from Awake until removeMsgListener is
 * called. While the extra data has not been fetched, isDelay is set and WaitMask is shown, so
 * onStart returns without acting. The GetExtraDataSuccess message recomputes both. Start then
 * leads to the guide scene or the garage, depending on LocalDB.hasForceGuide.
 */
using UnityEngine;

public class UIMainMenu : BaseUI, MsgMediator
{
    public UIMainMenu()
    {

    }

    void Awake()
    {
        MsgFacade.registorMediator(this);
    }

    public override void show(System.Action showCompleteEvent = null)
    {
        base.show(showCompleteEvent);

        RiseSdk.Instance.CloseBanner();

        isDelay = !LocalDB.extraDataGetted;
        transform.parent.Find("WaitMask").gameObject.SetActive(!LocalDB.extraDataGetted);
    }

    public override void hide(System.Action hideCompleteEvent = null)
    {
        base.hide(hideCompleteEvent);
    }

    public override void HideAnimationEnd()
    {
        base.HideAnimationEnd();
    }

    public void handleMsg(MsgFacade.MsgType msgId, object body, System.Action action)
    {
        if (msgId == MsgFacade.MsgType.OnBack)
        {
            // Saves local data before exiting through RiseSdk.
            LocalDB.save();

            RiseSdk.Instance.OnExit();
        }
        else if (msgId == MsgFacade.MsgType.GetExtraDataSuccess)
        {
            isDelay = !LocalDB.extraDataGetted;
            transform.parent.Find("WaitMask").gameObject.SetActive(!LocalDB.extraDataGetted);
        }
    }

    public void removeMsgListener()
    {
        MsgFacade.removeMediator(this);
    }

    public void onStart()
    {
        if(isDelay)
        {
            return;
        }

        // Hides the menu before the next screen is requested.
        hide();

        if (LocalDB.hasForceGuide)
        {
            MsgFacade.sendMsg(MsgFacade.MsgType.ShowGuideScene);
        }
        else
        {
            MsgFacade.sendMsg(MsgFacade.MsgType.ShowGarage);
        }
    }

    public void onSetting()
    {
        MsgFacade.sendMsg(MsgFacade.MsgType.ShowSettingDlg);
    }
}
