/*
 * Boots the app and drives its main loop. Awake resets time scale, applies the saved screen
 * orientation, sets the audio DSP buffer and creates the shared action queue and state machine. It
 * also records the screen DPI and resolution, which Start then hands to the UI scaler. Start shows
 * the loading screen and, at the end of the first frame, instantiates the entry state and makes it
 * the machine's state, then hides the loading screen one frame-end later. Every frame, Update runs
 * the queued actions first and then the state machine.
 */
using ActionTimelines;
using MusicRacer.UI;
using StateMachines;
using System.Collections;
using UIUtils;
using UnityEngine;

namespace MusicRacer.Managers
{
    public class MainManager : SingletonMonoBeh<MainManager>
    {
        /// <summary>
        /// Static, so other code reaches it through the shortcut properties; it is null until Awake
        /// runs.
        /// </summary>
        private static ActionQueue _mainThreadQueue;
        private static StateMachine _mainStateMachine = null;

        /// <summary>
        /// Must hold a component that implements IState; otherwise the as-cast in InitStateDelayed
        /// gives null and the machine gets a null state.
        /// </summary>
        [SerializeField] MonoBehaviour entryState_prefab = null;

        [SerializeField] GameObject loadingScreen = null;

        #region Shortcurts
        public static StateMachine MainStateMachine { get { return _mainStateMachine; } set { _mainStateMachine = value; } }
        public static ActionQueue MainThreadQueue { get { return _mainThreadQueue; } }
        #endregion

        #region Properties
        public static Resolution Resolution { get; private set; }
        public static float ScreenDPI { get; private set; }
        #endregion

        private void Awake()
        {
            Time.timeScale = 1;
            // A missing key counts as 1, so Portrait is the default; any other stored value
            // selects LandscapeLeft.
            if (PlayerPrefs.GetInt("Orientation", 1) == 1)
                CanvasPositionByOrientation.Orientation = ScreenOrientation.Portrait;
            else
                CanvasPositionByOrientation.Orientation = ScreenOrientation.LandscapeLeft;

            AudioConfiguration audioConfiguration = AudioSettings.GetConfiguration();
            audioConfiguration.dspBufferSize = 2048;
            // The changed buffer size takes effect only through Reset, which restarts the audio
            // system with the new configuration.
            AudioSettings.Reset(audioConfiguration);

            _mainThreadQueue = new ActionQueue(99999, 99999);
            _mainStateMachine = new StateMachine();

            ScreenDPI = Screen.dpi;
            // Captured in Awake so it is ready when Start copies it to ResolutionScalingUI.
            Resolution = Screen.currentResolution;
        }

        void Start()
        {
            ResolutionScalingUI.width = Resolution.width;
            ResolutionScalingUI.height = Resolution.height;
            ShowLoadingScreen();
            StartCoroutine(InitStateDelayed());
        }

        private void Update()
        {
            // Queued actions run before the state update within the same frame.
            _mainThreadQueue.UpdateActionQueue();
            _mainStateMachine.UpdateMachine();
        }

        IEnumerator InitStateDelayed()
        {
            // Waits for the end of the first frame before the entry state is made.
            yield return new WaitForEndOfFrame();

            IState entry = Instantiate(entryState_prefab) as IState;
            _mainStateMachine.State = entry;
            HideLoadingScreen();
        }

        public void ShowLoadingScreen()
        {
            // -1 is Unity's SleepTimeout.NeverSleep, so the screen stays on.
            Screen.sleepTimeout = -1;
            loadingScreen.SetActive(true);
        }

        public void HideLoadingScreen()
        {
            StartCoroutine(HideLoadingScreenDelayed());
        }

        IEnumerator HideLoadingScreenDelayed()
        {
            // Hiding is delayed one more frame-end, so the loading screen is still shown in the
            // frame when the entry state starts.
            yield return new WaitForEndOfFrame();

            loadingScreen.SetActive(false);
        }
    }
}
