/*
 * Keeps score for a level. The character's content detector reports each touched object to
 * OnDetected, which adds crystal points and combo or applies the pillar penalty depending on
 * GameMode, then triggers an Android vibration. GetStarsCount turns the score into 0–3 stars, and
 * IsIntro and IsOutro read the audio player to detect the start and end phases. Logic must be
 * assigned first, since all of these read it.
 */
using System;
using UnityEngine;
using MusicRacer.LevelModules;
using MusicRacer.LevelModules.LevelContents;
using MusicRacer.Effects;

namespace MusicRacer.Logic
{
    public class MusicalLevelJudge : SingletonMonoBeh<MusicalLevelJudge>
    {
        public int Scores { get; private set; }
        public int Combo { get; private set; }

        [SerializeField]
        private int _scoreCost = 2;
        public int ScoreCost
        {
            get => _scoreCost; set
            {
                _scoreCost = value;
            }
        }

        [SerializeField]
        private int _pillarCost = 20;
        public int PillarCost
        {
            get => _pillarCost; set
            {
                _pillarCost = value;
            }
        }
        public int CrystalsCount { get; private set; }
        public bool IsClearRace { get; set; }
        public bool IsCrash;

        private AndroidJavaClass androidUtils;

        public AudioPlayerVolume volumeSetter;

        private MusicalLevelLogic _logic;
        public MusicalLevelLogic Logic
        {
            get => _logic; set
            {
                _logic = value;
                // The setter reads the new value's AudioPlayerObj, so assigning null throws.
                volumeSetter = Logic.AudioPlayerObj.GetComponent<AudioPlayerVolume>();
            }
        }

        public void ResetCombo()
        {
            Combo = 0;
        }

        public void OnDetected(LevelContentObj obj)
        {
            // In Free and Cinematic modes objects are still destroyed and the device still
            // vibrates, but score, combo and the crash and clear flags stay unchanged.
            bool isNormalMode = Logic.GameMode != "LevelMode_Free" && Logic.GameMode != "LevelMode_Cinematic";
            Type objType = obj.GetType();
            // GetType equality matches only the exact class, so an object of a subclass of Crystal
            // or Pillar is ignored.
            if (objType == typeof(Crystal))
            {
                if (isNormalMode)
                {
                    Scores += ScoreCost;
                    Combo += ScoreCost;
                    CrystalsCount += 1;
                }
                ((Crystal)obj).DestroyCrystal(Logic.Character);
                Vibrate(40);
            }
            else if (objType == typeof(Pillar))
            {
                if (isNormalMode)
                {
                    // In Hard mode a pillar keeps score and combo intact. Clearing IsClearRace,
                    // however, makes IsOutro return true at once.
                    if (Logic.GameMode != "LevelMode_Hard")
                    {
                        // The score is floored at zero: a score of 10 with PillarCost 20 becomes
                        // 0.
                        Scores = Mathf.Max(0, Scores - PillarCost);
                        ResetCombo();
                    }
                    IsClearRace = false;
                    IsCrash = true;
                }
                ((Pillar)obj).DestroyPillar(Logic.Character);
                Vibrate(500);
            }

        }

        public int GetStarsCount()
        {
            int starsCount = 0;

            int maxCrystalsCount = Logic.ContentGenerator.MaxCrystalsCount;
            // For example, Scores 50, MaxCrystalsCount 40 and cost 2 give 50/80 = 0.625, which
            // earns two stars.
            float scoresPercent = (float)Scores / (float)(maxCrystalsCount * _scoreCost);

            if (scoresPercent >= 0.3f)
                starsCount = 1;
            if (scoresPercent >= 0.6f)
                starsCount = 2;
            if (scoresPercent >= 0.8f)
                starsCount = 3;

            // After a pillar hit in a scoring mode, the result is capped at two stars.
            if (!IsClearRace)
                starsCount = Mathf.Clamp(starsCount, 0, 2);

            return starsCount;
        }

        public bool IsIntro()
        {
            return this.Logic.AudioPlayerObj.Time_sec == 0 && this.Logic.AudioPlayerObj.IsPaused();
        }

        public bool IsOutro()
        {
            if (Logic.GameMode == "LevelMode_Hard" && IsClearRace == false)
            {
                return true;
            }
            else
            {
                double lengthInSeconds = Logic.AudioPlayerObj.Length_sec;
                // The current time is derived from the PCM position ratio. For example, a 200 s
                // track at 99% is at 198 s with 2 s left, which counts as outro if DeadZone is
                // above 2.
                double timeInSeconds = (double)Logic.AudioPlayerObj.Time_pcm / (double)Logic.AudioPlayerObj.Length_pcm * lengthInSeconds;

                if (lengthInSeconds - timeInSeconds < Logic.ContentGenerator.DeadZone)
                {
                    return true;
                }
            }
            return false;
        }

        private void Awake()
        {
            IsClearRace = true;
            InitVibrator();
            IsCrash = false;
        }

        /// <summary>
        /// Any failure here is only logged, and androidUtils then stays null.
        /// </summary>
        private void InitVibrator()
        {
            try
            {
                using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        androidUtils = new AndroidJavaClass("com.unityplugins.androidplugins.androidutilslib.VibratorUtils");
                        androidUtils.CallStatic("Init", activity);
                    }
                }
            }
            catch (Exception e)
            {
                DebugOnScreen.Debuger.LogError(e);
            }
        }
        private void Vibrate(int ms)
        {
            // Vibration is on unless VibrationOn is stored as something other than 1. If
            // androidUtils is null, the call throws and the catch only logs it.
            if (PlayerPrefs.GetInt("VibrationOn", 1) == 1)
            {
                try
                {
                    androidUtils.CallStatic("Vibrate", ms);
                }
                catch (Exception e)
                {
                    DebugOnScreen.Debuger.LogError(e);
                }
            }
        }
    }
}
