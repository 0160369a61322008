/*
 * Refresh maps the stored "ShakeCurrent" string to one of four dropdown entries, from very high
 * down to low. OnValueChanged maps the chosen entry back and writes it to a new SaveState and to
 * PlayerPrefs. The listener is added in Start before Refresh, so the Invoke in Refresh saves the
 * choice that is shown.
 */
using Lean.Localization;
using MusicRacer.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI
{
    public class CameraShakeUI : SettingsElemUI
    {
        [SerializeField] private Dropdown dropdown;

        public override void Refresh()
        {
            base.Refresh();

            string shake = PlayerPrefs.GetString("ShakeCurrent");

            // The fallback here is index 1, where bloom uses 0: a missing key reads as "" and ends
            // up saved as "ShakeHigh".
            int index = 1;

            if(shake == "ShakeVeryHigh")
                index = 0;
            else if(shake == "ShakeHigh")
                index = 1;
            else if(shake == "ShakeMedium")
               index = 2;
            else if(shake == "ShakeLow")
               index = 3;

            dropdown.value = index;

            dropdown.onValueChanged.Invoke(index);
        }

        void Start()
        {
            dropdown.onValueChanged.AddListener(OnValueChanged);

            Refresh();
        }

        void OnValueChanged(int index)
        {
            string shake = null;
            
            if(index == 0)
                shake = "ShakeVeryHigh";
                
            else if(index == 1)
                shake = "ShakeHigh";
            else if(index == 2)
                shake = "ShakeMedium";
            else if(index == 3)
                shake = "ShakeLow";
            SaveState save = new SaveState();
            save.SavestateString("ShakeCurrent", shake);
            PlayerPrefs.SetString("ShakeCurrent", shake);
            PlayerPrefs.Save();
        }
    }
}
