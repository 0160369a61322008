/*
 * Drives one level as a state machine state. Enter loads the level scene additively; in devMode it
 * instead uses the scene named by sceneName, with a sound created from trackInfo. The sceneLoaded
 * handler finds the scene's MusicalLevelLogic, links it to this state and calls its Init. GoToMenu
 * replaces the owner's state with a new start menu. RestartLevel unloads the scene, and the unload
 * handler then loads it again. Exit unloads the scene, releases the sound and destroys this
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MusicRacer.Characters;
using StateMachines;
using MusicRacer.Managers;
using SoundUtils;
using DebugOnScreen;
using FMOD;
using GalsaLor.Modules.YouTube;

namespace MusicRacer.Logic
{
    public class MusicalLevelState : MonoBehaviour, ILevelState
    {
        public StartMenuState startMenuState_prefab;

        public SplineRacer character_prefab;
        public Sound sound;
        public AudioTrackInfo trackInfo;
        public string sceneName;

        public StateMachine Owner { get; set; }
        private SceneEntryPoint sceneEntryPoint;
        public Dictionary<string, object> LevelArgs { get; set; }
        public SceneEntryPoint SceneEntryPoint => sceneEntryPoint;
        private MusicalLevelLogic levelLogic;
        private bool isRestart;
        public bool devMode;
        public void Enter()
        {
            if (devMode)
            {
                // Dev mode puts only the character prefab in LevelArgs, so Init falls back to the
                // standard game mode.
                LevelArgs = new Dictionary<string, object>();
                LevelArgs["CharacterPrefab"] = character_prefab;

                sound = FmodManager.CreateSound(trackInfo.path);
                SceneManager.sceneLoaded += OnSceneLoadedHandler;
                // The handler is subscribed and also called at once with the scene found by name.
                // It unsubscribes only when the names match.
                OnSceneLoadedHandler(SceneManager.GetSceneByName(sceneName), LoadSceneMode.Additive);
            }
            else
            {
                // All three keys must be present. A missing key throws KeyNotFoundException, and a
                // value of the wrong type throws InvalidCastException.
                character_prefab = (SplineRacer)LevelArgs["CharacterPrefab"];
                sound = (Sound)LevelArgs["AudioClip"];
                trackInfo = (AudioTrackInfo)LevelArgs["AudioTrackInfo"];
                if (YouTubeUI.Instance != null)
                    YouTubeUI.Instance.DeleteLoadedVideos();

                LoadScene();
            }
        }



        public void UpdateState()
        {

        }

        public int Exit()
        {
            SceneManager.UnloadSceneAsync(sceneName);
            // The sound is released only here and not on restart, so a restarted level reuses the
            // same Sound.
            sound.release();
            Destroy(gameObject);
            return 0;
        }

        public void GoToMenu()
        {
            StartMenuState new_state = Instantiate(startMenuState_prefab);
            // The new state is moved into the main manager's scene so it is not removed together
            // with the level scene.
            SceneManager.MoveGameObjectToScene(new_state.gameObject, MainManager.Instance.gameObject.scene);
            Owner.State = new_state;
        }
        public void RestartLevel()
        {
            // OnSceneUnloadedHandler reads this flag and reloads the scene once the unload has
            // finished.
            isRestart = true;
            UnloadSceneAsync();
        }
        private void LoadScene()
        {
            Debuger.Log("Try load scene: " + sceneName);
            SceneManager.sceneLoaded += OnSceneLoadedHandler;
            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        }

        private void UnloadSceneAsync()
        {
            SceneManager.sceneUnloaded += OnSceneUnloadedHandler;
            SceneManager.UnloadSceneAsync(sceneName);
        }

        private void OnSceneLoadedHandler(Scene scene, LoadSceneMode mode)
        {
            UnityEngine.Debug.Log("Scene Loaded");
            if (scene.name == sceneName)
            {
                Debuger.Log("Scene name correct");
                SceneManager.SetActiveScene(scene);
                GameObject[] rootObjects = scene.GetRootGameObjects();
                // Array.Find returns null when no root object has the component, and the chained
                // GetComponent then throws. Both components must therefore sit on root objects of
                // the scene.
                sceneEntryPoint = System.Array.Find(rootObjects, x => x.GetComponent<SceneEntryPoint>() != null).GetComponent<SceneEntryPoint>();
                MusicalLevelLogic levelLogic = System.Array.Find(rootObjects, x => x.GetComponent<MusicalLevelLogic>() != null).GetComponent<MusicalLevelLogic>();
                // State is set before Init because Init reads State.LevelArgs, sound and
                // trackInfo.
                levelLogic.State = this;

                this.levelLogic = levelLogic;

                Debuger.Log("Begin Level Init");
                levelLogic.Init();
                Debuger.Log("End Level Init");

                // The handler is removed only after a matching load. Loads of other scenes log an
                // error and leave it attached.
                SceneManager.sceneLoaded -= OnSceneLoadedHandler;
            }
            else
            {
                Debuger.LogError("Scene Name Incorrect!!!");
            }
        }

        private void OnSceneUnloadedHandler(Scene scene)
        {
            SceneManager.sceneUnloaded -= OnSceneUnloadedHandler;

            if (isRestart)
            {
                isRestart = false;
                LoadScene();
            }
        }
    }
}
