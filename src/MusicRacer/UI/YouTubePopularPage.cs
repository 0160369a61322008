/*
 * Shows and hides the popular-tracks page by toggling its GameObject.
 */
using MusicRacer;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI
{
    public class YouTubePopularPage : MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
     
    }
}
