/*
 * Scales the screen resolution by a factor stored under "ResolutionScaling", default 0.85 and
 * clamped to 0.2–1. Refresh, which runs from Start, and ChangeValue both go through SetValue.
 * SetValue applies the resolution in full-screen mode, saves the factor and updates the percent
 * label. The base size comes from the static width and height, which are read as portrait
 * dimensions.
 */
using MusicRacer.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI
{
    public class ResolutionScalingUI : SettingsElemUI
    {
        [SerializeField] private Text valueText;
        float currValue;

        public static int width = 0;
        public static int height = 0;

        public override void Refresh()
        {
            base.Refresh();
            float dpi = MainManager.ScreenDPI;
            int currWidth = MainManager.Resolution.width;
            int currHeight = MainManager.Resolution.height;
            float minScale = Mathf.Clamp(240f / dpi, 0.2f, 1f);

            float initScale = 0.85f;
            currValue = PlayerPrefs.GetFloat("ResolutionScaling", initScale);
            SetValue(currValue);
        }

        /// <summary>
        /// Example: from 0.85, ChangeValue(0.05) gives 0.9, which is shown as "90%"; 0.2 and 1 are
        /// the floor and the ceiling.
        /// </summary>
        public void ChangeValue(float delta)
        {
            SetValue(currValue + delta);
        }

        void Start()
        {
            Refresh();
        }

        void SetValue(float f)
        {
            currValue = Mathf.Clamp(f, 0.2f, 1f);
            //swap if rotated
            if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight || Screen.orientation == ScreenOrientation.Landscape)
            {
                // Example: width 1080, height 2400 and factor 0.85 give 2040 by 918 in landscape
                // and 918 by 2040 in portrait; the int cast drops any fraction.
                Screen.SetResolution((int)(ResolutionScalingUI.height * currValue), (int)(ResolutionScalingUI.width * currValue), true);
            }
            else
            {
                Screen.SetResolution((int)(ResolutionScalingUI.width * currValue), (int)(ResolutionScalingUI.height * currValue), true);
            }
            SaveState save = new SaveState();
            save.SavestateFloat("ResolutionScaling", currValue);
            PlayerPrefs.SetFloat("ResolutionScaling", currValue);
            PlayerPrefs.Save();
            UpdateLabel();
        }

        void UpdateLabel()
        {
            // Rounds, so 0.85 shows as "85%" even if float error puts it just below or above.
            valueText.text = Mathf.RoundToInt(currValue*100)+"%";
        }
    }
}
