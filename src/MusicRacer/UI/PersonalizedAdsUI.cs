/*
 * Binds a toggle to the "GDPR_Consent" int, where 1 means consent given and 0 or a missing key
 * (-1) means not given. Refresh always invokes the handler with the state of the toggle, so a
 * missing key is written back as an explicit 0.
 */
using MusicRacer.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI
{
    public class PersonalizedAdsUI : SettingsElemUI
    {
        [SerializeField] private Toggle toggle;

        public override void Refresh()
        {
            base.Refresh();
            int state = PlayerPrefs.GetInt("GDPR_Consent", -1);
            if (state == 0 || state == -1)
            {
                toggle.isOn = false;
            }
            else if(state == 1)
            {
                toggle.isOn = true;
            }
            // The handler stores whatever the toggle shows, so a stored value other than -1, 0 or
            // 1 leaves the toggle unchanged and is then overwritten by its state.
            toggle.onValueChanged.Invoke(toggle.isOn);
        }

        void Start()
        {
            toggle.onValueChanged.AddListener(OnValueChanged);

            Refresh();
        }

        void OnValueChanged(bool state)
        {
            int intState = 0;
            if (state)
            {
                intState = 1;
            }
            else
            {
                intState = 0;
            }
            SaveState save = new SaveState();
            save.SavestateInt("GDPR_Consent", intState);
            PlayerPrefs.SetInt("GDPR_Consent", intState);
            PlayerPrefs.Save();
        }
    }
}
