// Stand-in for the Unity player loop: the host's handle on the virtual world (not a Unity type).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private const int ScreenRefreshRate = 60;

        /// <summary>Application.targetFrameRate, up to the screen's refresh rate (which -1 asks for).</summary>
        internal static int FramesPerSecond => Application.targetFrameRate > 0 ? Math.Min(Application.targetFrameRate, ScreenRefreshRate) : ScreenRefreshRate;
        public static float FrameStep => 1f / FramesPerSecond;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static readonly List<GameObject> assets = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, float due, int frame)> invokes = new List<(MonoBehaviour, string, float, int)>();
        private static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static MainThread context = new MainThread();
        private static List<MonoBehaviour> deferred;
        private static int prefabDepth;

        public static string StreamingAssetsPath { get => Application.streamingAssetsPath; set => Application.streamingAssetsPath = value; }

        public static void Reset(string persistentDataPath)
        {
            foreach (var go in objects.ToArray())
            {
                Teardown(go);
                Mark(go);
            }
            foreach (var go in assets)
            {
                Mark(go);
            }
            foreach (var asset in resources.Values)
            {
                asset.destroyed = true;
            }
            objects.Clear();
            assets.Clear();
            resources.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            doomed.Clear();
            deferred = null;
            prefabDepth = 0;
            context = new MainThread();
            SynchronizationContext.SetSynchronizationContext(context);
            Application.Reset(persistentDataPath);
            Time.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reset();
            Screen.Reset();
            QualitySettings.Reset();
            AudioSettings.Reset(new AudioConfiguration { dspBufferSize = 1024 });
            Input.Reset();
        }

        public static void RegisterScene(string name, Action<Scene> build) => SceneManager.builders[name] = build;

        public static void RegisterResource(string path, Object asset) => resources[path] = asset;

        public static GameObject CreatePrefab(string name, Action<GameObject> build)
        {
            prefabDepth++;
            try
            {
                var go = new GameObject(name);
                build(go);
                return go;
            }
            finally
            {
                prefabDepth--;
            }
        }

        public static void Post(Action action) => context.Post(_ => action(), null);

        internal static bool OnMainThread => SynchronizationContext.Current == context;

        public static void Step()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            context.Pump();
            for (int i = 0; i < behaviours.Count; i++)
            {
                var b = behaviours[i];
                if (b.enableCalled && !b.started && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // FixedUpdate and the physics step run exactly once per frame here, over
            // Time.deltaTime; Unity runs them zero or more times per frame at the fixed timestep.
            if (Time.timeScale > 0f)
            {
                Each("FixedUpdate");
                Physics.Simulate(Time.deltaTime);
            }
            // Coroutines waiting on null, WaitForSeconds or another coroutine resume here, before
            // Update; Unity resumes them after Update and before LateUpdate.
            for (int i = 0; i < coroutines.Count; i++)
            {
                if (!coroutines[i].done && coroutines[i].Ready)
                {
                    coroutines[i].Resume();
                }
            }
            for (int i = 0; i < invokes.Count; i++)
            {
                var inv = invokes[i];
                if (inv.owner.destroyed || (Time.frameCount > inv.frame && Time.time >= inv.due))
                {
                    invokes.RemoveAt(i--);
                    if (!inv.owner.destroyed)
                    {
                        CallByName(inv.owner, inv.method);
                    }
                }
            }
            Each("Update");
            Each("LateUpdate");
            foreach (var co in coroutines.ToArray())
            {
                if (!co.done && co.AtEndOfFrame)
                {
                    co.Resume();
                }
            }
            for (int i = 0; i < doomed.Count; i++)
            {
                if (doomed[i].due <= Time.time)
                {
                    var obj = doomed[i].obj;
                    doomed.RemoveAt(i--);
                    DestroyNow(obj);
                }
            }
            SceneManager.FinishUnloads();
            behaviours.RemoveAll(b => b.destroyed);
            objects.RemoveAll(g => g.destroyed);
            coroutines.RemoveAll(c => c.done);
            Input.EndFrame();
            Time.Advance();
        }

        /// <summary>
        /// The app goes to the background (or back): OnApplicationPause, and the PlayerPrefs written on the way out.
        /// </summary>
        public static void SendApplicationPause(bool paused)
        {
            SendAll("OnApplicationPause", paused);
            if (paused)
            {
                PlayerPrefs.Save();
            }
        }

        private static void SendAll(string method, bool value)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.enableCalled && !b.destroyed)
                {
                    Call(b, method, value);
                }
            }
        }

        private static void Each(string method)
        {
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var b = behaviours[i];
                if (b.started && b.enableCalled && !b.destroyed)
                {
                    Call(b, method);
                }
            }
        }

        internal static void Register(GameObject go)
        {
            if (prefabDepth > 0)
            {
                go.isAsset = true;
                assets.Add(go);
                return;
            }
            go.sceneData = SceneManager.building ?? SceneManager.Active;
            objects.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b && !c.gameObject.isAsset)
            {
                b.live = true;
                behaviours.Add(b);
                if (deferred != null)
                {
                    b.pending = true;
                    deferred.Add(b);
                }
                else
                {
                    Wake(b);
                }
            }
        }

        internal static void BeginBuild() => deferred = new List<MonoBehaviour>();

        internal static void EndBuild()
        {
            var built = deferred;
            deferred = null;
            built.ForEach(b => b.pending = false);
            built.ForEach(Wake);
        }

        private static void Wake(MonoBehaviour b)
        {
            if (!b.live || b.pending || b.destroyed || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (!b.enableCalled && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
        }

        private static void Sleep(MonoBehaviour b)
        {
            if (b.enableCalled)
            {
                b.enableCalled = false;
                Call(b, "OnDisable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b.enabled)
            {
                Wake(b);
            }
            else
            {
                Sleep(b);
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset)
            {
                return;
            }
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    if (nowActive)
                    {
                        Wake(b);
                    }
                    else
                    {
                        Sleep(b);
                        StopCoroutines(b);
                    }
                }
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActiveChanged(child.gameObject, nowActive);
                }
            }
        }

        internal static void Reparented(GameObject go, Transform parent)
        {
            if (!go.isAsset && parent != null && !parent.gameObject.isAsset)
            {
                SetScene(go, parent.gameObject.sceneData);
            }
        }

        internal static void SetScene(GameObject go, SceneData scene)
        {
            go.sceneData = scene;
            foreach (var child in go.transform.children)
            {
                SetScene(child.gameObject, scene);
            }
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null || go.isAsset)
            {
                return;
            }
            // Any object is kept by moving its whole root hierarchy; Unity acts only on root
            // objects and warns when given a child.
            var root = go.transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            SetScene(root.gameObject, SceneManager.Kept);
        }

        internal static List<Object> FindObjects(Type type)
        {
            var found = new List<Object>();
            foreach (var go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type == typeof(GameObject))
                {
                    found.Add(go);
                    continue;
                }
                foreach (var c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object of " + owner.GetType().Name + " is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Resume();
            return co;
        }

        private static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines)
            {
                if (co.owner == owner)
                {
                    co.done = true;
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.time + delay, Time.frameCount));

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj != null)
            {
                doomed.Add((obj, Time.time + delay));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    Teardown(go);
                    go.transform.parent?.children.Remove(go.transform);
                    Mark(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour b)
                    {
                        Finish(b);
                    }
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void Teardown(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    Finish(b);
                }
            }
            foreach (var child in go.transform.children.ToArray())
            {
                Teardown(child.gameObject);
            }
        }

        private static void Finish(MonoBehaviour b)
        {
            if (b.destroyed || !b.live)
            {
                return;
            }
            b.live = false;
            Sleep(b);
            StopCoroutines(b);
            if (b.awoken)
            {
                Call(b, "OnDestroy");
            }
        }

        private static void Mark(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            foreach (var child in go.transform.children)
            {
                Mark(child.gameObject);
            }
        }

        private static MethodInfo Method(Type type, string name, Type[] parameters)
        {
            var key = (type, name, parameters.Length);
            if (!methods.TryGetValue(key, out var found))
            {
                for (var t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    found = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameters, null);
                }
                methods[key] = found;
            }
            return found;
        }

        private static void Call(MonoBehaviour b, string name) => Run(b, Method(b.GetType(), name, Type.EmptyTypes), null);

        private static void Call(MonoBehaviour b, string name, bool value) => Run(b, Method(b.GetType(), name, new[] { typeof(bool) }), new object[] { value });

        private static void CallByName(MonoBehaviour b, string name)
        {
            var m = Method(b.GetType(), name, Type.EmptyTypes);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + name + " couldn't be called.");
            }
            Run(b, m, null);
        }

        private static void Run(MonoBehaviour b, MethodInfo m, object[] args)
        {
            if (m == null)
            {
                return;
            }
            try
            {
                // Any callback that returns an IEnumerator starts a coroutine here; Unity does
                // this for Start but not for Awake or Update.
                if (m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine)
                {
                    StartCoroutine(b, routine);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private sealed class MainThread : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

            public override SynchronizationContext CreateCopy() => this;

            internal void Pump()
            {
                for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--)
                {
                    try
                    {
                        item.callback(item.state);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
