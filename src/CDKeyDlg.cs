/*
 * Handles clicks in a code redemption popup. One button opens an external page, Confirm submits
 * the typed code, and the close button sends a hide message.
 */
using UnityEngine;
using UnityEngine.UI;
using XUtils;

/// <summary>
///     CD key领取弹窗
/// </summary>
public class CDKeyDlg : BasePopupUI
{
    public InputField inputTxt;


    public void commonClick(GameObject btn)
    {
        switch (btn.name)
        {
            case "FaceBook":
                Application.OpenURL("https://www.facebook.com/ExampleRacingPage/");
                break;
            case "Confirm":
                // Empty input, or text that XGlobal.IsNumAndEnCh rejects, is ignored without
                // feedback.
                if (string.IsNullOrEmpty(inputTxt.text) || !XGlobal.IsNumAndEnCh(inputTxt.text))
                {
                    break;
                }
                // Disables the button for one second to block repeated submits; the null check
                // covers the button being destroyed before the delay ends.
                btn.GetComponent<Button>().interactable = false;
                GameObject btnObj = btn;
                DelayInvoke.delayDo(() => {
                    if(btnObj != null)
                    {
                        btnObj.GetComponent<Button>().interactable = true;
                    }
                }, 1f);
                XGlobal.getCDKeyReward(inputTxt.text);

                break;
            case "Btn-Close":
                MsgFacade.sendMsg(MsgFacade.MsgType.HideCDKeyDlg);
                break;
        }
    }
}
