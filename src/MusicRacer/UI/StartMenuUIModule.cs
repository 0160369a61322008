/*
 * Drives the start menu: it forwards character, level, track and mode choices to StartMenuLogic,
 * and moves the camera's follow target between menu anchors. It remembers the position it left in
 * a single slot. Awake subscribes to YouTubeUI.OnSelectTrack and OnDestroy removes the handler, so
 * a destroyed module is not called. StartGameFast picks everything at once and goes straight to
 * RunRace.
 */
using GalsaLor.Modules.YouTube;
using Lean.Localization;
using MusicRacer.Characters;
using MusicRacer.Logic;
using MusicRacer.Managers;
using MusicRacer.PlayerInfo;
using SoundUtils;
using UIUtils;
using UnityEngine;
using UnityEngine.Android;

namespace MusicRacer.UI
{
    public class StartMenuUIModule : SingletonMonoBeh<StartMenuUIModule>
    {

        public StartMenuLogic logic;
        public Transform cameraFollow;
        public SettingsUI settingsUI;
        public Transform selectCharacterUI;
        public Transform selectLevelUI;
        public Transform trackSelectMode;
        public Transform selectModeUI;
        public RateUsUI rateUsUI;
        public Transform mainMenuTransform;
        /// <summary>
        /// Set to the position being left by MoveCameraToHome, MoveCameraToLevelsMenu,
        /// MoveCameraToTracksMenu and MoveCameraToModeMenu.
        /// </summary>
        Vector3 lastCameraFollowPos;
        public GameObject garageUI;
        void Awake()
        {
            YouTubeUI.OnSelectTrack += SelectTrackAndOpenModes;
        }

        void Start()
        {
            // The previous car, level, track and mode are restored before the camera moves home.
            SelectPrevious();
            MoveCameraToHome();
            AppodealAdManager.CountFreq();
            ADmangaer.instance.ShowBanner();
        }

        public void SelectCharacter(CharacterBase characterPrefab)
        {
            logic.SelectCharacter(characterPrefab);
        }

        public void SelectLevel(MonoBehaviour levelStatePrefab)
        {
            logic.SelectLevel(levelStatePrefab);
        }

        public void SelectTrack(AudioTrackInfo data)
        {
            logic.SelectTrack(data);
        }

        /// <summary>
        /// Reached through YouTubeUI.OnSelectTrack: the track is stored, the camera goes to the
        /// mode menu and the YouTube panel is hidden.
        /// </summary>
        public void SelectTrackAndOpenModes(AudioTrackInfo data)
        {
            logic.SelectTrack(data);
            MoveCameraToModeMenu();
            YouTubeUI.Instance.gameObject.SetActive(false);
            selectModeUI.GetChild(0).gameObject.SetActive(true);
        }

        public void SelectMode(string mode)
        {
            logic.SelectMode(mode);
        }

        /// <summary>
        /// Chooses the current character, a random level, a random track and the
        /// "LevelMode_Standard" mode, then runs the race with no further menus.
        /// </summary>
        public void StartGameFast()
        {
            SingletonMonoBeh<SelectCharacterUI>.Instance.SelectCharacter();
            SingletonMonoBeh<SelectLevelUI>.Instance.SelectRandomLevel();
            SingletonMonoBeh<CloudMusicLibrary>.Instance.SelectRandomTrack();
            SingletonMonoBeh<SelectModeUI>.Instance.SelectMode("LevelMode_Standard");
            RunRace();
        }

        public void RunRace()
        {
            // Parameters are set and the loading screen is shown before the configured level
            // starts.
            ParametersController.SetCurrentParameters();
            SingletonMonoBeh<MainManager>.Instance.ShowLoadingScreen();
            logic.StartConfiguratedLevel();
        }

        public static void AskWritePermission()
        {
            Permission.RequestUserPermission("android.permission.WRITE_EXTERNAL_STORAGE");
        }

        public static void AskReadPermission()
        {
            Permission.RequestUserPermission("android.permission.READ_EXTERNAL_STORAGE");
        }

        public void MoveCameraToLastPos()
        {
            // Only one step back: this method does not update the slot, so after moving home, then
            // to levels, then to tracks, it returns to levels, and a second call stays there.
            cameraFollow.position = lastCameraFollowPos;
        }

        public void MoveCameraToHome()
        {
            lastCameraFollowPos = cameraFollow.position;
            cameraFollow.position = mainMenuTransform.position;
            Debug.Log("进入主界面");
            MarReceive.instance.UmCustomEvent("MainUI_show");
        }

        public void MoveCameraToLevelsMenu()
        {
            lastCameraFollowPos = cameraFollow.position;
            cameraFollow.position = selectLevelUI.position;
            // Banner and interstitial ads are requested on entering the levels and tracks menus,
            // not on moving home.
            ADmangaer.instance.ShowBanner();
            ADmangaer.instance.ShowIntertitial();
            Debug.Log("返回选择场景界面");
        }

        public void MoveCameraToTracksMenu()
        {

            // Hides the first child of the mode panel before the camera leaves for the track list;
            // MoveCameraToModeMenu turns it back on.
            selectModeUI.transform.GetChild(0).gameObject.SetActive(false);

            lastCameraFollowPos = cameraFollow.position;
            cameraFollow.position = trackSelectMode.position;
            ADmangaer.instance.ShowBanner();
            ADmangaer.instance.ShowIntertitial();
            Debug.Log("返回选择歌曲界面");
        }

        public void MoveCameraToLocalTracksMenu()
        {
            // Without read access, the player gets an info pop-up with AskReadPermission as its
            // callback; the translation key is the English text itself.
            if (!Permission.HasUserAuthorizedPermission("android.permission.READ_EXTERNAL_STORAGE"))
            {
                PopUp.ShowInfoPopUp(LeanLocalization.GetTranslation("LEVELS WILL BE CREATED ON THE BASIS OF YOUR MUSIC, THE GAME NEEDS ACCESS TO VIEWING MUSIC ON THE DEVICE").Text, AskReadPermission);
                return;
            }
        }

        public void MoveCameraToModeMenu()
        {
            selectModeUI.transform.GetChild(0).gameObject.SetActive(true);
            lastCameraFollowPos = cameraFollow.position;
            cameraFollow.position = selectModeUI.transform.position;
        }

        public void SelectPrevious()
        {
            // Restores the last character, level, track and mode, so the menu opens on the
            // previous setup.
            SingletonMonoBeh<SelectCharacterUI>.Instance.SelectPreviousCharacter();
            SingletonMonoBeh<SelectLevelUI>.Instance.SelectPreviousLevel();
            logic.SelectLastTrack();
            logic.SelectLastMode();
        }
        void OnDestroy()
        {
            YouTubeUI.OnSelectTrack -= SelectTrackAndOpenModes;
        }
    }
}
