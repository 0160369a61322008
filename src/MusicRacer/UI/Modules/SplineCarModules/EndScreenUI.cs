/*
 * Runs the results window at the end of a level and pays out coins. Update watches the judge for
 * the outro; in Hard mode after a crash it opens the revive screen instead, and otherwise
 * ShowEndScreen pauses the music, fills in stars, beat count and score, and marks the screen as
 * shown. A completed rewarded video calls OnMultiply, which triples the payout and starts a
 * 30-second window with no interstitial ads. Restart and GoToMenu both unsubscribe from the
 * multiply event, pay the reward from the judge's current scores and unpause before leaving.
 */
using System;
using MusicRacer.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI.Modules.SplineCarModules
{
    public class EndScreenUI : MonoBehaviour
    {
        private static EndScreenUI _instance;
        /// <summary>
        /// Returns the instance set in Awake, or searches the scene for one if it is requested
        /// before Awake has run.
        /// </summary>
        public static EndScreenUI instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<EndScreenUI>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Interstitials are shown only after this moment; MinValue means no rewarded video has
        /// been watched, so they are allowed right away.
        /// </summary>
        private DateTime DontshowADTime = DateTime.MinValue;

        [SerializeField]
        private SplineCarUIModule module;

        [SerializeField]
        private GameObject windowObject;
        [SerializeField]
        private Animator windowAnimator;

        [SerializeField]
        private Text trackInfoLabel;

        [SerializeField]
        private GameObject[] stars;

        [SerializeField]
        private Text beatsCountValue;

        [SerializeField]
        private Text comboValue;

        [SerializeField]
        private Text scoresValue;

        [SerializeField]
        private GameObject statsGo;

        [SerializeField]
        private GameObject videoBonus;

        [SerializeField]
        private GameObject videoBonusTip;

        public bool endScreenIsShown;

        /// <summary>
        /// Set by OnMultiply; makes PayReward pay three times the base amount.
        /// </summary>
        private bool isMultipy = false;


        void Awake()
        {
            _instance = this;
            // The subscription is dropped in Unsubscribe, which Restart and GoToMenu call before
            // leaving the level.
            Managers.AppodealAdManager.OnMultiplyCoins += OnMultiply;
        }

        void Unsubscribe()
        {
            Managers.AppodealAdManager.OnMultiplyCoins -= OnMultiply;
        }

        public void TryMultiply()
        {
            // OnMultiply is passed as the completion callback here, in addition to being
            // subscribed to OnMultiplyCoins in Awake.
            ADmangaer.instance.ShowVideo(ADmangaer.EventType.ShowReward, "REWARDED_PLACEMENT_ID", OnMultiply);
        }

        private void OnMultiply()
        {
            var judge = module.SplineCarObj.LevelLogic.Judge;
            var scores = judge.Scores;
            var combo = judge.Combo;

            isMultipy = true;
            videoBonus.SetActive(true);
            // Shows the tripled total that PayReward pays, e.g. scores 120 and combo 30 show 450
            // with a multiplier of 1.
            scoresValue.text = ((int)((judge.Scores + judge.Combo) * 3 * ParametersController.currentBitMultiplayer)).ToString();

            // Restart and GoToMenu compare against this, so leaving within 30 seconds of taking
            // the bonus skips the interstitial.
            DontshowADTime = DateTime.Now.AddSeconds(30);
             if (module.SplineCarObj.LevelLogic.GameMode != "LevelMode_Standard")
             {
                MarReceive.instance.UmCustomEvent("MainUI_show");
            }
        }

        public void Restart()
        {
            if (DateTime.Now > DontshowADTime)
            {
                ADmangaer.instance.ShowVideo(ADmangaer.EventType.ShowInterstitial, "INTERSTITIAL_PLACEMENT_ID", null);
            }

            // PayReward runs before Restart so the payout is computed from this run's judge
            // scores.
            Unsubscribe();
            PayReward();
            module.SplineCarObj.LevelLogic.UnPause();
            module.SplineCarObj.LevelLogic.Restart();
        }

        public void GoToMenu()
        {
            if (DateTime.Now > DontshowADTime)
            {
                ADmangaer.instance.ShowIntertitial();
            }

            Unsubscribe();
            PayReward();
            module.SplineCarObj.LevelLogic.UnPause();
            module.SplineCarObj.LevelLogic.GoToMenu();
        }

        void Start()
        {
            if (module.SplineCarObj.LevelLogic.GameMode == "LevelMode_Free" || module.SplineCarObj.LevelLogic.GameMode == "LevelMode_Cinematic")
            {
                statsGo.SetActive(false);
            }
        }

        void Update()
        {
            // Acts only while neither this screen nor the revive screen is up, so each outro is
            // handled once.
            if (endScreenIsShown == false && ReviveScreenUI.instance.isScreenShown == false && module.SplineCarObj.LevelLogic.Judge.IsOutro())
            {
                Managers.AppodealAdManager.adType = Managers.AdTypeEnum.revive_reward;

                if (module.SplineCarObj.LevelLogic.GameMode != "LevelMode_Hard")
                {
                    ShowEndScreen();
                }
                else
                {
                    if (module.SplineCarObj.LevelLogic.Judge.IsCrash == true)
                    {
                        ReviveScreenUI.instance.ShowScreen();
                        // With IsCrash cleared, once the revive screen is no longer shown and the
                        // outro still holds, the next pass takes the end-screen branch.
                        module.SplineCarObj.LevelLogic.Judge.IsCrash = false;
                    }
                    else
                    {
                        ShowEndScreen();
                    }
                }
            }
        }

        public void ShowEndScreen()
        {
            if (endScreenIsShown == true || ReviveScreenUI.instance.isScreenShown == true)
            {
                return;
            }

            Managers.AppodealAdManager.adType = Managers.AdTypeEnum.multi_coins_reward;
            // The video tip is offered only when a rewarded ad can be shown; the bonus badge stays
            // hidden until OnMultiply turns it on.
            videoBonusTip.SetActive(Managers.AppodealAdManager.rewardedCanShow);
            videoBonus.SetActive(false);

            var judge = module.SplineCarObj.LevelLogic.Judge;
            // A Hard run that is not a clean race loses its combo before totals are shown or paid.
            if (judge.IsClearRace == false && module.SplineCarObj.LevelLogic.GameMode == "LevelMode_Hard")
            {
                SingletonMonoBeh<MusicalLevelJudge>.Instance.ResetCombo();
            }

            judge.Logic.AudioPlayerObj.Pause();

            judge.volumeSetter.TargetVolume = 0;

            windowObject.SetActive(true);
            windowAnimator.SetTrigger("show");
            endScreenIsShown = true;

            var trackInfo = module.SplineCarObj.LevelLogic.State.trackInfo;
            trackInfoLabel.text = trackInfo.artist + " - " + trackInfo.title;

            if (module.SplineCarObj.LevelLogic.GameMode != "LevelMode_Free" && module.SplineCarObj.LevelLogic.GameMode != "LevelMode_Cinematic")
            {
                // stars must have at least as many entries as GetStarsCount can return.
                for (int i = 0; i < judge.GetStarsCount(); i++)
                {
                    stars[i].SetActive(true);
                }

                // Shows earned scores against the maximum, e.g. "320 / 500" when there are 50
                // crystals at a score cost of 10.
                beatsCountValue.text = judge.Scores.ToString() + " / " + (judge.Logic.ContentGenerator.MaxCrystalsCount * judge.ScoreCost).ToString();
                comboValue.text = judge.Combo.ToString();
                if(ParametersController.currentBitMultiplayer != 1)
                {
                    // Example: scores 120, combo 30 and multiplier 1.5 show "150 x 1.5 = 225"; the
                    // product is truncated to an int.
                    scoresValue.text = (judge.Scores + judge.Combo).ToString() + string.Format(" x {0} = {1}", ParametersController.currentBitMultiplayer, (int)((judge.Scores + judge.Combo) * ParametersController.currentBitMultiplayer));
                }
                else
                {
                    scoresValue.text = (judge.Scores + judge.Combo).ToString();
                }
        }
             MarReceive.instance.UmCustomEvent("WinUI_Show");
        }

        /// <summary>
        /// Resetting endScreenIsShown lets Update or ShowEndScreen open the window again.
        /// </summary>
        public void HideEndScreen()
        {
            windowObject.SetActive(false);
            endScreenIsShown = false;
            windowAnimator.SetTrigger("hide");
        }

        private void PayReward()
        {
            var judge = module.SplineCarObj.LevelLogic.Judge;
            var scores = judge.Scores;
            var combo = judge.Combo;

            // Example: scores 120, combo 30, video bonus taken and multiplier 1.5: 150 * 3 = 450,
            // then 450 * 1.5 = 675 coins, which are added to the stored total and saved locally.
            var coins = (scores + combo) * (isMultipy ? 3 : 1);

            coins = (int)(coins * ParametersController.currentBitMultiplayer);
            PlayerInfo.PlayerStorage.CurrData.coins += coins;
            PlayerInfo.PlayerStorage.SaveLocal();


        }
    }
}
