// Stand-in for the engine (not the engine itself): the frame loop, scenes, prefabs, messages and
// coroutines. The host registers scenes and prefabs, queues keys and steps frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Length of one frame in unscaled seconds; one physics step a frame at normal speed.</summary>
        public const float FrameTime = 0.02f;
        public static bool QuitRequested { get; internal set; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Prefab> prefabs = new Dictionary<string, Prefab>();
        internal static readonly List<Scene> scenes = new List<Scene>();
        internal static Scene activeScene, loadingScene;
        static readonly Scene keepScene = new Scene { name = "DontDestroyOnLoad", buildIndex = -1, isLoaded = true };
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(GameObject go, double at)> destroyQueue = new List<(GameObject, double)>();
        static readonly List<Action> sceneOps = new List<Action>();
        static readonly List<GameObject> unwoken = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<(KeyCode key, bool down)> keyQueue = new List<(KeyCode, bool)>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static int building;
        internal static double time;
        static double fixedAccum;

        public static IEnumerable<GameObject> Live => objects.Where(g => !g.destroyed);
        public static IEnumerable<Scene> LoadedScenes => scenes.Where(s => s.isLoaded);

        public static void RegisterScene(int buildIndex, string name, Action build) =>
            scenes.Add(new Scene { buildIndex = buildIndex, name = name, build = build });

        public static void RegisterPrefab(string path, Func<GameObject> build) =>
            prefabs[path] = new Prefab { name = path.Substring(path.LastIndexOf('/') + 1), build = build };

        internal static Prefab FindPrefab(string path) => prefabs.TryGetValue(path, out Prefab p) ? p : null;

        /// <summary>The key changes state at the start of the next frame.</summary>
        public static void Key(KeyCode key, bool isDown) => keyQueue.Add((key, isDown));

        /// <summary>Forgets every object, scene, prefab and timer, for a fresh start in the same process.</summary>
        public static void Reset()
        {
            objects.Clear(); prefabs.Clear(); scenes.Clear(); coroutines.Clear(); destroyQueue.Clear();
            sceneOps.Clear(); unwoken.Clear(); keyQueue.Clear(); held.Clear(); down.Clear(); up.Clear();
            Physics.contacts.Clear(); Physics.triggers.Clear();
            activeScene = loadingScene = null; building = 0; time = fixedAccum = 0;
            // Random is reseeded with 1 here, so every run repeats the same draws; Unity seeds its
            // generator differently at each start.
            Time.timeScale = 1f; Random.rng = new System.Random(1); QuitRequested = false;
        }

        public static void Step()
        {
            foreach (var (key, isDown) in keyQueue)
            {
                if (isDown) { if (held.Add(key)) down.Add(key); }
                else if (held.Remove(key)) up.Add(key);
            }
            keyQueue.Clear();
            // Each frame here lasts exactly FrameTime, scaled by Time.timeScale; in Unity,
            // deltaTime follows the real time the frame took.
            float dt = FrameTime * Time.timeScale;
            time += dt;
            Time.deltaTime = dt;
            RunStarts();
            if (Time.timeScale > 0)
            {
                for (fixedAccum += dt; fixedAccum >= Time.fixedDeltaTime - 1e-6; fixedAccum -= Time.fixedDeltaTime)
                {
                    Time.deltaTime = Time.fixedDeltaTime;
                    Broadcast("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                }
                Time.deltaTime = dt;
            }
            RunStarts();
            Broadcast("Update");
            TickCoroutines();
            Broadcast("LateUpdate");
            foreach (var d in destroyQueue.Where(d => d.at <= time + 1e-6).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.go);
            }
            List<Action> ops = sceneOps.ToList();
            sceneOps.Clear();
            ops.ForEach(op => op());
            down.Clear(); up.Clear();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            go.scene = loadingScene ?? activeScene;
            if (building > 0) { go.pendingWake = true; unwoken.Add(go); }
        }

        /// <summary>Objects made inside build wake together when it ends, with their fields set.</summary>
        static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building > 0) return;
            List<GameObject> list = unwoken.ToList();
            unwoken.Clear();
            list.ForEach(g => g.pendingWake = false);
            foreach (GameObject g in list.Where(g => !g.destroyed && g.activeInHierarchy))
                foreach (Component c in g.components.ToList()) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (!mb.destroyed) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (active && !mb.awoken) Wake(mb);
                else if (mb.awoken) Call(mb, active ? "OnEnable" : "OnDisable");
            }
        }

        internal static GameObject Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only registered prefabs can be instantiated here, and anything else throws; Unity's
            // Instantiate clones any object or component it is given.
            if (!(original is Prefab p)) throw new ArgumentException("only a registered prefab can be instantiated");
            GameObject go = null;
            Build(() =>
            {
                go = p.build();
                go.name = p.name + "(Clone)";
                go.transform.position = position;
                go.transform.rotation = rotation;
            });
            return go;
        }

        internal static void Destroy(Object obj, float t)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go) destroyQueue.Add((go, time + t));
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            List<GameObject> all = go.Descendants().ToList();
            foreach (GameObject g in all.Where(g => g.activeInHierarchy).ToList())
                foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>().Where(m => m.awoken)) Call(mb, "OnDisable");
            foreach (GameObject g in all)
                foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>().Where(m => m.awoken)) Call(mb, "OnDestroy");
            go.transform.SetParent(null, true);
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            go.transform.root.gameObject.scene = keepScene;
        }

        public static Scene SceneOf(GameObject go) => go.transform.root.gameObject.scene;

        internal static void QueueLoad(Scene s, bool additive) => sceneOps.Add(() =>
        {
            if (!additive)
            {
                foreach (GameObject g in objects.Where(g => g.transform.parent == null && SceneOf(g) != keepScene).ToList()) DestroyNow(g);
                scenes.ForEach(x => x.isLoaded = false);
                activeScene = s;
            }
            s.isLoaded = true;
            Build(() =>
            {
                loadingScene = s;
                try { s.build(); }
                finally { loadingScene = null; }
            });
        });

        internal static void QueueUnload(Scene s) => sceneOps.Add(() =>
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && SceneOf(g) == s).ToList()) DestroyNow(g);
            s.isLoaded = false;
        });

        static void RunStarts()
        {
            foreach (GameObject g in objects.ToList())
                foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
                    if (mb.awoken && !mb.started && !mb.destroyed && g.activeInHierarchy)
                    {
                        mb.started = true;
                        Call(mb, "Start");
                    }
        }

        static void Broadcast(string message)
        {
            foreach (GameObject g in objects.ToList())
                foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
                    if (mb.started && !mb.destroyed && g.activeInHierarchy) Call(mb, message);
        }

        internal static void Send(GameObject go, string message, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Call(mb, message, arg);
        }

        /// <summary>Calls a message by name, private or public; an exception is printed and the loop goes on.</summary>
        internal static object Call(MonoBehaviour mb, string name, object arg = null)
        {
            if (!methods.TryGetValue((mb.GetType(), name), out MethodInfo m))
            {
                for (Type t = mb.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name);
                methods[(mb.GetType(), name)] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { LogException(e.InnerException, mb, name); }
            return null;
        }

        static void LogException(Exception e, MonoBehaviour mb, string where)
        {
            string frame = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Debug.LogError($"{e.GetType().Name}: {e.Message} ({mb.GetType().Name}.{where}; {frame})");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            if (Advance(co)) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner) => coroutines.RemoveAll(c => ReferenceEquals(c.owner, owner));

        static bool Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                LogException(e, co.owner, "coroutine");
                return false;
            }
            co.wait = co.routine.Current;
            if (co.wait is WaitForSeconds w) co.resumeAt = time + w.seconds;
            return true;
        }

        /// <summary>A coroutine stops with its object: destroyed or made inactive.</summary>
        static void TickCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!coroutines.Contains(co)) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (co.wait is WaitForSeconds && time < co.resumeAt - 1e-6) continue;
                if (co.wait is WWW www && !www.isDone) continue;
                if (!Advance(co)) coroutines.Remove(co);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get; internal set; }
        internal Action build;
    }

    /// <summary>Loads and unloads take effect at the end of the frame.</summary>
    public static class SceneManager
    {
        /// <summary>
        /// An index that is not registered makes First throw here; Unity logs an error and loads
        /// nothing.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.QueueLoad(Engine.scenes.First(s => s.buildIndex == sceneBuildIndex), false);

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            Engine.QueueLoad(Engine.scenes.First(s => s.name == sceneName), mode == LoadSceneMode.Additive);

        public static bool UnloadScene(string sceneName)
        {
            Scene s = GetSceneByName(sceneName);
            if (s == null || !s.isLoaded) return false;
            Engine.QueueUnload(s);
            return true;
        }

        public static Scene GetSceneByName(string name) => Engine.scenes.FirstOrDefault(s => s.name == name);
        public static Scene GetActiveScene() => Engine.activeScene;
    }
}
