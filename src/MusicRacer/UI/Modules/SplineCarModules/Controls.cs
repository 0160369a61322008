/*
 * Turns player input into a sideways slide offset for the spline car. ControlUI reads the
 * ControlCurrent preference once at Start and activates either the tilt control or the shared
 * taps/swipe control. From then on it copies that control's CurrSlideOffset into the car every
 * frame, and each control's setter also pushes the value to the car when it changes. Tilt maps the
 * device's x acceleration straight to an offset, while taps, swipes and the keyboard axis step the
 * offset by one slideLen at a time. Every offset is clamped to the car's slideMin..slideMax, and
 * input is ignored while the level's audio player is paused.
 */
using MusicRacer.Logic;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI.Modules.SplineCarModules
{
    /// <summary>
    /// Tilt control: the offset is an absolute function of the current tilt, not an accumulated
    /// step, so holding the device level brings the car back to offset 0 when 0 lies within the
    /// car's range.
    /// </summary>
    public class AccelControl : MonoBehaviour, ISlideInput
    {
        [SerializeField]
        private ControlUI controlUI;

        /// <summary>
        /// Gain from raw x acceleration to offset, measured in units of the car's slideLen.
        /// </summary>
        [SerializeField]
        private float sens = 4;

        private float _currSlideOffset;
        /// <summary>
        /// The setter stores the value and pushes it to the car at once; with no ControlUI or no
        /// car yet, the value is only stored.
        /// </summary>
        public float CurrSlideOffset
        {
            get
            {
                return _currSlideOffset;
            }
            private set
            {
                _currSlideOffset = value;
                if (controlUI == null)
                {
                    return;
                }
                if (controlUI.Module.SplineCarObj != null)
                {
                    controlUI.Module.SplineCarObj.SetSlideOffset(_currSlideOffset);
                }
            }
        }

        /// <summary>
        /// Keeps the screen awake for as long as this control lives; OnDestroy hands the timeout
        /// back to the system setting.
        /// </summary>
        void Start()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        void Update()
        {
            if (MusicalLevelLogic.instance.AudioPlayerObj.IsPaused() == true)
            {
                return;
            }
            var car = controlUI.Module.SplineCarObj;

            var accel    = Input.acceleration.x;
            // Example: x acceleration 0.25, sens 4 and slideLen 2 give 2, which stays as is if
            // slideMax is 3; x acceleration 0.5 gives 4, which is clamped to 3.
            CurrSlideOffset = Mathf.Clamp(accel * sens * car.slideLen, car.slideMin, car.slideMax);
        }
        void OnDestroy()
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }               
    }

    public class ControlUI : MonoBehaviour
    {
        [SerializeField]
        private SplineCarUIModule module;
        public SplineCarUIModule Module
        {
            get
            {
                return module;
            }
            set
            {
                module = value;
            }
        }

        [SerializeField]
        private TapsJoystickControl tapsControl;

        [SerializeField]
        private AccelControl accelControl;

        [SerializeField]
        private float tutorialShowTime = 2f;

        [SerializeField]
        private GameObject tapsTutorial;

        [SerializeField]
        private GameObject swipeTutorail;

        [SerializeField]
        private GameObject accelTutorial;

        /// <summary>
        /// Assigned only in Start, so a changed ControlCurrent preference is picked up only the
        /// next time Start runs.
        /// </summary>
        private ISlideInput activeControl;

        void Start()
        {
            activeControl = SelectControl();

            // TutorialsCount defaults to 4 and ShowTutorial lowers it by one each time, so with
            // the default the tutorial appears on four starts (storing 3, 2, 1, 0) and is skipped
            // once the count reaches 0.
            if (PlayerPrefs.GetInt("TutorialsCount", 4) > 0)
            {
                StartCoroutine(ShowTutorial(tutorialShowTime));
            }
        }       
        
        IEnumerator ShowTutorial(float delay)
        {
            SaveState state = new SaveState();

            // The decremented count is written to SaveState and to PlayerPrefs, and
            // PlayerPrefs.Save persists it before the tutorial appears.
            state.SavestateInt("TutorialsCount", PlayerPrefs.GetInt("TutorialsCount", 4) - 1);
            PlayerPrefs.SetInt("TutorialsCount", PlayerPrefs.GetInt("TutorialsCount", 4) - 1);
            PlayerPrefs.Save();

            // Uses the same key and default as SelectControl, so an unknown value shows the swipe
            // tutorial just as it selects swipe control.
            switch (PlayerPrefs.GetString("ControlCurrent", "ControlTaps"))
            {
                case "ControlTaps":
                    tapsTutorial.SetActive(true);
                    yield return new WaitForSeconds(delay);
                    tapsTutorial.SetActive(false);
                    break;
                case "ControlSwipe":
                    swipeTutorail.SetActive(true);
                    yield return new WaitForSeconds(delay);
                    swipeTutorail.SetActive(false);
                    break;
                case "ControlTilt":
                    accelTutorial.SetActive(true);
                    yield return new WaitForSeconds(delay);
                    accelTutorial.SetActive(false);
                    break;
                default:
                    swipeTutorail.SetActive(true);
                    yield return new WaitForSeconds(delay);
                    swipeTutorail.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Re-applies the active control's offset every frame, in addition to the push each setter
        /// makes when the value changes.
        /// </summary>
        void Update()
        {
            if (activeControl != null)
            {
                module.SplineCarObj.SetSlideOffset(activeControl.CurrSlideOffset);
            }
        }
        
        /// <summary>
        /// Enables only the chosen control. Taps and swipe share one component, told apart by
        /// isTaps; a missing value means taps, as in the settings, and unknown values fall back
        /// to swipe.
        /// </summary>
        private ISlideInput SelectControl()
        {
            switch (PlayerPrefs.GetString("ControlCurrent", "ControlTaps"))
            {
                case "ControlTaps":
                    {
                        tapsControl.isTaps = true;
                        tapsControl.gameObject.SetActive(true);
                        return tapsControl;
                    }
                case "ControlSwipe":
                    {
                        tapsControl.isTaps = false;
                        tapsControl.gameObject.SetActive(true);
                        return tapsControl;
                    }
                case "ControlTilt":
                    {
                        accelControl.gameObject.SetActive(true);
                        return accelControl;
                    }
                default:
                    {
                        tapsControl.isTaps = false;
                        tapsControl.gameObject.SetActive(true);
                        return tapsControl;
                    }
            }
        }
    }

    /// <summary>
    /// Taps and swipe control in one component: isTaps decides whether screen input comes from
    /// PointerDownLeft/Right or from drag tracking in Update, while the horizontal keyboard axis
    /// works in both modes. Every move is a single step of slideLen.
    /// </summary>
    public class TapsJoystickControl : MonoBehaviour, ISlideInput
    {
        [SerializeField]
        private ControlUI controlUI;

        [SerializeField]
        private string horizontalAxis = "Horizontal";

        /// <summary>
        /// Screen position where the current swipe began; Vector3.zero means no swipe is being
        /// tracked.
        /// </summary>
        private Vector3 firstPressPos = Vector3.zero;

        /// <summary>
        /// Horizontal drag in pixels that must be exceeded before a swipe counts.
        /// </summary>
        [SerializeField]
        private int pixelsMoveToSwipe = 10;

        private float _currSlideOffset;
        public float CurrSlideOffset
        {
            get
            {
                return _currSlideOffset;
            }
            private set
            {
                _currSlideOffset = value;
                if (controlUI == null)
                {
                    return;
                }
                if (controlUI.Module.SplineCarObj != null)
                {
                    controlUI.Module.SplineCarObj.SetSlideOffset(_currSlideOffset);
                }
            }
        }

        private float lastAxis;

        public bool fingerOn = false;
        public bool isTaps = false;

        /// <summary>
        /// Steps one slideLen left within the clamp; e.g. offset 0 with slideLen 2 and slideMin -2
        /// becomes -2, and a second call stays at -2. Clearing firstPressPos ends the tracked
        /// swipe, so one press moves the car at most one step.
        /// </summary>
        public void MoveLeft()
        {
            if (MusicalLevelLogic.instance.AudioPlayerObj.IsPaused() == true)
            {
                return;
            }
            fingerOn = false;
            firstPressPos = Vector3.zero;

            var car = controlUI.Module.SplineCarObj;
            CurrSlideOffset = Mathf.Clamp(CurrSlideOffset - car.slideLen, car.slideMin, car.slideMax);
        }

        public void MoveRight()
        {
            if (MusicalLevelLogic.instance.AudioPlayerObj.IsPaused() == true)
            {
                return;
            }
            fingerOn = false;
            firstPressPos = Vector3.zero;

            var car = controlUI.Module.SplineCarObj;
            CurrSlideOffset = Mathf.Clamp(CurrSlideOffset + car.slideLen, car.slideMin, car.slideMax);
        }

        /// <summary>
        /// Acts only in tap mode, so in swipe mode screen input is left to the drag tracking in
        /// Update.
        /// </summary>
        public void PointerDownRight()
        {
            if (isTaps)
            {
                MoveRight();
            }
        }

        public void PointerDownLeft()
        {
            if (isTaps)
            {
                MoveLeft();
            }
        }

        void Update()
        {
            if (!isTaps)
            {
                // A swipe starts only on the frame the button goes down and only when none is
                // being tracked, so after a step the player must press again to move further.
                if (Input.GetMouseButtonDown(0) && firstPressPos == Vector3.zero)
                {
                    firstPressPos = Input.mousePosition;
                }

                if (firstPressPos != Vector3.zero)
                {
                    // Example: press at x 100 with the pointer now at x 112 gives a drag of 12,
                    // which exceeds 10, so the car steps right and tracking ends.
                    if ((Input.mousePosition - firstPressPos).x > pixelsMoveToSwipe)
                    {
                        MoveRight();
                    }

                    if ((Input.mousePosition - firstPressPos).x < -pixelsMoveToSwipe)
                    {
                        MoveLeft();
                    }
                }

                if (Input.GetMouseButtonUp(0))
                {
                    firstPressPos = Vector3.zero;
                }
            }
            // The keyboard axis is reduced to its sign and only a change triggers a move, so
            // holding a key gives one step: 0.3 becomes 1, and with lastAxis 0 the car moves right
            // once; while the key stays down, axis and lastAxis are both 1 and nothing happens.
            float axis = Input.GetAxisRaw(horizontalAxis);
            axis = axis < 0 ? -1 : axis > 0 ? 1 : 0;
            if (axis != lastAxis) {
                if (axis < 0f)
                {
                    MoveLeft();
                }
                else if (axis > 0f)
                {
                    MoveRight();
                }
            }
            lastAxis = axis;
        }

    }
}
