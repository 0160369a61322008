/*
 * Registers the Main and Menu scene builders with the engine by name, then the level scenes. Main
 * builds the entry-state prefab, a hidden loading screen, the MainManager wired to both, and the
 * scene-wide managers. Menu adds the entry point and start-menu logic, then runs the partial
 * builders in a fixed order.
 */
using MusicRacer.Logic;
using MusicRacer.Managers;
using SoundUtils;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.Host
{
    /// <summary>
    /// The scenes and Resources prefabs that the game loads by name, built as the editor would hold them.
    /// </summary>
    public static partial class Scenes
    {
        public const string Main = "Main";
        public const string Menu = "Menu";

        /// <summary>
        /// Replaced each time Main is built, and null until the first build.
        /// </summary>
        public static GameObject LoadingScreen { get; private set; }

        public static void Register()
        {
            Engine.RegisterScene(Main, BuildMain);
            Engine.RegisterScene(Menu, BuildMenu);
            RegisterLevels();
        }

        static partial void RegisterLevels();
        static partial void BuildMenuScreens();
        static partial void BuildSettings();
        static partial void BuildMusicSources();
        static partial void BuildServices();
        static partial void BuildMainSettings();

        static void BuildMain(UnityEngine.SceneManagement.Scene scene)
        {
            // The entry state's sceneName is the Menu constant, the same name Register uses for
            // BuildMenu.
            var entryState = Engine.CreatePrefab("StartMenuState", go => go.AddComponent<StartMenuState>().sceneName = Menu);

            LoadingScreen = new GameObject("LoadingScreen");
            Wire.Add<Text>("LoadingText", LoadingScreen.transform).text = "Loading...";
            // Built inactive; MainManager gets it through its loadingScreen field.
            LoadingScreen.SetActive(false);

            var mainManager = Wire.Add<MainManager>("MainManager");
            Wire.Set(mainManager, "entryState_prefab", entryState.GetComponent<StartMenuState>());
            Wire.Set(mainManager, "loadingScreen", LoadingScreen);

            Wire.Add<UnityEngine.EventSystems.EventSystem>("EventSystem");
            Wire.Add<ADmangaer>("ADmangaer");
            Wire.Add<MarReceive>("MarReceive");
            Wire.Add<UmengAdd>("UmengAdd");
            Wire.Add<NewGame>("NewGame");
            Wire.Blanks(Wire.Add<FmodManager>("FmodManager"));
            BuildMainSettings();
        }

        static void BuildMenu(UnityEngine.SceneManagement.Scene scene)
        {
            Wire.Add<SceneEntryPoint>("SceneEntryPoint");
            Wire.Add<StartMenuLogic>("StartMenuLogic");
            // Screens come first, then settings, music sources and services. BuildMusicSources
            // looks up the StartMenuUIModule, so it runs after the builders before it.
            BuildMenuScreens();
            BuildSettings();
            BuildMusicSources();
            BuildServices();
        }
    }
}
