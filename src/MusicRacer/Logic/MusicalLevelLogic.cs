/*
 * Base flow for a music level, subclassed per layout. Init runs after MusicalLevelState sets
 * State: it resets the time scale, picks GameMode, loads the sound, creates the Coords system and
 * starts playback after a 4 second delay with a countdown. Subclasses then call CreateCurves to
 * get amplitudes and a beatmap from the audio, build their track, and call SpawnCharacter to
 * connect the racer to the judge, content and UI. Update runs the action queue and the observer
 * check each frame. Pause, Restart and GoToMenu work through State and ADmangaer.instance.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using ActionTimelines;
using CoordinatesAnchor;
using DebugOnScreen;
using GalsaLor.Modules.YouTube;
using MusicRacer.Characters;
using MusicRacer.Logic;
using MusicRacer.Managers;
using MusicRacer.UI;
using MusicRacer.LevelModules;
using MusicRacer.LevelModules.LevelContents;
using SoundUtils;
using FMOD;

namespace MusicRacer.Logic
{
    public class MusicalLevelLogic : MonoBehaviour
    {
        private static MusicalLevelLogic _instance;
        /// <summary>
        /// The instance is found with FindObjectOfType and cached. Unity's null check is also true
        /// for a destroyed object, which triggers a new search.
        /// </summary>
        public static MusicalLevelLogic instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<MusicalLevelLogic>();
                }
                return _instance;
            }
        }

        #region SPARE FIELDS
        /// <summary>
        /// These values are copied to the character in SpawnCharacter, so changing them later does
        /// not reach a character that is already spawned.
        /// </summary>
        [SerializeField]
        protected float _slideMin = -14f;
        [SerializeField]
        protected float _slideMax = 14f;
        [SerializeField]
        protected float _slideLen = 14f;
        #endregion
        #region PROPERTIES
        public CoordinatesAnchor.CoordsSystem Coords { get; protected set; }
        public SplineRacer Character { get; protected set; }
        public virtual ISplineBuilder SplineBuilder { get; set; }
        public MusicalLevelState State { get; set; }
        public string GameMode { get; set; }


        [SerializeField]
        protected UnityEngine.MonoBehaviour splineBuilderMonoBeh;


        [SerializeField]
        protected SplineCarUIFabric _uiFabric;
        public SplineCarUIFabric UiFabric
        {
            get => _uiFabric;
            set
            {
                _uiFabric = value;
            }
        }

        [SerializeField]
        protected SpectrumFlow _spectrumFlow;

        public SpectrumFlow SpectrumFlowObj
        {
            get
            {
                return _spectrumFlow;
            }
            set
            {
                _spectrumFlow = value;
            }
        }

        [SerializeField]
        protected CoordsTr _coordsObserverTr;
        public CoordsTr CoordsObserverTr
        {
            get
            {
                return _coordsObserverTr;
            }
            set
            {
                _coordsObserverTr = value;
            }
        }

        [SerializeField]
        protected MusicalLevelJudge _judge;
        public MusicalLevelJudge Judge
        {
            get
            {
                return _judge;
            }
        }



        [SerializeField]
        protected LevelContentManager _contentManager;

        public LevelContentManager ContentManager
        {
            get
            {
                return _contentManager;
            }
            set
            {
                _contentManager = value;
            }
        }

        [SerializeField]
        protected LevelContentGeneratorBase _contentGenerator;

        public LevelContentGeneratorBase ContentGenerator
        {
            get
            {
                return _contentGenerator;
            }
            set
            {
                _contentGenerator = value;
            }
        }

        [SerializeField]
        protected AudioPlayer _audioPlayerObj;

        public AudioPlayer AudioPlayerObj
        {
            get => _audioPlayerObj; set
            {
                _audioPlayerObj = value;
            }
        }

        public float SlideMin {
            get => _slideMin; set
            {
                _slideMin = value;
            }
        }
        public float SlideMax {
            get => _slideMax; set
            {
                _slideMax = value;
            }
        }
        public float SlideLen {
            get => _slideLen; set
            {
                _slideLen = value;
            }
        }
        #endregion
        public static bool skipcount;

        public virtual void GoToMenu()
        {
            MainManager.Instance.ShowLoadingScreen();
            State.GoToMenu();
            MainManager.Instance.HideLoadingScreen();
            UnityEngine.Debug.Log("返回菜单");
            ADmangaer.instance.ShowBanner();
            ADmangaer.instance.ShowIntertitial();
            UnityEngine.Debug.Log("返回主界面弹出banner");
        }

        public virtual void Restart()
        {
            UnityEngine.Debug.Log("重新开始,播放激励视频");
            // OnRestart is passed as a callback, so the restart begins only when ShowVideo invokes
            // it.
            ADmangaer.instance.ShowVideo(ADmangaer.EventType.ShowReward, null, OnRestart);
        }

        private void OnRestart()
        {
            // The loading screen shown here is hidden again by Init of the reloaded level.
            MainManager.Instance.ShowLoadingScreen();
            State.RestartLevel();

        }

        public virtual void Pause()
        {
            AudioPlayerObj.Pause();
            // A time scale of 0 stops scaled time for the whole game, and UnPause sets it back to
            // 1. Audio is paused separately through AudioPlayerObj.
            Time.timeScale = 0.0f;
            UnityEngine.Debug.Log("暂停");
            ADmangaer.instance.ShowBanner();
            ADmangaer.instance.ShowIntertitial();
            UnityEngine.Debug.Log("暂停显示banner");
        }

        public virtual void UnPause()
        {
            AudioPlayerObj.UnPause();
            Time.timeScale = 1.0f;
            UnityEngine.Debug.Log("恢复暂停");
        }

        #region SIZEABLE METHODS
        public virtual void Init()
        {
            ADmangaer.instance.ShowBanner();
            UnityEngine.Debug.Log("游戏中初始化，显示banner");

            try
            {
                // Resets the time scale, since a Pause before a restart or return would leave it
                // at 0.
                Time.timeScale = 1f;
                MainManager.Instance.HideLoadingScreen();
                // Assigned early; the setter needs AudioPlayerObj, which comes from a serialized
                // field.
                _judge.Logic = this;
                // If the serialized behaviour does not implement ISplineBuilder, this throws
                // InvalidCastException, which the catch below does not handle.
                SplineBuilder = (ISplineBuilder)splineBuilderMonoBeh;
                // When LevelArgs is null or has no LevelMode entry, GameMode falls back to
                // LevelMode_Standard.
                if (State.LevelArgs != null && State.LevelArgs.TryGetValue("LevelMode", out object levelMode))
                {
                    GameMode = (string)levelMode;
                }
                else
                {
                    GameMode = "LevelMode_Standard";
                }

                // SetSound must come before the seeks below and before CreateCurves, which read
                // ChannelObj and SoundObj.
                AudioPlayerObj.SetSound(State.sound);
                SpectrumFlowObj.Init();

                Coords = new CoordsSystem(2000, true, false, true);
                Coords.Observer = CoordsObserverTr.Tr;

                // Both the channel and the sound data go back to position 0 before the delayed
                // play.
                AudioPlayerObj.ChannelObj.setPosition(0, TIMEUNIT.PCM);
                AudioPlayerObj.SoundObj.seekData(0);
                AudioPlayerObj.PlayDelayed(4f);
                GameObject ui = Instantiate((GameObject)Resources.Load("countdown2"));
                ui.AddComponent<Countdown_ruler>();
            }
            catch (ArgumentException argExc)
            {
                Debuger.LogError(argExc.Message);
                State.GoToMenu();
            }
        }
        protected virtual void Update()
        {
            try
            {
                actionsQueue.UpdateActionQueue();
                // Coords stays null until Init, so frames before Init skip the observer check.
                if (Coords != null)
                    Coords.CheckObserverPos();
            }
            catch (ArgumentException argExc)
            {
                Debuger.LogError(argExc.Message);
                State.GoToMenu();
            }
        }



        protected ActionQueue actionsQueue = new ActionQueue(9999, 9999);
        protected float[] beatmap;
        protected float[] amplitudes;
        protected float[] amplitudesSmooth;
        public FMOD.CHANNELCONTROL_CALLBACK channelCallback;

        protected void CreateCurves()
        {
            UnityEngine.Debug.Log(AudioPlayerObj.SoundObj);
            // Integer division applies: with Length_pcm 441000, the fourth argument is
            // 441000/2048*2 = 215*2 = 430.
            TrackAnalyzer.AnalyzeTrack(AudioPlayerObj.SoundObj, 2048, TrackAnalyzer.FFTWindowing.Magic, AudioPlayerObj.Length_pcm / 2048 * 2, 32,
                out float[][] spectrums, out amplitudes);

            UnityEngine.Debug.Log(spectrums.Length);

            // The bands are fractions of the last bin index. With 1025 bins, the low band is 0–46
            // (1024/22) and the high band is 372–1024 (8192/22 ≈ 372.4). Bins in between are not
            // used for the beatmap.
            int lowFreqBoundary = (int)(1f / 22f * (spectrums[0].Length - 1));
            int highFreqBoundary = (int)(8f / 22f * (spectrums[0].Length - 1));
            int highestBoundary = spectrums[0].Length - 1;

            TrackAnalyzer.GetBeatmap(spectrums, 0, lowFreqBoundary, out beatmap);
            TrackAnalyzer.GetBeatmap(spectrums, highFreqBoundary, highestBoundary, out float[] highFreqBeatmap);
            // The low-band and high-band beatmaps are combined through ArrayUtils.Sum, with
            // beatmap first. The content generator later receives beatmap.
            ArrayUtils.Sum(beatmap, highFreqBeatmap);
        }

        protected void SpawnCharacter()
        {
            // This needs State.character_prefab, Coords, SplineBuilder and ContentManager to be
            // ready, so subclasses call it after building the track and content.
            Character = Instantiate(State.character_prefab);

            Character.LevelLogic = this;
            Character.SpectrumFlowComponent = SpectrumFlowObj;
            Character.ContentManager = ContentManager;
            Character.CoordsGoComponent.Coords = Coords;
            Character.slideMin = _slideMin;
            Character.slideMax = _slideMax;
            Character.slideLen = _slideLen;
            Character.Init(this, SplineBuilder, AudioPlayerObj);

            // This subscription is what routes each detected content object to the judge's
            // scoring.
            Character.ContentDetector.OnDetectEvent += Judge.OnDetected;

            // Every spectrum observer under the character gets the same SpectrumFlow.
            foreach (ISpectrumObserver observer in Character.GetComponentsInChildren<ISpectrumObserver>())
            {
                observer.SpectrumFlowMonoBeh = SpectrumFlowObj;
            }

            UiFabric.CreateModule(Character);
        }




        #endregion
    }
}
