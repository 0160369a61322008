/*
 * Keeps one ad front end alive across scenes and turns its requests into calls on ExampleAd and
 * MarReceive. ShowVideo maps each EventType to a rewarded or interstitial call and passes the
 * reward callback through. ShowIntertitial only arms a timer, and Update shows the interstitial
 * after 1.2 seconds of real time.
 */
using System;
using UnityEngine;

public class ADmangaer : MonoBehaviour {
    public static ADmangaer instance;
    private float timer;
    private bool IsShow;
    public Action rewardADcallback;
    public Action InterstitialAdcallback;
    public GameObject NoAD;
    /// <summary>
    /// The first instance becomes the shared instance, and DontDestroyOnLoad keeps this object
    /// alive across scene loads.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        DontDestroyOnLoad(this);
    }


    public enum EventType
    {
        ShowReward,
        ShowInterstitial,
        ShowBanner,
        ShowRewardNoscence,
        ShowInterstitialNoscence
    }
    public static string mPlacementId_rewardvideo_all = "YOUR_REWARDVIDEO_PLACEMENT_ID";
    public static string mPlacementId_interstitial_all = "YOUR_INTERSTITIAL_PLACEMENT_ID";
    public static string mPlacementId_native_all = "YOUR_NATIVE_PLACEMENT_ID";
    public static string showingScenario = "YOUR_SHOWING_SCENARIO_ID";//----showingScenario
   public static string ID = "YOUR_APP_ID";// appid
    private bool IsRewardAD = true;//区分插屏和激励
    private bool isADNoScence = true;//场景化广告
    public void Start()
    {
       
    }
    // Update is called once per frame
    private float offsetRealTime = 0;
    private float lastUpdateTime1 = 0;
    private float lastRealTime = 0;
    Coroutine cor;
    /// <summary>
    /// Real time is used so the delay still advances when Time.timeScale is zero. lastRealTime is
    /// updated every frame, even with no ad pending, so each offset covers only one frame.
    /// </summary>
    void Update()
    {
        offsetRealTime = Time.realtimeSinceStartup - lastRealTime;
        lastRealTime = Time.realtimeSinceStartup;
        if (IsShow)
        {
            timer += offsetRealTime;
            // For example, if ShowIntertitial runs at 10.0 s real time, the frame that pushes the
            // timer past 11.2 s calls Showinter once, then resets and disarms.
            if (timer >= 1.2f)
            {
                ExampleAd.instance.Showinter();
                timer = 0;
                IsShow = false;
            }
        }
    }
    /// <summary>
    /// 显示banner
    /// </summary>
    public void ShowBanner()
    {
        MarReceive.GetInstance().ShowBanner("0");
        Debug.Log("弹出Banner");
    }


    public void ShowIntertitial()
    {
        // Calling this again before the ad fires restarts the 1.2 second wait and does not queue a
        // second ad.
        IsShow = true;
        timer = 0;

    }

    /// <summary>
    /// 显示广告
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="showingScenarioID">Showing scenario I.</param>
    /// <param name="action">Action.</param>
    public void ShowVideo(EventType type,string showingScenarioID=null, Action action = null)
    {
        // The Noscence types behave the same as their plain counterparts here, and ShowBanner does
        // nothing; the ShowBanner method is the route for banners.
        switch (type)
        {
            case EventType.ShowReward:
                Debug.Log("-----------ShowRewardVideo----------");
                ExampleAd.instance.ShowReward(action);
                break;
            case EventType.ShowInterstitial:
                ExampleAd.instance.Showinter();
                break;
            case EventType.ShowRewardNoscence:
                Debug.Log("-----------ShowRewardNoscence----------");
                ExampleAd.instance.ShowReward(action);
                break;
            case EventType.ShowInterstitialNoscence:
                ExampleAd.instance.Showinter();
                break;
            case EventType.ShowBanner:
                break;
        }
    }
}
