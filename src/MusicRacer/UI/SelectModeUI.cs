/*
 * Forwards the chosen mode name to the start-menu module, sets a static ad flag only for the free
 * and cinematic modes and clears it for any other, then shows the banner.
 */
using UnityEngine;
using MusicRacer.Managers;

namespace MusicRacer.UI
{
    public class SelectModeUI : SingletonMonoBeh<SelectModeUI>
    {
        [SerializeField]
        private StartMenuUIModule uiModule;

        public void SelectMode(string mode)
        {
            if (mode == "LevelMode_Free" || mode == "LevelMode_Cinematic")
            {
                AppodealAdManager.isChan = true;
            }
            else
            {
                AppodealAdManager.isChan = false;
            }
            uiModule.SelectMode(mode);
            ADmangaer.instance.ShowBanner();
        }
    }
}
