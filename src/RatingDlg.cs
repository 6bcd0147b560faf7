/*
 * Runs the end-of-race results popup. On show, init turns the race counters into bonus rows, works
 * out the placing and stars, computes the score, grants gold and records progress, and show then
 * saves it all. ShowAnimationEnd counts the score and coin labels up and reveals the bonus rows
 * one by one. A click on onClick while that runs skips to the final values instead of acting on
 * the button. The tipItems, totalScoreNum and tweening fields carry this state between those three
 * methods.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using XUtils;

public class RatingDlg : BasePopupUI 
{
    public Text rankIdx;
    public Text totalTime;
    public Text totalScore;
    public Text totalCoin;
    public Transform[] stars;
    public Transform itemPanel;
    /// <summary>
    /// Set by init to the number of stars shown for the finished match, so code outside this dialog
    /// can read it.
    /// </summary>
    public static int curLevelStarNum = 0;

    private Vector3[] starsScale;
    private List<RectTransform> tipItems;
    /// <summary>
    /// Vertical gap between stacked bonus rows.
    /// </summary>
    public float itemDisY = 40;
    /// <summary>
    /// Starts true, so a click that arrives before the count-up begins is treated as a skip.
    /// </summary>
    private bool tweening = true;
    private int totalScoreNum;

    void Awake()
    {
        // Keeps each star's starting local scale, in the same order as stars.
        starsScale = new Vector3[stars.Length];
        for (int i = starsScale.Length-1; i >= 0; i--)
        {
            starsScale[i] = stars[i].localScale;
        }
    }

    public override void show(Action showCompleteEvent = null)
    {
        base.show(showCompleteEvent);
        // Free repair is offered only when a rewarded ad is available. Random.Range(0, 100)
        // returns 0 to 99, so the roll passes for 30 of the 100 values.
        XGlobal.canFreeRepair = UnityEngine.Random.Range(0, 100) < 30 && RiseSdk.Instance.HasRewardAd();
        init();
        // The save comes after init because init changes gold, stars, best time and task progress.
        LocalDB.save();
        RiseSdk.Instance.CloseBanner();

        if (!LocalDB.hasFreeAd)
        {
            RiseSdk.Instance.ShowAd("passlevel");
        }
    }

    public void onClick(GameObject obj) 
    {
        // Any click during the count-up only finishes it. It stops the tweens, writes the final
        // labels, reveals every bonus row and stops the counting sound, then returns so the
        // button's own action does not run.
        if (tweening)
        {
            Go.killAllTweensWithTarget(totalScore);
            totalScore.text = totalScoreNum.ToString();
            // The coin label gets the VIP bonus, as granted in init.
            float vipExtraReward = LocalDB.vipLv >= 0 ? XGlobal.instance.vipSet[LocalDB.vipLv].levelReward : 0;
            totalCoin.text = ((int)(totalScoreNum * (1 + vipExtraReward))).ToString();
            for (int i = 0; i < tipItems.Count; i++)
            {
                Go.killAllTweensWithTarget(tipItems[i]);
                tipItems[i].gameObject.SetActive(true);
            }

            tweening = false;
            AudioPlayer.instance.stopSound(XGlobal.GameSound.sfx_result_count.ToString());
            return;
        }
        switch (obj.name)
        {
            case "BtnRestart":
                this.hide(null);
                MsgFacade.sendMsg(MsgFacade.MsgType.RestartGame);
                break;
            case "BtnUpload":
                break;
	        case "BtnRank":
                MsgFacade.sendMsg(MsgFacade.MsgType.ShowRankDlg);
                break;
			// After the forced guide the flag is cleared and saved, and the player goes back to
			// the garage. Otherwise a test drive in a locked car, other than indices 3 and 7,
			// leads to the car sale offer, and every other case opens maintenance.
			case "BtnNext":	
                this.hide(null);
                if (LocalDB.hasForceGuide)
                {
                    LocalDB.hasForceGuide = false;
                    LocalDB.save();
                    MsgFacade.sendMsg(MsgFacade.MsgType.BackToGarage);
                }
                else if (LocalDB.curCarIdx != 3 && LocalDB.curCarIdx != 7 && !LocalDB.isCarUnlocked(LocalDB.curCarIdx) &&
                         XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.TestDrive)
                {
                    MsgFacade.sendMsg(MsgFacade.MsgType.ShowCarSaleDlg, CarSaleDlg.CarSaleFrom.TestDrive);
                }
                else
                {
                    MsgFacade.sendMsg(MsgFacade.MsgType.ShowMaintainDlg);    
                }
                break;
            default:
                break;
        }
    }

    void init() 
    {
        RectTransform originItem = itemPanel.Find("Item").GetComponent<RectTransform>();
        // The template stays hidden. Clones are placed below it, each at a y lowered by itemDisY
        // times the rows already added, so skipped bonuses leave no gap. With itemDisY 40, the
        // third row shown sits 80 below the template.
        originItem.gameObject.SetActive(false);
        RectTransform item = null;
        Vector2 origianPos = originItem.anchoredPosition;
        tipItems = new List<RectTransform>();
        
        totalTime.text = GameUI.instance.totalTime.text;

        //飞行时间
        float flyTime = (float)Math.Round(GameUI.instance.totalFlyTime, 1);
        if (flyTime > 0.1f)
        {         
            item = Tools.InstantiateRectTransform(originItem, itemPanel, new Vector2(origianPos.x, origianPos.y - itemDisY * tipItems.Count), originItem.localScale);
            item.Find("Lab-ShowItems").GetComponent<Text>().text = "Fly Time x";
            item.Find("Lab-ShowItemsValue").GetComponent<Text>().text = flyTime.ToString();
            item.Find("Lab-ShowAddScore").GetComponent<Text>().text = ((int)(flyTime * 5)).ToString();
            tipItems.Add(item);
        }

        //给力漂移
        int perfectDrift = GameUI.instance.perfectDrift;
        // The counter is an int, so comparing it with 0.1 means at least one event. Each event is
        // worth 10 points, here and in the rows below.
        if (perfectDrift > 0.1f)
        {
            item = Tools.InstantiateRectTransform(originItem, itemPanel, new Vector2(origianPos.x, origianPos.y - itemDisY * tipItems.Count), originItem.localScale);
            item.Find("Lab-ShowItems").GetComponent<Text>().text = "Perfect Dirft x";
            item.Find("Lab-ShowItemsValue").GetComponent<Text>().text = perfectDrift.ToString();
            item.Find("Lab-ShowAddScore").GetComponent<Text>().text = (perfectDrift * 10).ToString();
            tipItems.Add(item);
        }

        //能量补给
        int perfectNitroCount = GameUI.instance.perfectNitroCount;
        if (perfectNitroCount > 0.1f)
        {
            item = Tools.InstantiateRectTransform(originItem, itemPanel, new Vector2(origianPos.x, origianPos.y - itemDisY * tipItems.Count), originItem.localScale);
            item.Find("Lab-ShowItems").GetComponent<Text>().text = "Perfect Nitro x";
            item.Find("Lab-ShowItemsValue").GetComponent<Text>().text = perfectNitroCount.ToString();
            item.Find("Lab-ShowAddScore").GetComponent<Text>().text = (perfectNitroCount * 10).ToString();
            tipItems.Add(item);
        }

        //城市闯关
        int cityBreakCount = GameUI.instance.cityBreakCount;
        if (cityBreakCount > 0.1f)
        {
            item = Tools.InstantiateRectTransform(originItem, itemPanel, new Vector2(origianPos.x, origianPos.y - itemDisY * tipItems.Count), originItem.localScale);
            item.Find("Lab-ShowItems").GetComponent<Text>().text = "City Break x";
            item.Find("Lab-ShowItemsValue").GetComponent<Text>().text = cityBreakCount.ToString();
            item.Find("Lab-ShowAddScore").GetComponent<Text>().text = (cityBreakCount * 10).ToString();
            tipItems.Add(item);
        }

        //模范司机
        int safeDriveCount = GameUI.instance.safeDriveCount;
        if (safeDriveCount > 0.1f)
        {
            item = Tools.InstantiateRectTransform(originItem, itemPanel, new Vector2(origianPos.x, origianPos.y - itemDisY * tipItems.Count), originItem.localScale);
            item.Find("Lab-ShowItems").GetComponent<Text>().text = "Safe Drive x";
            item.Find("Lab-ShowItemsValue").GetComponent<Text>().text = safeDriveCount.ToString();
            item.Find("Lab-ShowAddScore").GetComponent<Text>().text = (safeDriveCount * 10).ToString();
            tipItems.Add(item);
        }

        //擦肩而过
        int brushPastCount = GameUI.instance.brushPastCount;
        if (brushPastCount > 0.1f)
        {
            item = Tools.InstantiateRectTransform(originItem, itemPanel, new Vector2(origianPos.x, origianPos.y - itemDisY * tipItems.Count), originItem.localScale);
            item.Find("Lab-ShowItems").GetComponent<Text>().text = "Brush Past x";
            item.Find("Lab-ShowItemsValue").GetComponent<Text>().text = brushPastCount.ToString();
            item.Find("Lab-ShowAddScore").GetComponent<Text>().text = (brushPastCount * 10).ToString();
            tipItems.Add(item);
        }
        
        //总得分
        int starNum = 4;
        int score = 1;
        
        float[] timeStar = XGlobal.instance.curCfgMatch.timeStar;
        float[] disStar = XGlobal.instance.curCfgMatch.disStar;
        if (XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.TimeTrail)
        {
            float totalRunTime = RaceScene.instance.playerCarEngine.totalRunTime;
            // Thresholds are tested from the last entry down, and the first one the run time fits
            // under sets starNum = Length - i. With three thresholds, meeting the last gives 1,
            // meeting only the first gives 3, and meeting none leaves 4.
            for (int i = timeStar.Length - 1; i >= 0; i--)
            {
                if (totalRunTime <= timeStar[i])
                {
                    starNum = timeStar.Length - i;
                    break;
                }
            }
        }
        else
        {
            starNum = RaceScene.instance.playerCarEngine.rankIdx;
        }
        // The label shows the placing before the one-on-one rule, which turns any result other
        // than a win into no stars.
        rankIdx.text = starNum.ToString();

        if (starNum > 1 && XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.OneVsOne)
        {
            starNum = 4;
        }
        
		// The placing sets a score multiplier: 8 for first, 4 for second, 2 for third and 1
		// otherwise.
		if (starNum == 1) {
			score = 8;
            XGlobal.instance.updateTask(XGameConfigs.MissionType.Rank1st, 1);
            XGlobal.instance.updateAchieve(XGameConfigs.MissionType.Rank1st, 1);
        }
		else if (starNum == 2) {
			score = 4;
		}
		else if (starNum == 3) {
			score = 2;
		}

        //显示星星
        int lastStar = (this.stars.Length - starNum);
        curLevelStarNum = lastStar + 1;
        Transform star = null;
	    for (int i = 0; i < this.stars.Length; i++)
        {
            star = this.stars[i];
	        if (lastStar >= i)
	        {
	            star.gameObject.SetActive(true);
	        }
	        else
	        {
                star.gameObject.SetActive(false);
	        }
        }

        int subLv = 0;
        // Adds up the match counts of all earlier big levels plus the current sub level, which
        // gives a running match number across the game.
        for (int i = XGlobal.curBigLv - 1; i >= 0; i--)
        {
            subLv += XGameConfigs.instance.matchLevels[i].matches.Length;
        }
        subLv += XGlobal.curSubLv;
        // Example: subLv 13 and first place give (30 + 65) × 8 = 760. Adding 3.4 s of flight (17)
        // and two perfect drifts (20) makes 797.
        totalScoreNum = (30 + subLv * 5) * score + (int)(flyTime * 5) + (perfectDrift +perfectNitroCount +cityBreakCount +safeDriveCount +brushPastCount) * 10;
        // The labels start at zero for the count-up in ShowAnimationEnd.
        totalScore.text = "0";
        totalCoin.text = "0";
        float vipExtraReward = 0;
        float reduceMaintainNumAdditionRate = 0;
        if (LocalDB.vipLv >= 0)
        {
            vipExtraReward = XGlobal.instance.vipSet[LocalDB.vipLv].levelReward;
            reduceMaintainNumAdditionRate = XGlobal.instance.vipSet[LocalDB.vipLv].carDamageOff;
        }
        // Gold is granted here, once per show, as the score times 1 + the VIP level reward,
        // truncated. onClick and the count-up display this same value.
        LocalDB.updateGold((int)(totalScoreNum * (1+vipExtraReward)));
        // During the forced guide no stars, best times, analytics or task progress are recorded.
        if (!LocalDB.hasForceGuide)
        {
            // The player counts as happy only with 3 or more stars (lastStar is one less than the
            // star count).
            XGlobal.isPlayerHappy = lastStar >= 2;
            string baseIdx = XGlobal.curBigLv + "_" + XGlobal.curSubLv;
            // The analytics keys are built from the big and sub level, for example "2_3_rank".
            RiseSdk.Instance.TrackEvent("FinishLevel", baseIdx + "_rank", starNum.ToString(), 0);
            RiseSdk.Instance.TrackEvent("FinishLevel", baseIdx + "_star", (lastStar + 1).ToString(), 0);
            RiseSdk.Instance.TrackEvent("FinishLevel", baseIdx + "_carId", LocalDB.curCarIdx.ToString(), 0);
            RiseSdk.Instance.TrackEvent("FinishLevel", baseIdx + "_time", ((int)RaceScene.instance.playerCarEngine.totalRunTime).ToString(), 0);

            //星级更新
            LocalDB.updateSubLevelStar(XGlobal.curBigLv, XGlobal.curSubLv, lastStar + 1);
            LocalDB.updateLevelBestTime(XGlobal.curBigLv, XGlobal.curSubLv, RaceScene.instance.playerCarEngine.totalRunTime);
        
            //任务
            XGlobal.instance.updateTask(XGameConfigs.MissionType.TotalMatch, 1);
            XGlobal.instance.updateAchieve(XGameConfigs.MissionType.TotalMatch, 1);
            // The maintenance reduction is credited only to unlocked cars, scaled up by the VIP
            // damage-off rate and truncated.
            if (LocalDB.isCarUnlocked(LocalDB.curCarIdx))
            {
                LocalDB.updateCarReducedMaintainNum(LocalDB.curCarIdx, (int)(GameUI.instance.reduceMaintainNum * (1 + reduceMaintainNumAdditionRate)));    
            }
            
            switch (XGlobal.instance.curCfgMatch.type)
            {
                case XGameConfigs.MatchType.Classic:
                    XGlobal.instance.updateTask(XGameConfigs.MissionType.Classic, 1);
                    XGlobal.instance.updateAchieve(XGameConfigs.MissionType.Classic, 1);
                    break;
                case XGameConfigs.MatchType.Elimination:
                    XGlobal.instance.updateTask(XGameConfigs.MissionType.Elimination, 1);
                    XGlobal.instance.updateAchieve(XGameConfigs.MissionType.Elimination, 1);
                    break;
                case XGameConfigs.MatchType.OneVsOne:
                    XGlobal.instance.updateTask(XGameConfigs.MissionType.Vs, 1);
                    XGlobal.instance.updateAchieve(XGameConfigs.MissionType.Vs, 1);
                    break;
                case XGameConfigs.MatchType.TestDrive:
                    XGlobal.instance.updateTask(XGameConfigs.MissionType.TestDrive, 1);
                    XGlobal.instance.updateAchieve(XGameConfigs.MissionType.TestDrive, 1);
                    break;
                case XGameConfigs.MatchType.TimeTrail:
                    XGlobal.instance.updateTask(XGameConfigs.MissionType.Timer, 1);
                    XGlobal.instance.updateAchieve(XGameConfigs.MissionType.Timer, 1);
                    break;
                default:
                    break;
            }
            // Drift distance and flight time are truncated to whole numbers before they are
            // counted.
            XGlobal.instance.updateTask(XGameConfigs.MissionType.DriftDistance, (int)GameUI.instance.totalDriftDis);
            XGlobal.instance.updateAchieve(XGameConfigs.MissionType.DriftDistance, (int)GameUI.instance.totalDriftDis);
        
            XGlobal.instance.updateTask(XGameConfigs.MissionType.FlyTime, (int)GameUI.instance.totalFlyTime);
            XGlobal.instance.updateAchieve(XGameConfigs.MissionType.FlyTime, (int)GameUI.instance.totalFlyTime);
            XGlobal.instance.updateTask(XGameConfigs.MissionType.BrushPast, GameUI.instance.brushPastCount);
            XGlobal.instance.updateAchieve(XGameConfigs.MissionType.BrushPast, GameUI.instance.brushPastCount);
            
            XGlobal.instance.updateTask(XGameConfigs.MissionType.SafeDrive, GameUI.instance.safeDriveCount);
            XGlobal.instance.updateAchieve(XGameConfigs.MissionType.SafeDrive, GameUI.instance.safeDriveCount);
        }
    }

    public override void ShowAnimationEnd()
    {
        base.ShowAnimationEnd();

        // The per-update step comes from the frame time at this moment, times 0.8. Over 1.2 s at a
        // steady frame rate the sum reaches about 0.96 of the total. At 60 fps a total of 797
        // steps about 10.6 per frame and stops near 765, and the completion handler then snaps
        // both labels to the exact values.
        float scoreInterval = totalScoreNum*Time.deltaTime*0.8f;
        float scoreNum = 0;
        float vipExtraReward = 0;
        if (LocalDB.vipLv >= 0)
        {
            vipExtraReward = XGlobal.instance.vipSet[LocalDB.vipLv].levelReward;
        }
        float coinInterval = totalScoreNum*(1 + vipExtraReward) *Time.deltaTime*0.8f;
        float coinNum = 0;
        tweening = true;
        AudioPlayer.instance.playSound(XGlobal.GameSound.sfx_result_count.ToString());
        Go.to(totalScore, 1.2f, new GoTweenConfig().onUpdate(c =>
        {
            scoreNum += scoreInterval;
            coinNum += coinInterval;
            totalScore.text = ((int) scoreNum).ToString();
            totalCoin.text = ((int)coinNum).ToString();
        })).setOnCompleteHandler(c =>
        {
            totalScore.text = totalScoreNum.ToString();
            totalCoin.text = ((int)(totalScoreNum * (1 + vipExtraReward))).ToString();
            tweening = false;
            AudioPlayer.instance.stopSound(XGlobal.GameSound.sfx_result_count.ToString());
        });

        for (int i = 0; i < tipItems.Count; i++)
        {
            RectTransform rt = tipItems[i];
            // The empty tween only serves as a timer, so row i appears after i × 0.3 + 0.1
            // seconds: 0.1, 0.4, 0.7. rt is declared inside the loop, so each handler gets its own
            // row.
            Go.to(rt, i * 0.3f + 0.1f, new GoTweenConfig()).setOnCompleteHandler(c =>
           {
               rt.gameObject.SetActive(true);
           });
        }
    }

    public override void HideAnimationEnd()
    {
        base.HideAnimationEnd();
    }
}
