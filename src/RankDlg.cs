/*
 * Shows a leaderboard popup. setRankInfo builds a table whose row 0 is the local player and whose
 * rows 1 to RANK_LIST_COUNT are the list, and show then writes that table into the UI through
 * initList. setRankInfo has to run before show, because initList reads rankInfo straight away. Row
 * objects are cloned from originItem on the first show only, then reused with new text on every
 * later show.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using System;
using XUtils;

public class RankDlg : BasePopupUI 
{
    private const int RANK = 0;
    private const int NAME = 1;
    private const int SCORE = 2;

    public Transform panel;
    public Transform originItem;
    /// <summary>
    /// Indexed [row, column], with RANK, NAME and SCORE as the columns; it holds RANK_LIST_COUNT +
    /// 1 rows, the player's row first.
    /// </summary>
    string[,] rankInfo;
    List<Transform> rankItems;

    public override void show(Action showCompleteEvent = null)
    {
        base.show(showCompleteEvent);
        initList();
    }

    void initList()
    {
        Transform item = null;
        const int length = XGlobal.XReadOnly.RANK_LIST_COUNT;

	    if (rankItems == null)
	    {
	        rankItems = new List<Transform>();
            // The template is switched on before cloning so the clones start active, and switched
            // off after the loop so only the clones are visible.
            originItem.gameObject.SetActive(true);
	        for (int i = 0; i < length; i++)
	        {
	            item = Transform.Instantiate(originItem);
	            item.name = "item" + i;
                item.SetParent(panel);
                // SetParent keeps the world pose by default, so scale, rotation and z are reset to
                // make each row sit flat in the panel.
                item.localScale = Vector3.one;
                item.rotation = Quaternion.identity;
                Vector3 pos = item.localPosition;
	            pos.z = 0;
	            item.localPosition = pos;
                rankItems.Add(item);
	        }
            originItem.gameObject.SetActive(false);
	    }

        //我的信息
	    trans.Find("BG/Player/RankNum").GetComponent<Text>().text = rankInfo[0, RANK];
	    trans.Find("BG/Player/Name").GetComponent<Text>().text = rankInfo[0, NAME];
        trans.Find("BG/Player/Time").GetComponent<Text>().text = rankInfo[0, SCORE];
        
		for (int i = 1; i <= length; i++)
		{
            // List row i is drawn into item i - 1, because row 0 of rankInfo is the player's own
            // entry.
            item = rankItems[i - 1];
		    item.Find("Name").GetComponent<Text>().text = rankInfo[i, NAME];
            item.Find("Time").GetComponent<Text>().text = rankInfo[i, SCORE];
	        // Ranks 1 to 3 show a medal, with only the matching Icon1..Icon3 turned on and the
	        // number written into the icon's label; from rank 4 the plain number label is used
	        // instead.
	        if (i > 3)
	        {
                item.Find("RankIcon").gameObject.SetActive(false);
                item.Find("RankNum").gameObject.SetActive(true);
                item.Find("RankNum").GetComponent<Text>().text = rankInfo[i, RANK];
	        }
	        else
	        {
                item.Find("RankIcon").gameObject.SetActive(true);
                item.Find("RankNum").gameObject.SetActive(false);
                item.Find("RankIcon/Icon1").gameObject.SetActive(i == 1);
                item.Find("RankIcon/Icon2").gameObject.SetActive(i == 2);
                item.Find("RankIcon/Icon3").gameObject.SetActive(i == 3);
	            item.Find("RankIcon/RankNum").GetComponent<Text>().text = rankInfo[i, RANK];
	        }
		}
    }

    public void setRankInfo(string json)
    {
        int length = XGlobal.XReadOnly.RANK_LIST_COUNT;
        rankInfo = new string[length+1, 3];
        // With no JSON, placeholder data is built: the player gets rank "0", and entry i gets a
        // random whole number from 100 + 5i up to but not including 105 + 5i, times 1000. For i =
        // 1 that is 105000 to 109000, so the scores rise with the rank number.
        if (json == null)
        {
            rankInfo[0, RANK] = "0";
            rankInfo[0, NAME] = LocalDB.getDriverName();
            rankInfo[0, SCORE] = XUtils.Tools.convertToMinuteTime(LocalDB.totalBestScore);
            for (int i = 1; i <= length; i++)
            {
                rankInfo[i, RANK] = i.ToString();
                rankInfo[i, NAME] = "Player" + i;
                rankInfo[i, SCORE] = XUtils.Tools.convertToMinuteTime(UnityEngine.Random.Range(100 + 5 *i, 100 + 5 * (i+1)) * 1000);
            }
        }
        else
        {
            // The raw JSON is stored and saved before it is parsed. It must be an array of objects
            // with "r", "n" and "s" keys, and entry 0 fills the player's row.
            LocalDB.updateLocalRankData(json);
            LocalDB.save();
            List<JsonData> ranks = JsonMapper.ToObject<List<JsonData>>(json);
            for (int i = 0; i <= length; i++)
            {
                // If the array has fewer than RANK_LIST_COUNT + 1 entries, the missing rows get
                // numbered names and "00:00:00". Extra entries are ignored.
                if (i < ranks.Count)
                {
                    JsonData rank = ranks[i];
                    rankInfo[i, RANK] = ((int)rank["r"]).ToString();
                    rankInfo[i, NAME] = (string)rank["n"];
                    rankInfo[i, SCORE] = XUtils.Tools.convertToMinuteTime((int)rank["s"]);
                }
                else
                {
                    rankInfo[i, RANK] = i.ToString();
                    rankInfo[i, NAME] = "Player" + i;
                    rankInfo[i, SCORE] = "00:00:00";
                }
            }
        }
    }    

    public void commonClick(GameObject btn) 
    {
        switch (btn.name)
        {
            case "Close":
                this.hide(null);      
                break;
            case "Change":
                // A negative vipLv means no VIP level. Such players leave this dialog for the
                // shop's VIP tab, while VIP players go on to renaming.
                if (LocalDB.vipLv < 0)
                {
                    MsgFacade.sendMsg(MsgFacade.MsgType.HideRankDlg);
                    MsgFacade.sendMsg(MsgFacade.MsgType.ShowShopDlg, ShopDlg.ShopTabState.Vip);
                }
                else
                {
                    MsgFacade.sendMsg(MsgFacade.MsgType.ShowChangeNameDlg);
                }
                break;
            default:
                break;
        }
    }
}
