/*
 * Driver details popup that shows progress as "current/total" text. Match and star totals are
 * computed once in Awake by scanning every sub-level's stored star count. Car and achievement
 * counts are recomputed on each show. Showing and hiding play named Animator states, and hide
 * waits half a second of tween time before the base hide plays the exit animations. One button
 * lets VIP players rename the driver; another opens the ranking.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     车手详情界面
/// </summary>
public class DriverInfo : BasePopupUI
{
    public InputField inputTxt;
    public Text careerTxt;
    public Text starTxt;
    public Text carTxt;
    public Text achieveTxt;
    public Text driverTxt;

    /// <summary>
    ///     完成比赛次数
    /// </summary>
    private int curMatch;

    private int totalMatch;

    /// <summary>
    ///     已获取的星星数量
    /// </summary>
    private int curStar;

    private int totalStar;

    /// <summary>
    ///     已解锁的座驾数量
    /// </summary>
    private int curCar;

    private int totalCar;

    /// <summary>
    ///     完成的成就数量
    /// </summary>
    private int curAchieve;

    private int totalAchieve;

    /// <summary>
    ///     游戏关卡信息配置
    /// </summary>
    private void Awake()
    {
        XGameConfigs.Match[] matches = null;
        var star = 0;
        // Each sub-level adds three possible stars and counts as finished once it has at least one
        // star. Example: stars 3, 0, 1 over three sub-levels give matches 2/3 and stars 4/9.
        for (var i = XGameConfigs.instance.matchLevels.Length - 1; i >= 0; i--)
        {
            matches = XGameConfigs.instance.matchLevels[i].matches;
            for (var j = matches.Length - 1; j >= 0; j--)
            {
                totalMatch++;
                totalStar += 3;
                star = LocalDB.getSubLevelStar(i, j);
                curStar += star;
                if (star > 0)
                {
                    curMatch++;
                }
            }
        }
    }

    public override void show(Action showCompleteEvent = null)
    {
        // Guards against showing twice; base.show sets isShow, and hide checks it.
        if (isShow)
        {
            return;
        }

        base.show(showCompleteEvent);
        // Kills any pending close tween, so showing during a close cancels the delayed base.hide.
        Go.killAllTweensWithTarget(trans);
        trans.GetComponent<Animator>().Play("DriverInfoOpen");

        curCar = 0;
        totalCar = XGameConfigs.instance.cars.Count;
        for (var i = 0; i < totalCar; i++)
        {
            if (LocalDB.isCarUnlocked(i))
            {
                curCar++;
            }
        }

        XGlobal.instance.checkMissionProgress();
        curAchieve = XGlobal.curCompleteAchieveCount;
        totalAchieve = XGameConfigs.instance.achievements.Length;
        careerTxt.text = curMatch + "/" + totalMatch;
        starTxt.text = curStar + "/" + totalStar;
        carTxt.text = curCar + "/" + totalCar;
        achieveTxt.text = curAchieve + "/" + totalAchieve;
        driverTxt.text = LocalDB.getDriverName();
    }

    public override void ShowAnimationEnd()
    {
        base.ShowAnimationEnd();
    }

    public override void hide(Action hideCompleteEvent = null)
    {
        if (!isShow)
        {
            return;
        }

        Go.killAllTweensWithTarget(trans);
        trans.GetComponent<Animator>().Play("DriverInfoClose");
        // An empty tween serves as a 0.5-second timer so the close animation can play before
        // base.hide; isShow stays true until HideAnimationEnd.
        Go.to(trans, 0.5f, new GoTweenConfig())
            .setOnCompleteHandler(tween => { base.hide(hideCompleteEvent); });
    }

    public override void HideAnimationEnd()
    {
        base.HideAnimationEnd();
    }

    public void commonClick(GameObject btn)
    {
        switch (btn.name)
        {
            case "Btn-ChangeName":
                // A negative vipLv sends the player to the VIP shop tab instead of renaming. Blank
                // input just clears the field without renaming.
                if (LocalDB.vipLv < 0)
                {
                    MsgFacade.sendMsg(MsgFacade.MsgType.ShowShopDlg, ShopDlg.ShopTabState.Vip);
                }
                else
                {
                    var val = inputTxt.text.Trim();

                    if (val.Length > 0)
                    {
                        driverTxt.text = val;
                        XGlobal.submitDriverName(val);
                    }

                    inputTxt.text = string.Empty;
                }

                break;
            case "Btn-Rank":
                MsgFacade.sendMsg(MsgFacade.MsgType.ShowRankDlg);
                break;
        }
    }
}
