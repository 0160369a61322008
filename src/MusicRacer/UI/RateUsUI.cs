/*
 * Asks once for a store rating by swapping the main canvas for the rating window. Either answer
 * sets RateUs to 1 in SaveState and PlayerPrefs so the prompt never returns. It then restores the
 * main canvas and sends the camera home through StartMenuUIModule. YesAnswer opens the store page
 * first.
 */
using UnityEngine;

using UnityEngine.SocialPlatforms;


namespace MusicRacer.UI
{
    public class RateUsUI : MonoBehaviour
    {
        [SerializeField]
        float timeDelay = 120f;
        [SerializeField]
        GameObject window;
        [SerializeField]
        GameObject mainCanvas;

        public void YesAnswer()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.racer");

            var ss = new SaveState();
            ss.SavestateInt("RateUs", 1);
            PlayerPrefs.SetInt("RateUs", 1);
            PlayerPrefs.Save();
            HideWindow();
        }

        public void NoAnswer()
        {
            var ss = new SaveState();
            ss.SavestateInt("RateUs", 1);
            PlayerPrefs.SetInt("RateUs", 1);
            PlayerPrefs.Save();
            HideWindow();
        }

        private void Start()
        {
            // Time.time counts from game launch and is checked only in Start. With the default
            // 120, the window appears only if this object starts after two minutes of play and no
            // answer is stored yet.
            if (Time.time > timeDelay && PlayerPrefs.GetInt("RateUs", 0) == 0)
            {
                ShowWindow();
            }
        }

        void ShowWindow()
        {
            window.SetActive(true);
            mainCanvas.SetActive(false);
        }

        void HideWindow()
        {
            window.SetActive(false);
            mainCanvas.SetActive(true);
            SingletonMonoBeh<StartMenuUIModule>.Instance.MoveCameraToHome();
        }
    }
}
