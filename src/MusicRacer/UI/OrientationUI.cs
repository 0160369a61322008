/*
 * Stores the screen orientation choice under "Orientation" and applies it. A value of 1, the
 * default, locks the screen to portrait and allows both portrait rotations; any other value
 * switches to landscape and allows both landscape sides. Every apply shows the loading screen and
 * raises CanvasPositionByOrientation.OnOrientationChanged. Start applies the stored value once,
 * and SwitchOrientation flips it.
 */
using MusicRacer.Managers;
using UIUtils;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI
{
    public class OrientationUI : MonoBehaviour
    {
        [SerializeField] private Dropdown dropdown;

        void Start()
        {
            int currValue = PlayerPrefs.GetInt("Orientation", 1);
            dropdown.value = currValue;
            dropdown.onValueChanged.AddListener(OnValueChanged);
            // The handler is called directly because the listener was added only after the
            // dropdown was set.
            OnValueChanged(currValue);
        }

        void OnValueChanged(int value)
        {
            LoadingScreenSimple.instance.Show(1f);
            SaveState save = new SaveState();
            save.SavestateInt("Orientation", value);
            PlayerPrefs.SetInt("Orientation", value);
            PlayerPrefs.Save();

            if(value == 1)
            {
                Screen.orientation = ScreenOrientation.Portrait;
                Screen.autorotateToLandscapeLeft = false;
                Screen.autorotateToLandscapeRight = false;
                Screen.autorotateToPortrait = true;
                Screen.autorotateToPortraitUpsideDown = true;


                CanvasPositionByOrientation.Orientation = ScreenOrientation.AutoRotation;
            }
            else
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                Screen.autorotateToLandscapeLeft = true;
                Screen.autorotateToLandscapeRight = true;
                Screen.autorotateToPortrait = false;
                Screen.autorotateToPortraitUpsideDown = false;

                CanvasPositionByOrientation.Orientation = ScreenOrientation.AutoRotation;
            }

            CanvasPositionByOrientation.OnOrientationChanged.Invoke();
        }

        public void SwitchOrientation()
        {
            // GetInt has no default here, so a missing key reads as 0 and the switch goes to
            // portrait (1).
            if (PlayerPrefs.GetInt("Orientation") == 1)
            {
                OnValueChanged(0);
            }
            else
            {
                OnValueChanged(1);
            }
        }
    }
}
