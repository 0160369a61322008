/*
 * On start, shows a consent window when PlayerPrefs holds no GDPR_Consent value, reading -1 as the
 * default that means "not set". SetConsent stores the player's answer and closes the window.
 */
using UnityEngine;
namespace MusicRacer.UI
{
    public class GDPRConsentUI : MonoBehaviour
    {
        [SerializeField]
        GameObject window;

        // PlayerPrefs
        // GDPR_Consent -1 - not set

        public void SetConsent(int state)
        {
            // The value goes both to SaveState and to PlayerPrefs, and PlayerPrefs.Save flushes
            // it, so later launches skip the window. Passing -1 would store "not set" and bring
            // the window back next time.
            var ss = new SaveState();
            ss.SavestateInt("GDPR_Consent", state);
            PlayerPrefs.SetInt("GDPR_Consent", state);
            PlayerPrefs.Save();
            HideWindow();
        }

        private void Start()
        {
            CheckConsent();
        }

        void CheckConsent()
        {
            window.SetActive(false);
            if (PlayerPrefs.GetInt("GDPR_Consent", -1) == -1)
            {
                ShowWindow();
            }
            else
            {
                window.SetActive(false);
            }
        }

        void ShowWindow()
        {
            window.SetActive(true);
        }

        void HideWindow()
        {
            window.SetActive(false);
        }
    }
}
