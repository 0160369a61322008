// Stand-in for UnityEngine.SceneManagement: scenes are made by the builders the host registers with Engine.RegisterScene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        internal readonly string name;
        internal bool loaded = true;

        internal SceneData(string name)
        {
            this.name = name;
        }
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;

        public GameObject[] GetRootGameObjects()
        {
            var d = data;
            return Engine.objects.FindAll(g => !g.destroyed && g.sceneData == d && g.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action<Scene>> builders = new Dictionary<string, Action<Scene>>();
        private static readonly List<SceneData> scenes = new List<SceneData>();
        private static readonly List<(SceneData scene, AsyncOperation op)> unloading = new List<(SceneData, AsyncOperation)>();
        private static SceneData active, kept;
        internal static SceneData building;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        internal static SceneData Active => active ?? Add(new SceneData("Untitled"));
        internal static SceneData Kept => kept ??= new SceneData("DontDestroyOnLoad");

        private static SceneData Add(SceneData scene)
        {
            scenes.Add(scene);
            active ??= scene;
            return scene;
        }

        /// <summary>
        /// Builds the scene and raises sceneLoaded before returning, where Unity finishes a
        /// LoadScene on the next frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.TryGetValue(sceneName, out var build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered with Engine.RegisterScene.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in scenes.ToArray())
                {
                    Unload(s);
                }
                active = null;
            }
            var scene = Add(new SceneData(sceneName));
            building = scene;
            Engine.BeginBuild();
            try
            {
                build(new Scene(scene));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                building = null;
                Engine.EndBuild();
            }
            Raise(() => sceneLoaded?.Invoke(new Scene(scene), mode));
        }

        /// <summary>
        /// The scene is marked unloaded at once, but its objects are destroyed only when
        /// FinishUnloads runs; this stub also lets the last loaded scene go, which Unity refuses.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var scene = scenes.Find(s => s.loaded && s.name == sceneName);
            if (scene == null)
            {
                return null;
            }
            scene.loaded = false;
            if (active == scene)
            {
                active = scenes.Find(s => s.loaded);
            }
            var op = new AsyncOperation();
            unloading.Add((scene, op));
            return op;
        }

        internal static void FinishUnloads()
        {
            while (unloading.Count > 0)
            {
                var (scene, op) = unloading[0];
                unloading.RemoveAt(0);
                Unload(scene);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        private static void Unload(SceneData scene)
        {
            scene.loaded = false;
            scenes.Remove(scene);
            if (active == scene)
            {
                active = scenes.Find(s => s.loaded);
            }
            foreach (var root in new Scene(scene).GetRootGameObjects())
            {
                Engine.DestroyNow(root);
            }
            Raise(() => sceneUnloaded?.Invoke(new Scene(scene)));
        }

        /// <summary>
        /// The engine raises the scene events itself: a handler's exception is logged, as Unity does.
        /// </summary>
        private static void Raise(Action raise)
        {
            try
            {
                raise();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static Scene GetSceneByName(string name) => new Scene(scenes.FindLast(s => s.loaded && s.name == name));

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }
            active = scene.data;
            return true;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene) => Engine.SetScene(go, scene.data);

        internal static void Reset()
        {
            builders.Clear();
            scenes.Clear();
            unloading.Clear();
            active = null;
            kept = null;
            building = null;
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}
