/*
 * Keeps ad gating as static state and handles rewards for watched ads. The "can show" properties
 * combine network reachability, platform, the purchased no-ads flag and isChan into yes/no
 * answers. TryShowRewardedVideo records the ad type and reward, and if allowed, schedules
 * PayReward and, for coin or revive ads, WaitToShow on the singleton through Unity's Invoke.
 * WaitToShow stamps lastAdDate, which opens allowDisplay again after 30 seconds. CountFreq
 * randomly decides whether an ad should appear and whether at the start or the end.
 */
using System;
using DebugOnScreen;
using MusicRacer.PlayerInfo;
using UnityEngine;

namespace MusicRacer.Managers
{
    public class AppodealAdManager : SingletonMonoBeh<AppodealAdManager>
    {
        /// <summary>
        /// True until the first CountFreq call, which forces that first decision.
        /// </summary>
        public static bool isInit = true;
        public static bool useAdByRAM;
        public static bool isChan = false;
        private static long totalRAM_bytes = 0;
        /// <summary>
        /// Equals 1,073,741,824 bytes, 1 GiB.
        /// </summary>
        private const long ramThreshold_bytes = 1024 * 1024 * 1024;
        /// <summary>
        /// Starts at DateTime.MinValue, so allowDisplay is true until WaitToShow first runs.
        /// </summary>
        private static DateTime lastAdDate;
        /// <summary>
        /// Shared with PayReward and the "can show" checks; the no-ads purchase blocks ads only
        /// while this is no_reward.
        /// </summary>
        public static AdTypeEnum adType;
        public static int reward;
        public static Action OnRevive;
        public static Action OnMultiplyCoins;
        public static bool adGonnaBeShown = false;
        public static bool adOnStart = false;

        public static bool allowDisplay
        {
            // Example: an ad stamped at 12:00:00 allows display again from 12:00:30 onward.
            get { return DateTime.Now >= AppodealAdManager.lastAdDate.AddSeconds(30); }
        }
        
        public static bool rewardedCanShow
        {
            get
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Debuger.Log("AD: Internet Not Reachable");
                    return false;
                }

                if(PlayerStorage.CurrData.noAds && adType == AdTypeEnum.no_reward)
                {
                    Debuger.Log("AD: NoAds is Purchased");
                    return false;
                }

                if(!Application.isMobilePlatform && !Application.isEditor)
                {
                    Debuger.Log("AD: Not Mobile Platform");
                    return false;
                }

                // The only difference from interstitialCanShow: isChan blocks rewarded ads but not
                // interstitials.
                if (isChan) return false;

                return true;
            }
        }

        public static bool interstitialCanShow
        {
            get
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Debuger.Log("AD: Internet Not Reachable");
                    return false;
                }

                if (PlayerStorage.CurrData.noAds && adType == AdTypeEnum.no_reward)
                {
                    Debuger.Log("AD: NoAds is Purchased");
                    return false;
                }
                
                if (!Application.isMobilePlatform && !Application.isEditor)
                {
                    Debuger.Log("AD: Not Mobile Platform");
                    return false;
                }

                return true;
            }
        }

        public static void TryShowRewardedVideo(AdTypeEnum adType, int reward = 0)
        {
            Debuger.Log("Try Show Rewarded Video");

            // Type and reward are stored before the check, so they stay set even when the ad is
            // refused.
            AppodealAdManager.adType = adType;
            AppodealAdManager.reward = reward;

            if (!AppodealAdManager.rewardedCanShow)
                return;

            // Invoke runs methods by their string name, so renaming PayReward or WaitToShow stops
            // these calls with no compile error. The reward is paid 0.9 s later.
            Instance.Invoke("PayReward", 0.9f);

            if(adType == AdTypeEnum.coins_reward || adType == AdTypeEnum.revive_reward)
                Instance.Invoke("WaitToShow", 1f);
        }

        public void WaitToShow()
        {
            lastAdDate = DateTime.Now;
            // Second is only the 0–59 seconds part of the time, not a total.
            Debuger.Log("Last ad date (seconds): " + AppodealAdManager.lastAdDate.Second);
        }

        public static void CountFreq()
        {
            // Range with integer bounds returns 0–99, so 85 of 100 values pass here and 70 of 100
            // on the next line.
            adGonnaBeShown = UnityEngine.Random.Range(0, 100) < 85;
            adOnStart = UnityEngine.Random.Range(0, 100) < 70;

            if (isInit)
            {
                // The first call always ends up as an ad at the end, whatever was rolled.
                isInit = false;
                adGonnaBeShown = true;
                adOnStart = false;
            }

            Debuger.Log(adGonnaBeShown ? (adOnStart ? "Ad On Start" : "Ad On End") : "Ad not gonna be shown");
        }

        public void PayReward()
        {
            Debuger.Log("Pay Reward");

            switch (adType)
            {
                case AdTypeEnum.coins_reward:
                    // Adds the reward, saves it locally, then sets reward to 0.
                    PlayerStorage.CurrData.coins += reward;
                    PlayerStorage.SaveLocal();
                    reward = 0;
                    break;

                case AdTypeEnum.revive_reward:

                    if(ReviveScreenUI.instance != null)
                        ReviveScreenUI.instance.ReviveAllowed();

                    break;

                case AdTypeEnum.multi_coins_reward:

                    OnMultiplyCoins.Invoke();

                    break;
            }
        }

        public static void TryShowInterstitial()
        {
            Debuger.Log("Try Show Interstitial");

            // Only records the type, which makes the no-ads check apply to later "can show"
            // queries.
            AppodealAdManager.adType = AdTypeEnum.no_reward;
        }

        public bool GetConsent()
        {
            int m_GDPRconsent;
            // Missing key gives -1; -1 and 0 mean no consent, and any other stored value, for
            // example 1, means consent.
            m_GDPRconsent = PlayerPrefs.GetInt("GDPR_Consent", -1);

            if (m_GDPRconsent == -1 || m_GDPRconsent == 0)
                return false;
            else
                return true;
        }
    }
}
