/*
 * Screen for the matches of the big level in XGlobal.curBigLv. show hooks the scroll listener,
 * caches the unlock panel and the panel Animator on first use, then resetItems rebuilds one list
 * item per configured match, joined in a toggle group. Turning a toggle on runs OnSelectChanged,
 * which writes the match index to matchIndex and XGlobal.curSubLv and fills in the picture, names,
 * best time, car limit and mode text. onRaceNow reads that index, picks the car to race under the
 * match's car limit and loads the scene, or opens the car sale dialog when no owned car fits.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISelectMatch : BaseUI
{
    public ScrollRect uiMatchListScrollView;
    public RectTransform uiMatchItemRoot;

    /// <summary>
    /// 当前显示图片
    /// </summary>
    public RawImage uiPicture;

    public RawImage uiBG;

    /// <summary>
    /// 当前选中赛场场景名称
    /// </summary>
    public Text uiFieldName;

    public Text modeInfo;

    public Text bestTime;
    /// <summary>
    /// 限制车辆信息
    /// </summary>
    public Text limitCarInfo;

    public Text uiLevelName;

    /// <summary>
    /// 当前选中赛事Index
    /// </summary>
    [System.NonSerialized]
    public int matchIndex;

    public Image[] pageIcons;
    ToggleGroup matchListToggleGroup;

    UIMatchListItem selectedItem;

    private Transform unlockPanel;

    private Animator panelAnim;

    private bool tweening = false;
    void Awake()
    {
        matchListToggleGroup = uiMatchItemRoot.GetComponent<ToggleGroup>();

        var mat= base.transform.Find("Panel/Btn-RaceNow").GetComponent<Image>().material;
        // Each screen gets its own copy of the button material, so the grey shader swaps below
        // change only this button and not the shared asset.
        base.transform.Find("Panel/Btn-RaceNow").GetComponent<Image>().material = UnityEngine.Object.Instantiate<Material>(mat);
    }

    public override void show(System.Action showCompleteEvent = null)
    {
        base.show(showCompleteEvent);
        if (uiMatchListScrollView == null || uiMatchListScrollView.IsDestroyed())
            return;
        // Removing before adding keeps repeated shows from registering OnScroll twice.
        uiMatchListScrollView.onValueChanged.RemoveListener(OnScroll);
        uiMatchListScrollView.onValueChanged.AddListener(OnScroll);

        // Both lookups are made once, together, so panelAnim is set whenever unlockPanel is.
        if (unlockPanel == null)
        {
            unlockPanel = trans.Find("Unlock");
            panelAnim = trans.Find("Panel").GetComponent<Animator>();
        }
        tweening = false;

        resetItems();
    }

    public override void hide(System.Action hideCompleteEvent = null)
    {
        base.hide(hideCompleteEvent);
        if (uiMatchListScrollView == null || uiMatchListScrollView.IsDestroyed())
            return;
        uiMatchListScrollView.onValueChanged.RemoveListener(OnScroll);
    }

    void OnScroll(Vector2 contentPosition)
    {
    }

    void OnSelectChanged(bool select)
    {
        if (select)
        {
            // The handler only gets a bool, so the selected item is read back from the group; it
            // also fires when toggles turn off, and those calls are ignored.
            var enumer= matchListToggleGroup.ActiveToggles().GetEnumerator();
            if (!enumer.MoveNext())
            {
                throw new System.InvalidProgramException();
            }

            UIMatchListItem mli = enumer.Current.GetComponent<UIMatchListItem>();
            // Reselecting the item that is already selected skips the whole refresh.
            if (selectedItem != mli)
            {
                matchIndex = mli.index;
                XGlobal.curSubLv = matchIndex;

                XGameConfigs.Match cfgMatch = XGameConfigs.instance.matchLevels[XGlobal.curBigLv].matches[matchIndex];

                // A texture missing from Resources leaves the previous picture in place.
                Texture2D texture = Resources.Load<Texture2D>(XGlobal.XReadOnly.Path.RACE_FIELD_TEXTURES + cfgMatch.showSceneName);
                if (texture != null)
                {
                    uiPicture.texture = texture;
                }
                
                uiFieldName.text = cfgMatch.showSceneName;

                var fade = uiPicture.GetComponent<UIFadeImage>();
                // The first selection switches the fade component on; later ones replay it.
                if (!fade.enabled)
                {
                    fade.enabled = true;
                }
                else
                {
                    fade.Play();
                }

                mli.Selected = true;
                if (selectedItem != null)
                {
                    selectedItem.Selected = false;
                }
                selectedItem = mli;
                Transform raceButton = base.transform.Find("Panel/Btn-RaceNow");
                raceButton.GetComponent<Animator>().Play(0);

                // Both the button's clickability and its normal or grey shader follow the item's
                // unlocked state.
                raceButton.GetComponent<Button>().interactable = mli.unlockedState;
                if (mli.unlockedState)
                {
                    raceButton.GetComponent<Image>().material.shader = Shader.Find("UI/Default");
                }
                else
                {
                    raceButton.GetComponent<Image>().material.shader = Shader.Find("UI/Default Grey");
                }

                // The stored best time is scaled by 1000 and truncated, e.g. 83.5 becomes 83500
                // before it is formatted.
                bestTime.text = XUtils.Tools.convertToMinuteTime((int)(LocalDB.getLevelBestTime(XGlobal.curBigLv, XGlobal.curSubLv) * 1000));

                limitCarInfo.text = "Any Car";

                // A fixed car index takes precedence over a car class; with neither, "Any Car"
                // stays.
                if (cfgMatch.needCarIdx >= 0) {
                    limitCarInfo.text = "Only \"" + XGameConfigs.instance.cars [cfgMatch.needCarIdx].name + "\""; 
                } else if (cfgMatch.needCarRange != XGameConfigs.CarRange.None) {
                    string rangeStr = null;
                    switch (cfgMatch.needCarRange)
                    {
                        case XGameConfigs.CarRange.S:
                            rangeStr = "S";
                            break;
                        case XGameConfigs.CarRange.A:
                            rangeStr="A";
                            break;
                        case XGameConfigs.CarRange.B:
                            rangeStr="B";
                            break;
                        case XGameConfigs.CarRange.C:
                            rangeStr="C";
                            break;
                        case XGameConfigs.CarRange.D:
                            rangeStr="D";
                            break;
                    }

                    limitCarInfo.text = "Only \"" + rangeStr + "\" Level Car"; 
                }

                // The mode text changes only when the match type indexes into matchModeInfo;
                // otherwise the previous text remains.
                if ((int)cfgMatch.type < XGlobal.instance.matchModeInfo.Length) {
                    modeInfo.text = XGlobal.instance.matchModeInfo [(int)cfgMatch.type];
                }
            }
        }
    }

    public override void HideAnimationEnd()
    {
        base.HideAnimationEnd();
    }

    void resetItems()
    {
        tweening = true;

        // Switching the panel off and on resets its Animator before State 1 is set.
        panelAnim.gameObject.SetActive(false);
        panelAnim.gameObject.SetActive(true);
        panelAnim.SetInteger("State", 1);
        // The race button stays disabled and grey until a selection enables it.
        trans.Find("Panel/Btn-RaceNow").GetComponent<Button>().interactable = false;
        trans.Find("Panel/Btn-RaceNow").GetComponent<Image>().material.shader = Shader.Find("UI/Default Grey");

        XUtils.Tools.DestroyChildren(uiMatchItemRoot);


        XGameConfigs.MatchLevel cfgLevel = XGameConfigs.instance.matchLevels[XGlobal.curBigLv];

        

        trans.Find("Title/BG/Lab-StarCount").GetComponent<Text>().text = LocalDB.getBigLevelStar(XGlobal.curBigLv) + "/" + (cfgLevel.matches.Length * 3);
        uiLevelName.text = cfgLevel.name;

        bool isBigLevelUnlocked = LocalDB.isBigLevelUnlocked(XGlobal.curBigLv);
        bool isBigLevelForceUnlocked = LocalDB.isBigLevelForceUnlocked(XGlobal.curBigLv);
        string lastPlaySubLv = LocalDB.lastPlaySubLv;
        int lastPlayBigLv = LocalDB.lastPlayBigLv;

        XGameConfigs.Match cfgMatch = null;
        UIMatchListItem item = null;
        for (int i = 0,len = cfgLevel.matches.Length;i<len;i++)
        {
            cfgMatch = cfgLevel.matches[i];
            item = XUtils.Tools.instantiateUI(XGamePrefabs.instance.uiMatchListItem, uiMatchItemRoot).GetComponent<UIMatchListItem>();
            item.matchType.text = XGameConfigs.GetMatchTypeName(cfgMatch.type);
            item.fieldName.text = cfgMatch.showSceneName;
            item.toggle.group = matchListToggleGroup;
            item.toggle.onValueChanged.AddListener(OnSelectChanged);
            item.index = i;
            // A match is open if the level is force-unlocked, or if the level is unlocked and the
            // total stars reach the match's requirement, e.g. 12 stars against a need of 15 keeps
            // it locked.
            item.updateUnlockedState(isBigLevelForceUnlocked || (isBigLevelUnlocked && !(LocalDB.totalStar < cfgMatch.unlockStarNum)), cfgMatch.unlockStarNum);

            // The last played match is stored as big level and index joined as text, e.g. level 2
            // match 3 gives "23"; turning its toggle on runs OnSelectChanged for it.
            if (XGlobal.curBigLv == lastPlayBigLv && (XGlobal.curBigLv + "" + i).Equals(lastPlaySubLv))
            {
                item.toggle.isOn = true;
            }
        }        

        for (int i= pageIcons.Length-1;i>=0;i--)
        {
            if (i == XGlobal.curBigLv)
            {
                pageIcons[i].color = Color.green;
            }
            else
            {
                pageIcons[i].color = Color.white;
            }
        }
        if (isBigLevelUnlocked)
        {
            unlockPanel.gameObject.SetActive(false);

            // After 0.15 s the list scrolls to the selected item, but only when this level was the
            // last one played and an item is selected.
            DelayInvoke.delayDo(() =>
            {
                if (XGlobal.curBigLv == lastPlayBigLv && selectedItem != null)
                {
                    // Scrolls so the selected item sits about one and a half rows below the top,
                    // e.g. index 5 of 10 matches in a 1000-high list gives 3.5 × 100 = 350.
                    float value = selectedItem.index - 1.5f;
                    if (value < 0)
                    {
                        value = 0;
                    }
                    uiMatchItemRoot.anchoredPosition = new Vector2(uiMatchItemRoot.anchoredPosition.x, uiMatchItemRoot.rect.height / cfgLevel.matches.Length * value);
                }
                
            }, 0.15f);
        }
        else
        {
            // A locked level scrolls back to the top and shows the unlock panel with total stars
            // against the level requirement and the price.
            uiMatchItemRoot.anchoredPosition = new Vector2(uiMatchItemRoot.anchoredPosition.x, 0);

            unlockPanel.gameObject.SetActive(true);
            unlockPanel.Find("BG/StarNum").GetComponent<Text>().text = LocalDB.totalStar + "/" + cfgLevel.unlockStarNum;
            unlockPanel.Find("BG/MoneyNum").GetComponent<Text>().text = ((int)cfgLevel.unlockPrice.price).ToString();

        }
        DelayInvoke.delayDo(() =>
        {
            tweening = false;
        }, 0.2f);
    }

    public void onLeftBtn()
    {
    }
    public void onRightBtn()
    {
    }

    public void onClose()
    {
        unlockPanel.gameObject.SetActive(false);
    }
    public void onUnlock()
    {
    }

    public void onRaceNow()
    {
        XGameConfigs.Match cfgMatch = XGameConfigs.instance.matchLevels[XGlobal.curBigLv].matches[matchIndex];
        XGlobal.instance.curCfgMatch = cfgMatch;
        // After a test drive the player's own car comes back (the save keeps no car on trial),
        // unless the test car was bought.
        if (!LocalDB.isCarUnlocked(LocalDB.curCarIdx))
        {
            LocalDB.curCarIdx = PlayerPrefs.GetInt("curCarIdx", 0);
        }
        // A one-car match races that car for this race only, as RatingDlg's test drive and
        // CarSaleDlg expect; the own car is saved first.
        if (cfgMatch.needCarIdx >= 0)
        {
            LocalDB.save();
            LocalDB.curCarIdx = cfgMatch.needCarIdx;
        }
        else if (cfgMatch.needCarRange != XGameConfigs.CarRange.None && XGameConfigs.instance.cars[LocalDB.curCarIdx].carRangeId != cfgMatch.needCarRange)
        {
            // A car of another class: an owned car of the match's class is raced and kept as the
            // player's car; with none, the level's sale car is offered instead of the race.
            int ownCarIdx = -1;
            // Counting down and overwriting leaves the owned car of that class with the lowest
            // index.
            for (int i = XGameConfigs.instance.cars.Count - 1; i >= 0; i--)
            {
                if (XGameConfigs.instance.cars[i].carRangeId == cfgMatch.needCarRange && LocalDB.isCarUnlocked(i))
                    ownCarIdx = i;
            }
            if (ownCarIdx < 0)
            {
                MsgFacade.sendMsg(MsgFacade.MsgType.ShowCarSaleDlg, CarSaleDlg.CarSaleFrom.SelectMatch);
                // No race is loaded here; the sale dialog takes over.
                return;
            }
            LocalDB.curCarIdx = ownCarIdx;
            LocalDB.save();
        }
        // Every path that reaches this line has already set LocalDB.curCarIdx for the race.
        UILoading.LoadGameLevel(cfgMatch.scene);
    }
}
