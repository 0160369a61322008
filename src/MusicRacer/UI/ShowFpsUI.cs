/*
 * Stores "ShowFpsOn", where a missing key reads as off, and mirrors it onto the Canvas of the FPS
 * counter. This class derives from MonoBehaviour, not SettingsElemUI, so its Refresh is a plain
 * method, run from Start after the listener is added.
 */
using Lean.Localization;
using MusicRacer.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI
{
    /// <summary>
    /// Toggle that shows or hides the FPS counter canvas.
    /// </summary>
    public class ShowFpsUI : MonoBehaviour
    {
        [SerializeField] private Toggle toggle;

        public void Refresh()
        {
            bool isOn = PlayerPrefs.GetInt("ShowFpsOn", 0) == 1;
            toggle.isOn = isOn;
            toggle.onValueChanged.Invoke(isOn);
        }

        void Start()
        {
            toggle.onValueChanged.AddListener(OnValueChanged);

            Refresh();
        }

        void OnValueChanged(bool state)
        {
            SaveState save = new SaveState();
            save.SavestateInt("ShowFpsOn", state ? 1 : 0);
            PlayerPrefs.SetInt("ShowFpsOn", state ? 1 : 0);
            PlayerPrefs.Save();
            // If no FPSCounter instance exists yet, the setting is only saved.
            if (FPSCounter._instance != null)
            {
                FPSCounter._instance.GetComponent<Canvas>().enabled = state;
            }
        }
    }
}
