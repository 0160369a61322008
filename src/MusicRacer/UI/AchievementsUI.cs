using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace MusicRacer.UI
{

    public class AchievementsUI : MonoBehaviour
    {
        [SerializeField]
        GameObject button;

        public void OnClick()
        {
            Social.ShowAchievementsUI();
        }

        private void Start()
        {
            button.SetActive(false);
            StartCoroutine(CheckConnection());
        }

        /// <summary>
        /// Re-schedules itself every 0.2 s of real time, showing the button while the player is
        /// signed in; each call starts a new coroutine.
        /// </summary>
        System.Collections.IEnumerator CheckConnection()
        {
            yield return new WaitForSecondsRealtime(0.2f);
            button.SetActive(Social.localUser.authenticated);
            StartCoroutine(CheckConnection());
        }
    }
}
