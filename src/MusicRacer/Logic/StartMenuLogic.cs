/*
 * Collects the menu choices (character, level prefab, audio track, mode) into one string-keyed
 * dictionary on the singleton and passes it to the menu state when the level starts. Each
 * selection goes through AddOrUpdateLevelArgs, which replaces any earlier value and refreshes
 * QuickNavigation. Track and mode choices are also written through SaveState and PlayerPrefs, so
 * SelectLastTrack and SelectLastMode can restore them later. On start it resets the time scale and
 * shows a banner through ADmangaer after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using MusicRacer.Characters;
using SoundUtils;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

namespace MusicRacer.Logic
{
    public class StartMenuLogic : SingletonMonoBeh<StartMenuLogic>

    {
        public StartMenuState state;
        /// <summary>
        /// Each flag only checks whether its key is in the singleton's levelArgs; no method here
        /// removes a key once it is set.
        /// </summary>
        public static bool isCharacterSelected => Instance.levelArgs.ContainsKey("CharacterPrefab");
        public static bool isLevelSelected => Instance.levelArgs.ContainsKey("LevelPrefab");
        public static bool isTrackSelected => Instance.levelArgs.ContainsKey("AudioTrackInfo");
        public static bool isModeSelected => Instance.levelArgs.ContainsKey("LevelMode");

        Dictionary<string, object> levelArgs = new Dictionary<string, object>();

        void Start()
        {
           // WaitForSeconds in Wait uses scaled time, so resetting timeScale to 1 keeps the
           // two-second wait from stalling if it was left at 0.
           Time.timeScale = 1;
           Debug.Log("开始游戏");
           StartCoroutine(Wait());
        }

        IEnumerator Wait()
        {
            yield return new WaitForSeconds(2);
            ADmangaer.instance.ShowBanner();
        }

        public void SelectCharacter(CharacterBase characterPrefab)
        {
            AddOrUpdateLevelArgs("CharacterPrefab", characterPrefab);
        }

        public void SelectLevel(MonoBehaviour levelStatePrefab)
        {
            if (!(levelStatePrefab is ILevelState))
            {
                DebugOnScreen.Debuger.LogError("Level State Prefab must implement ILevelState");
            }
            AddOrUpdateLevelArgs("LevelPrefab", levelStatePrefab);
        }

        /// <summary>
        /// The track is stored under AudioTrackInfo and persisted twice, through SaveState and
        /// through PlayerPrefs; the explicit Save writes the PlayerPrefs keys at once.
        /// </summary>
        public void SelectTrack(AudioTrackInfo trackInfo)
        {       
            SaveState saveState = new SaveState();
            Debug.Log("select");
            AddOrUpdateLevelArgs("AudioTrackInfo", trackInfo);
            saveState.SavestateString("audio_artist", trackInfo.artist);
            saveState.SavestateString("audio_title", trackInfo.title);
            saveState.SavestateString("audio_path", trackInfo.path);
            saveState.SavestateString("audio_time", trackInfo.time_ms);
            PlayerPrefs.SetString("audio_artist", trackInfo.artist);
            PlayerPrefs.SetString("audio_title", trackInfo.title);
            PlayerPrefs.SetString("audio_path", trackInfo.path);
            PlayerPrefs.SetString("audio_time", trackInfo.time_ms);
            PlayerPrefs.Save();
        }
        //загружаем последний трек
        public void SelectLastTrack()
        {
            // A track is restored only if a path was saved and that file still exists; otherwise
            // nothing is selected. The constructor takes path, title, artist and time in that
            // order, unlike the save order.
            if (PlayerPrefs.HasKey("audio_path"))
            {
                //判断路径是否存在
                if (File.Exists(PlayerPrefs.GetString("audio_path")))
                {
                    AudioTrackInfo audioTrackInfo = new AudioTrackInfo(
                        PlayerPrefs.GetString("audio_path"),
                        PlayerPrefs.GetString("audio_title"),
                        PlayerPrefs.GetString("audio_artist"),
                        PlayerPrefs.GetString("audio_time"));

                    // Going through SelectTrack re-saves the same values and refreshes navigation.
                    SelectTrack(audioTrackInfo);
                }
            }
        }

        public void SelectMode(string modeName)
        {
            Debug.Log("SelectMode:" + modeName);
            AddOrUpdateLevelArgs("LevelMode", modeName);
            SaveState saveState = new SaveState();
            saveState.SavestateString("last_game_mode", modeName);
            PlayerPrefs.SetString("last_game_mode", modeName);
            PlayerPrefs.Save();
        }

        public void SelectLastMode()
        {
            if (PlayerPrefs.HasKey("last_game_mode"))
            {
                SelectMode(PlayerPrefs.GetString("last_game_mode"));
            }
        }

        public void StartConfiguratedLevel()
        {
            // The dictionary itself is passed here, with no copy, so the state gets exactly the
            // keys selected so far.
            state.StartConfiguratedLevel(levelArgs);
        }

        /// <summary>
        /// A new key is added, an existing one is overwritten; either way
        /// QuickNavigation.Instance.UpdateInfo is called afterwards.
        /// </summary>
        void AddOrUpdateLevelArgs(string key, object value)
        {
            if (!levelArgs.ContainsKey(key))
            {
                levelArgs.Add(key, value);
             
            }
            else
            {
                levelArgs[key] = value;
            }
            QuickNavigation.Instance.UpdateInfo();
        }
    }
}
