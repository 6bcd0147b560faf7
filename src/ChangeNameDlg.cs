/*
 * Submits a trimmed new nickname from the input field, clears the field and hides the popup; blank
 * input does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     修改昵称面板
/// </summary>
public class ChangeNameDlg : BasePopupUI
{
    public InputField inputTxt;

    public void commonClick(GameObject btn)
    {
        // Buttons with any other name are ignored.
        if (btn.name.Equals("Submit"))
        {
            var val = inputTxt.text.Trim();
            if (string.IsNullOrEmpty(val))
            {
                return;
            }

            XGlobal.submitDriverName(val);
            inputTxt.text = string.Empty;
            //隐藏窗口
            hide();
        }
    }
}
