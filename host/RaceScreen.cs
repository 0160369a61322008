/*
 * Builds the SplineCarUIModule prefab and returns its component. The prefab callback adds a
 * Cinemachine virtual camera with Perlin noise, a camera with a brain, and a canvas. It then sets
 * the module's camera-tuning fields by name, builds each panel on the canvas and hands it to the
 * module. Panels shown only on demand are deactivated as they are built. The watches registered
 * first read the live module found in the scene, not this prefab.
 */
using Cinemachine;
using MusicRacer.UI.Modules.SplineCarModules;
using UIUtils;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.Host
{
    /// <summary>
    /// The race screen: the SplineCarUIModule prefab that the level's UI fabric instantiates for the car,
    /// with its camera rig, HUD, steering, pause, end, revive, orbit and screenshot panels.
    /// </summary>
    public static partial class Scenes
    {
        static SplineCarUIModule BuildCarUIModule()
        {
            // Watches are lambdas read later. RaceModule searches the scene on each read, so they
            // give null before a race exists and follow whichever clone is live. This one reports
            // the type name of the private stateMachine's current state.
            Game.Watch("race camera", () => RaceModule == null ? null : ((StateMachines.StateMachine)Wire.Get(RaceModule, "stateMachine"))?.State?.GetType().Name);
            Game.Watch("race car", () => RaceModule == null || RaceModule.SplineCarObj == null ? null : RaceModule.SplineCarObj.Codename);
            // The null checks cover a missing module and a missing car. The private slideTarget
            // field is read by name and printed with ToString.
            Game.Watch("car lane offset", () => RaceModule == null || RaceModule.SplineCarObj == null ? null : Wire.Get(RaceModule.SplineCarObj, "slideTarget").ToString());
            return Engine.CreatePrefab("SplineCarUIModule", root =>
            {
                var module = root.AddComponent<SplineCarUIModule>();
                var vcam = Wire.Add<CinemachineVirtualCamera>("VirtualCamera", root.transform);
                vcam.gameObject.AddComponent<CinemachineBasicMultiChannelPerlin>();
                var camera = Wire.Add<Camera>("RaceCamera", root.transform);
                camera.gameObject.AddComponent<CinemachineBrain>();
                RaceCameraSettings(camera, vcam);
                var canvas = Wire.Add<Canvas>("RaceCanvas", root.transform).transform;

                Wire.Set(module, "_virtualCamera", vcam);
                Wire.Set(module, "_viewCenter", new Vector2(0.5f, 0.5f));
                Wire.Set(module, "_rotSmooth", 5f);
                Wire.Set(module, "_timeOffset_sec", 0.3f);
                Wire.Set(module, "_timeOffset1_sec", 1f);
                Wire.Set(module, "_normVelCompensator", 1f);
                Wire.Set(module, "_noiseAmpl", 1f);
                Wire.Set(module, "_noiseFreq", 1f);
                Wire.Set(module, "_shakeLow", 0.25f);
                Wire.Set(module, "_shakeMedium", 0.5f);
                Wire.Set(module, "_shakeHigh", 1f);
                Wire.Set(module, "_shakeVeryHigh", 1.5f);
                module.MaxNoiseAmpl = 2f;
                module.MaxNoiseFreq = 3f;
                // Both keys come from the two-argument Keyframe constructor, which gives zero
                // tangents. The curve therefore eases in and out instead of rising straight. At
                // time 0.5 it is 0.5, but at 0.25 it is 3(0.25)² − 2(0.25)³ = 0.15625.
                Wire.Set(module, "_introCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
                Wire.Set(module, "_introLen", 2f);

                // pauseUI is kept in a local because the revive screen needs the pause menu it
                // built.
                Wire.Set(module, "mainUI", BuildMainUI(module, canvas));
                Wire.Set(module, "controlUI", BuildControlUI(module, canvas));
                var pauseUI = BuildPauseUI(module, canvas);
                Wire.Set(module, "pauseUI", pauseUI);
                Wire.Set(module, "endScreenUI", BuildEndScreenUI(module, canvas));
                // This reads the PauseMenu CanvasGroup back through menuCanvasGroup and passes its
                // GameObject as the revive screen's PauseMenu_canvas. The revive UI itself is not
                // stored on the module.
                BuildReviveScreenUI(canvas, ((CanvasGroup)Wire.Get(pauseUI, "menuCanvasGroup")).gameObject);
                Wire.Set(module, "screenshotMenuUI", BuildScreenshotMenuUI(module, canvas));
                // The orbit UI gets its module and drag panel directly. It starts hidden and is
                // exposed through the module's OrbitalCameraUI property.
                var orbit = Wire.Add<OrbitalCameraUI>("OrbitalCameraUI", canvas);
                orbit.Module = module;
                orbit.DragPanel = Wire.Add<DragPanel>("OrbitPanel", orbit.transform);
                orbit.gameObject.SetActive(false);
                module.OrbitalCameraUI = orbit;
            }).GetComponent<SplineCarUIModule>();
        }

        /// <summary>
        /// Searches the scene on every read and returns null while no race module is loaded.
        /// </summary>
        static SplineCarUIModule RaceModule => Object.FindObjectOfType<SplineCarUIModule>();

        /// <summary>
        /// Scores and Combo are plain GameObjects parenting their labels, and each is handed over
        /// both as a group object and as a label. The progress bar is a 400 by 10 container with a
        /// white fill child. Every label starts with empty text.
        /// </summary>
        static MainUI BuildMainUI(SplineCarUIModule module, Transform canvas)
        {
            var ui = Wire.Add<MainUI>("MainUI", canvas);
            var scores = new GameObject("Scores");
            scores.transform.SetParent(ui.transform, false);
            var combo = new GameObject("Combo");
            combo.transform.SetParent(ui.transform, false);
            var progress = Wire.Add<RectTransform>("Progress", ui.transform);
            progress.sizeDelta = new Vector2(400, 10);
            Wire.Set(ui, "module", module);
            Wire.Set(ui, "whiteInfoLabel", Label("TrackInfo", ui.transform));
            Wire.Set(ui, "blackInfoLabel", Label("TrackInfoShadow", ui.transform));
            Wire.Set(ui, "scoresGo", scores);
            Wire.Set(ui, "scoresLabel", Label("ScoresLabel", scores.transform));
            Wire.Set(ui, "comboGo", combo);
            Wire.Set(ui, "comboLabel", Label("ComboLabel", combo.transform));
            Wire.Set(ui, "progressContainer", progress);
            Wire.Set(ui, "whiteProgressImage", Wire.Add<RectTransform>("ProgressWhite", progress));
            Wire.Set(ui, "countdown", Label("Countdown", ui.transform));
            return ui;
        }

        /// <summary>
        /// Both control schemes are built inactive and are given a back reference to this
        /// ControlUI. The three tutorial prompts also start hidden.
        /// </summary>
        static ControlUI BuildControlUI(SplineCarUIModule module, Transform canvas)
        {
            var ui = Wire.Add<ControlUI>("ControlUI", canvas);
            var taps = Wire.Add<TapsJoystickControl>("TapsJoystickControl", ui.transform);
            Wire.Set(taps, "controlUI", ui).gameObject.SetActive(false);
            var accel = Wire.Add<AccelControl>("AccelControl", ui.transform);
            Wire.Set(accel, "controlUI", ui).gameObject.SetActive(false);
            Wire.Set(ui, "module", module);
            Wire.Set(ui, "tapsControl", taps);
            Wire.Set(ui, "accelControl", accel);
            Wire.Set(ui, "tapsTutorial", Hidden(Label("TapsTutorial", ui.transform, "Tap left or right to change lanes").gameObject));
            Wire.Set(ui, "swipeTutorail", Hidden(Label("SwipeTutorial", ui.transform, "Swipe left or right to change lanes").gameObject));
            Wire.Set(ui, "accelTutorial", Hidden(Label("TiltTutorial", ui.transform, "Tilt the phone to change lanes").gameObject));
            return ui;
        }

        static PauseUI BuildPauseUI(SplineCarUIModule module, Transform canvas)
        {
            var ui = Wire.Add<PauseUI>("PauseUI", canvas);
            ui.module = module;
            var menu = Wire.Add<CanvasGroup>("PauseMenu", ui.transform);
            Label("PauseTitle", menu.transform, "Pause");
            menu.gameObject.SetActive(false);
            // Hidden runs before parenting. SetParent with false keeps the new object's local
            // position, rotation and scale.
            var timer = Hidden(new GameObject("Timer"));
            timer.transform.SetParent(ui.transform, false);
            Wire.Set(ui, "menuCanvasGroup", menu);
            Wire.Set(ui, "alphaLerpSpeed", 8f);
            Wire.Set(ui, "timerGameObject", timer);
            Wire.Set(ui, "timerLabel", Label("TimerLabel", timer.transform));
            Wire.Set(ui, "pauseButton", Wire.Add<Button>("PauseButton", ui.transform).gameObject);
            Wire.Set(ui, "pauseCinematicButton", Hidden(Wire.Add<Button>("PauseCinematicButton", ui.transform).gameObject));
            return ui;
        }

        static EndScreenUI BuildEndScreenUI(SplineCarUIModule module, Transform canvas)
        {
            var ui = Wire.Add<EndScreenUI>("EndScreenUI", canvas);
            var window = Wire.Add<Animator>("EndScreen", ui.transform);
            var stats = new GameObject("Stats");
            stats.transform.SetParent(window.transform, false);
            var stars = new GameObject[3];
            // The loop counts from 0 but names the labels Star1 to Star3. All three start hidden.
            for (int i = 0; i < stars.Length; i++)
                stars[i] = Hidden(Label("Star" + (i + 1), window.transform, "*").gameObject);
            Wire.Set(ui, "module", module);
            Wire.Set(ui, "windowObject", window.gameObject);
            Wire.Set(ui, "windowAnimator", window);
            Wire.Set(ui, "trackInfoLabel", Label("EndTrackInfo", window.transform));
            Wire.Set(ui, "stars", stars);
            Wire.Set(ui, "statsGo", stats);
            Wire.Set(ui, "beatsCountValue", Label("BeatsValue", stats.transform));
            Wire.Set(ui, "comboValue", Label("ComboValue", stats.transform));
            Wire.Set(ui, "scoresValue", Label("TotalValue", stats.transform));
            Wire.Set(ui, "videoBonus", Hidden(Label("VideoBonus", window.transform, "x3").gameObject));
            Wire.Set(ui, "videoBonusTip", Hidden(Label("VideoBonusTip", window.transform, "Watch a video to triple the coins").gameObject));
            // The window is deactivated only after all its children exist; the EndScreenUI object
            // itself stays active.
            window.gameObject.SetActive(false);
            return ui;
        }

        /// <summary>
        /// As with the end screen, only the window is deactivated, not the ReviveScreenUI object.
        /// The no_thanks_btn field gets an Animator, hidden through its GameObject.
        /// </summary>
        static void BuildReviveScreenUI(Transform canvas, GameObject pauseMenu)
        {
            var ui = Wire.Add<ReviveScreenUI>("ReviveScreenUI", canvas);
            var window = Wire.Add<Animator>("ReviveScreen", ui.transform);
            Label("ReviveTitle", window.transform, "Revive?");
            Wire.Set(ui, "continueBtn", Wire.Add<Button>("ContinueButton", window.transform).gameObject);
            Wire.Set(ui, "windowAnimator", window);
            Wire.Set(ui, "no_thanks_btn", Hidden(Wire.Add<Animator>("NoThanksButton", window.transform)));
            Wire.Set(ui, "countDownLabel", Label("ReviveCountdown", window.transform));
            Wire.Set(ui, "videoTipText", Label("ReviveVideoTip", window.transform, "Watch a video or pay 500 coins to go on").gameObject);
            Wire.Set(ui, "PauseMenu_canvas", pauseMenu);
            window.gameObject.SetActive(false);
        }

        static ScreenshotMenuUI BuildScreenshotMenuUI(SplineCarUIModule module, Transform canvas)
        {
            var ui = Wire.Add<ScreenshotMenuUI>("ScreenshotMenuUI", canvas);
            Wire.Set(ui, "module", module);
            Wire.Set(ui, "sens", new Vector2(0.2f, 0.2f));
            Wire.Set(ui, "moveSpeed", 5f);
            Wire.Set(ui, "shareButton", Hidden(Wire.Add<Button>("ShareButton", ui.transform).gameObject));
            // Unlike the panels above, where only a child window is hidden, the whole
            // ScreenshotMenuUI object starts inactive.
            ui.gameObject.SetActive(false);
            return ui;
        }

        static Text Label(string name, Transform parent, string text = "")
        {
            var label = Wire.Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        /// <summary>
        /// Accepts a GameObject or any Component; for a component it deactivates the component's
        /// GameObject. It returns the argument as given, so calls can nest inside Wire.Set. Any
        /// other Object type leaves the Component cast null and fails at .gameObject.
        /// </summary>
        static T Hidden<T>(T obj) where T : Object
        {
            (obj as GameObject ?? (obj as Component).gameObject).SetActive(false);
            return obj;
        }
    }
}
