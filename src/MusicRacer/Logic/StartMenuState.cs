/*
 * Runs the start menu as one state of a StateMachine. On Enter it makes sure the menu scene is
 * loaded additively and links the menu's StartMenuLogic back to itself. StartConfiguratedLevel
 * then unloads the menu scene. When the unload event arrives, the handler loads the track's sound,
 * instantiates the chosen level state and hands it to Owner as the new state. Both steps are
 * driven by scene events, and each handler unsubscribes itself once it has done its work.
 */
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using StateMachines;
using System.Collections.Generic;
using UnityEngine;
using System;
using MusicRacer.Managers;
using SoundUtils;

namespace MusicRacer.Logic
{
    public class StartMenuState : MonoBehaviour, IState
    {
        public StateMachine Owner { get; set; }

        /// <summary>
        /// Name of the menu scene, used both to load and to unload it.
        /// </summary>
        public string sceneName;
        SceneEntryPoint sceneEntryPoint;
        StartMenuLogic startMenuLogic;

        MonoBehaviour levelStatePrefab;
        public Dictionary<string, object> LevelArgs { get; set; }

        Dictionary<string, object> lastArgs;
        #region IState inherate
        public SceneEntryPoint SceneEntryPoint { get { return this.sceneEntryPoint; } }
        public void Enter()
        {
            LoadScene();
        }

        public void UpdateState() { }

        public int Exit()
        {
            // Destroys this state's own GameObject before returning 0.
            Destroy(gameObject);
            return 0;
        }
        #endregion // IState inherate

        #region CustomLogic
        public void StartConfiguratedLevel(Dictionary<string, object> args)
        {
            // args must hold a MonoBehaviour under LevelPrefab that also implements ILevelState,
            // and an AudioTrackInfo under AudioTrackInfo.
            this.levelStatePrefab = (MonoBehaviour)args["LevelPrefab"];
            this.lastArgs = args;
            // Removing before adding keeps a single subscription if this method is called twice.
            SceneManager.sceneUnloaded -= OnSceneUnloadedHandler;
            SceneManager.sceneUnloaded += OnSceneUnloadedHandler;
            SceneManager.UnloadSceneAsync(this.sceneName);

        }

        void LoadScene()
        {
            SceneManager.sceneLoaded += OnSceneLoadedHandler;
            Scene scene = SceneManager.GetSceneByName(sceneName);
            // No sceneLoaded event will come for a scene that is already loaded, so in that case
            // the handler is called directly.
            if (!scene.isLoaded)
            {
                SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
            }
            else
            {
                this.OnSceneLoadedHandler(scene, LoadSceneMode.Additive);
            }
        }

        void OnSceneLoadedHandler(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == sceneName)
            {
                SceneManager.SetActiveScene(scene);

                GameObject[] gos = scene.GetRootGameObjects();
                // Both components must sit on root objects of the scene. Otherwise Array.Find
                // returns null and the GetComponent call throws.
                this.sceneEntryPoint = Array.Find(gos, (x) => x.GetComponent<SceneEntryPoint>() != null).GetComponent<SceneEntryPoint>();
                this.startMenuLogic = Array.Find(gos, (x) => x.GetComponent<StartMenuLogic>() != null).GetComponent<StartMenuLogic>();
                this.startMenuLogic.state = this;
                SceneManager.sceneLoaded -= OnSceneLoadedHandler;
            }
        }

        void OnSceneUnloadedHandler(Scene scene)
        {
            Resources.UnloadUnusedAssets();
            // Frees assets and memory left over from the menu scene before the level is built.
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);

            FMOD.Sound snd_local = SoundUtils.FmodManager.CreateSound(((AudioTrackInfo)this.lastArgs["AudioTrackInfo"]).path);
            // Dictionary.Add throws if the args already hold an AudioClip entry.
            this.lastArgs.Add("AudioClip", snd_local);
            MonoBehaviour instance_local = Instantiate(this.levelStatePrefab);
            // Moves the level state into the scene that holds MainManager.
            SceneManager.MoveGameObjectToScene(instance_local.gameObject,
                MainManager.Instance.gameObject.scene);
            var level_state_local = (ILevelState)instance_local;
            level_state_local.LevelArgs = lastArgs;
            this.Owner.State = level_state_local;
            SceneManager.sceneUnloaded -= OnSceneUnloadedHandler;
        }

        #endregion // CustomLogic
    }
}
