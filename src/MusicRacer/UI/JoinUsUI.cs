/*
 * Opens the community web page in the system browser when the button is clicked.
 */
using UnityEngine;

namespace MusicRacer.UI
{
    public class JoinUsUI : MonoBehaviour
    {
        public void OnButtonClick()
        {
            Application.OpenURL(@"https://community.example/racer");
        }
    }
}
