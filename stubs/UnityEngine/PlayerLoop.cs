// Stand-in for the engine's player loop: runs the game's behaviours one frame at a time, sends
// messages by name, keeps coroutines, Invoke timers, deferred destroys and scene loading through
// the host's build list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        private static float fixedAccumulator;
        private static string pendingScene;
        private static AsyncOperation pendingOperation;

        /// <summary>The build list: scene names in build order. Each scene's roots are the files in Resources/Scenes/NAME/.</summary>
        public static List<string> buildList = new List<string>();

        /// <summary>Set by Application.Quit; the host stops reading input.</summary>
        public static bool quitRequested;

        internal static event Action LateFrame;

        public static int frameCount { get; private set; }

        /// <summary>Forgets every object, timer and setting, as a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            pendingScene = null;
            pendingOperation = null;
            quitRequested = false;
            fixedAccumulator = 0f;
            frameCount = 0;
            Time.Reset();
            Input.Reset();
            GUI.Reset();
            Physics.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            DG.Tweening.TweenManager.Reset();
            Application.loadedLevelName = null;
            Application.loadedLevel = -1;
        }

        /// <summary>Loads a scene of the build list at once, as the engine does at start.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = name;
            DoPendingLoad();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !quitRequested; i++)
            {
                Step();
            }
        }

        public static void RunSeconds(float seconds)
        {
            RunFrames(Mathf.CeilToInt(seconds * 60f - 0.001f));
        }

        /// <summary>One frame: Start, FixedUpdate with physics, Update, coroutines and Invoke, LateUpdate, tweens, OnGUI, end of frame.</summary>
        public static void Step()
        {
            frameCount++;
            Time.Advance();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                // Inside FixedUpdate and the physics messages deltaTime is the fixed step, as in the engine.
                Time.deltaTime = Time.fixedDeltaTime;
                fixedAccumulator -= Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;
            RunStarts();
            Broadcast("Update");
            foreach (Animation animation in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Animation>().ToArray())
            {
                if (animation.enabled && animation != null)
                {
                    animation.Tick();
                }
            }
            RunInvokes();
            RunCoroutines(false);
            Broadcast("LateUpdate");
            LateFrame?.Invoke();
            GUI.BeginFrame();
            Broadcast("OnGUI");
            GUI.EndFrame();
            RunCoroutines(true);
            RunDestroys();
            if (pendingOperation != null)
            {
                // Loading progress here is a fixed 0.1 per frame, capped at 0.9, and the scene
                // switches once that cap is reached, unlike Unity, where progress follows the real
                // loading.
                pendingOperation.loadProgress = Mathf.Min(0.9f, pendingOperation.loadProgress + 0.1f);
                if (pendingOperation.loadProgress >= 0.9f)
                {
                    pendingScene = pendingOperation.sceneName;
                }
            }
            DoPendingLoad();
            Input.EndFrame();
        }

        internal static IEnumerable<GameObject> Roots()
        {
            return objects.Where(o => o.transform.parent == null && !o.destroyed).ToArray();
        }

        internal static IEnumerable<GameObject> SceneObjects(bool includeInactive)
        {
            return objects.Where(o => !o.destroyed && (includeInactive || o.activeInHierarchy)).ToArray();
        }

        internal static IEnumerable<Component> SceneComponents(bool includeInactive)
        {
            return SceneObjects(includeInactive).SelectMany(o => o.components).ToArray();
        }

        private static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (!mb.started && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy && mb != null)
                {
                    mb.started = true;
                    object result = Send(mb, "Start");
                    if (result is System.Collections.IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy && mb != null)
                {
                    Send(mb, message);
                }
            }
        }

        /// <summary>Sends a message to every live behaviour of the scene, as the engine does for OnLevelWasLoaded or OnApplicationFocus.</summary>
        public static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb != null && mb.gameObject.activeInHierarchy)
                {
                    Send(mb, message, args);
                }
            }
        }

        /// <summary>Sends a message by name to every component of the object, as SendMessage does.</summary>
        public static void SendMessage(GameObject go, string message, params object[] args)
        {
            // Unlike Unity, where SendMessage also reaches disabled behaviours and by default logs
            // an error when no component has the method, this stub skips disabled behaviours and
            // ignores a missing receiver.
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && !b.enabled)
                {
                    continue;
                }
                Send(c, message, args);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methodCache.TryGetValue((type, name + argCount), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            }
            methodCache[(type, name + argCount)] = found;
            return found;
        }

        internal static object Send(Component target, string message, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), message, args.Length);
            if (m == null && args.Length > 0)
            {
                m = FindMethod(target.GetType(), message, 0);
                args = new object[0];
            }
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        internal static void LogException(Exception e)
        {
            Console.WriteLine("Exception: " + e);
        }

        internal static void Awaken(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
                if (mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    Send(mb, "OnEnable");
                }
            }
        }

        internal static List<GameObject> ActiveSubtree(GameObject go)
        {
            return go.transform.Subtree().Select(t => t.gameObject).Where(o => o.activeInHierarchy).ToList();
        }

        internal static void ActivationChanged(List<GameObject> before, List<GameObject> after)
        {
            foreach (GameObject go in before.Where(o => !after.Contains(o)))
            {
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.awoken && mb.enabled)
                    {
                        Send(mb, "OnDisable");
                    }
                }
                coroutines.RemoveAll(c => c.owner.gameObject == go);
            }
            foreach (GameObject go in after.Where(o => !before.Contains(o)))
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (go.activeInHierarchy)
                    {
                        Awaken(c);
                    }
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.owner == null)
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (Time.time < inv.due || !invokes.Contains(inv))
                {
                    continue;
                }
                if (inv.repeat < 0f)
                {
                    invokes.Remove(inv);
                }
                else
                {
                    inv.due += Mathf.Max(inv.repeat, 0.0001f);
                }
                if (inv.owner.gameObject.activeInHierarchy)
                {
                    Send(inv.owner, inv.method);
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.Ready(endOfFrame))
                {
                    co.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void ScheduleDestroy(Object obj, float when)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, when));
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> pair in pendingDestroys.ToArray())
            {
                if (Time.time >= pair.Value)
                {
                    pendingDestroys.Remove(pair);
                    if (pair.Key != null)
                    {
                        DestroyNow(pair.Key);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.isTemplate)
                {
                    return;
                }
                Transform[] tree = go.transform.Subtree().ToArray();
                foreach (Transform t in tree)
                {
                    bool wasActive = t.gameObject.activeInHierarchy;
                    foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    {
                        if (wasActive && mb.awoken && mb.enabled)
                        {
                            Send(mb, "OnDisable");
                        }
                    }
                }
                foreach (Transform t in tree)
                {
                    foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    {
                        if (mb.awoken)
                        {
                            Send(mb, "OnDestroy");
                        }
                    }
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                foreach (Transform t in tree)
                {
                    t.gameObject.destroyed = true;
                    foreach (Component c in t.gameObject.components)
                    {
                        c.destroyed = true;
                        Physics.Unregister(c);
                    }
                    objects.Remove(t.gameObject);
                }
                coroutines.RemoveAll(c => c.owner.gameObject.destroyed);
                invokes.RemoveAll(i => i.owner.gameObject.destroyed);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy)
                    {
                        Send(mb, "OnDisable");
                    }
                    Send(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                Physics.Unregister(c);
                coroutines.RemoveAll(co => co.owner == c);
                invokes.RemoveAll(i => i.owner == c);
            }
            else if (!(obj is Component))
            {
                obj.destroyed = true;
            }
        }

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            if (!buildList.Contains(name))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (op != null)
            {
                op.sceneName = name;
                pendingOperation = op;
            }
            else
            {
                pendingScene = name;
            }
        }

        private static void DoPendingLoad()
        {
            if (pendingScene == null)
            {
                return;
            }
            string name = pendingScene;
            pendingScene = null;
            AsyncOperation op = pendingOperation;
            pendingOperation = null;
            foreach (GameObject root in Roots())
            {
                if (!root.keptOnLoad)
                {
                    DestroyNow(root);
                }
            }
            // This drops timed destroys of objects kept across the load as well; in Unity a
            // delayed Destroy on a kept object still runs after the scene change.
            pendingDestroys.Clear();
            List<GameObject> created = new List<GameObject>();
            string folder = Path.Combine(Resources.Root, "Scenes", name);
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*.json").OrderBy(f => f, StringComparer.Ordinal))
                {
                    GameObject template = Resources.Load("Scenes/" + name + "/" + Path.GetFileNameWithoutExtension(file)) as GameObject;
                    created.Add(Loader.Clone(template, new Dictionary<object, object>()));
                }
            }
            Application.loadedLevelName = name;
            Application.loadedLevel = buildList.IndexOf(name);
            Component[] sceneComponents = created.SelectMany(go => go.transform.Subtree()).SelectMany(t => t.gameObject.components).ToArray();
            foreach (Component c in sceneComponents)
            {
                if (c.gameObject.activeInHierarchy && !(c is MonoBehaviour mb && mb.awoken))
                {
                    Awaken(c);
                }
            }
            SendToAll("OnLevelWasLoaded", Application.loadedLevel);
            if (op != null)
            {
                op.loadProgress = 1f;
                op.isDone = true;
            }
        }
    }
}
