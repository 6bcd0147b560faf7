/*
 * Persistent loading screen that loads a scene asynchronously. It then either waits for a tap to
 * start a race or runs a callback for the garage. The static LoadGameLevel and LoadGarageLevel set
 * the shared gotoGame flag, reset the screen through init and start the load. FixedUpdate polls
 * the operation and acts once per load. init reads the current match config, so XGlobal.curBigLv
 * and curCfgMatch must be valid at Awake and before each load.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UILoading : MonoBehaviour
{

    public Text tipsTxt;

    public GameObject loadOkTip;
    public GameObject loadCircleTip;

    public AudioClip loadCompleteClip;

    public Text levelTxt;
    public Text sceneTxt;

    public Transform[] playerList;

    private static UILoading instance;
    private bool loadingComplete = false;
    private AsyncOperation loadingOperation;
    System.Action completeAction;

    private bool taped;

    static bool gotoGame = true;

    /// <summary>
    /// A newer instance destroys the older one. DontDestroyOnLoad keeps this one alive through the
    /// scene change it drives.
    /// </summary>
    void Awake()
    {
        if (instance != null)
            Destroy(instance.gameObject);
        instance = this;
        DontDestroyOnLoad(this.gameObject);

        init();
    }

    void FixedUpdate()
    {
        // Progress reaches 1 when loading finishes. loadingComplete latches, so this block runs
        // once per load.
        if (loadingOperation.progress > 0.99 && !loadingComplete)
        {
            loadingComplete = true;

            XGlobal.gc();

            if (gotoGame)
            {
                loadOkTip.SetActive(true);
                loadCircleTip.SetActive(false);
                AudioSource sound = AudioPlayer.instance.createSoundSource(XCarCamera.instance.transform, 10, 1, loadCompleteClip, false, true);
                // Destroys the completion sound once the clip's length has passed.
                DelayInvoke.delayDo(()=> 
                {
                    if (sound != null)
                        Destroy(sound.gameObject);
                }, loadCompleteClip.length);
            }
            else
            {
                // Garage path: the callback runs once and is cleared, then the screen hides.
                if (completeAction != null)
                {
                    completeAction.Invoke();
                    completeAction = null;
                }

                gameObject.SetActive(false);
            }
        }
    }

    public void OnTap()
    {
        // Accepts a single tap, only after loading ends and never in the garage scene.
        if (!taped && loadingComplete && Application.loadedLevelName != XGlobal.XReadOnly.GARAGE_SCENE_NAME)
        {
            taped = true;

            GameObject.FindObjectOfType<RaceScene>().StartRacing();

            gameObject.SetActive(false);
            if (LocalDB.isHighQuality())
            {
                // Resolution is scaled from the stored screen size. For example, 1920 by 1080
                // becomes 1728 by 972 at 0.9 and 960 by 540 at 0.5.
                Screen.SetResolution((int)(XGlobal.screenW * 0.9f), (int)(XGlobal.screenH * 0.9f), true);
                QualitySettings.antiAliasing = 0;
            }
            else
            {
                Screen.SetResolution((int)(XGlobal.screenW * 0.5f), (int)(XGlobal.screenH * 0.5f), true);
                QualitySettings.antiAliasing = 4;
            }

            Application.targetFrameRate = 30;

			if (LocalDB.hasFreeAd)
			{
				RiseSdk.Instance.CloseBanner();
			}
			else
			{
				RiseSdk.Instance.ShowBanner(4);
			}
        }
    }

    public static void LoadGameLevel(string levelName)
    {
        if (instance == null)
        {
            Debug.LogError("UILoading is not init");
            return;
        }

        if (!LocalDB.hasFreeAd && !LocalDB.hasForceGuide)
        {
            RiseSdk.Instance.ShowAd("passlevel");           
        }

        // Set before init, which branches on it.
        gotoGame = true;
        instance.init();
        instance.gameObject.SetActive(true);
        instance.StartCoroutine(instance.CoLoadLevel(levelName));
    }

    public static void LoadGarageLevel(string levelName, System.Action action = null)
    {
        if (instance == null)
        {
            Debug.LogError("UILoading is not init");
            return;
        }

        gotoGame = false;
        // Stored before loading starts, so FixedUpdate can invoke it when this load ends.
        instance.completeAction = action;
        instance.init();
        instance.gameObject.SetActive(true);
        instance.StartCoroutine(instance.CoLoadLevel(levelName));
    }

    IEnumerator CoLoadLevel(string levelName)
    {
        loadingOperation = Application.LoadLevelAsync(levelName);

        yield return loadingOperation;
    }

    private void init()
    {
        RiseSdk.Instance.CloseBanner();

        loadingComplete = false;
        taped = false;

        tipsTxt.gameObject.SetActive(true);

        loadOkTip.SetActive(false);
        loadCircleTip.SetActive(true);

        XGameConfigs.MatchLevel level = XGameConfigs.instance.matchLevels[XGlobal.curBigLv];
        XGameConfigs.Racer[] allRacers = XGlobal.instance.curCfgMatch.racers;

        tipsTxt.text = "Tips: " + XGlobal.instance.generateTips();

        if (gotoGame)
        {
            transform.Find("Loading/Title").gameObject.SetActive(true);
            transform.Find("Loading/Player").gameObject.SetActive(true);

            levelTxt.text = level.name;
            sceneTxt.text = XGlobal.instance.curCfgMatch.showSceneName;

            XGameConfigs.Car car = null;
            int racerNum = allRacers.Length;

            Transform row = null;

            // Rows below racerNum show each racer's car and a newly generated name, which is also
            // written back into the racer config. With five rows and three racers, rows 0 to 2 are
            // racers, row 3 is the player and row 4 stays hidden.
            for (int i = playerList.Length - 1; i >= 0; i--)
            {
                row = playerList[i];

                if (i < racerNum)
                {
                    car = XGameConfigs.instance.cars[allRacers[i].carIndex];
                    row.gameObject.SetActive(true);

                    row.Find("Car").GetComponent<Text>().text = car.name;
                    allRacers[i].name = XGlobal.instance.generateRacerName();
                    row.Find("Name").GetComponent<Text>().text = allRacers[i].name;
                }
                else
                {
                    row.gameObject.SetActive(false);
                }
            }

            // The row just after the racers belongs to the player and is shown only if the list
            // has room.
            if (playerList.Length > racerNum)
            {
                row = playerList[racerNum];
                row.gameObject.SetActive(true);
                row.Find("Car").GetComponent<Text>().text = XGameConfigs.instance.cars[LocalDB.curCarIdx].name;
                row.Find("Name").GetComponent<Text>().text = "You";
            }


            LocalDB.updateLastPlaySubLv(XGlobal.curBigLv, XGlobal.curSubLv);
            LocalDB.updateLastPlayBigLv(XGlobal.curBigLv);
        }
        else
        {
            transform.Find("Loading/Title").gameObject.SetActive(false);
            transform.Find("Loading/Player").gameObject.SetActive(false);
        }
    }


}
