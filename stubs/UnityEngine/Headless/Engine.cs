// The Unity engine's player loop, for a headless start (stand-in for the Unity player): the registry of
// live objects and scenes, the life-cycle messages, the frame (Start, FixedUpdate and physics, Update,
// coroutines, Invoke, LateUpdate, end of frame, Destroy), scene loading through the start's builder,
// and quitting. The start (host/) drives it one frame at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.Headless
{
    public static class Engine
    {
        internal const int DontDestroyOnLoadScene = -1;
        const string DontDestroyOnLoadName = "DontDestroyOnLoad";

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly Dictionary<int, string> s_scenes = new Dictionary<int, string>();
        static int s_activeScene, s_nextScene = 1;

        static int s_buildDepth, s_assetDepth;
        static readonly List<GameObject> s_built = new List<GameObject>();

        static readonly List<Object> s_destroyNow = new List<Object>();
        static readonly List<(Object obj, float time)> s_destroyLater = new List<(Object, float)>();

        static readonly List<(string scene, AsyncOperation op)> s_loads = new List<(string, AsyncOperation)>();

        /// <summary>Scene names in build order; a scene's build index is its place here.</summary>
        public static readonly List<string> SceneNames = new List<string>();

        /// <summary>Creates the root objects of the named scene (the scene files of a Unity build).</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Raised when a text on screen changes: the text component and its new value.</summary>
        public static event Action<Component, string> TextChanged;

        /// <summary>Raised when an object in a scene becomes active in the hierarchy, and so appears on screen.</summary>
        public static event Action<GameObject> Shown;

        /// <summary>Raised after the Update messages, for libraries that tween or tick each frame.</summary>
        public static event Action AfterUpdate;

        /// <summary>Whether handler is subscribed to AfterUpdate (Reset drops every subscriber).</summary>
        internal static bool IsAfterUpdateSubscribed(Action handler)
        {
            return AfterUpdate != null && Array.IndexOf(AfterUpdate.GetInvocationList(), handler) >= 0;
        }

        /// <summary>Every exception that a message, coroutine or Invoke threw, as Unity logs them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static TextWriter Log = Console.Out;

        /// <summary>Where saves go (Application.persistentDataPath); the start sets it from its --data option.</summary>
        public static void SetPersistentDataPath(string path)
        {
            Application.SetPersistentDataPath(path);
        }

        public static bool HasQuit { get; private set; }
        /// <summary>Application.Quit was called; the game ends at the end of the frame.</summary>
        public static bool QuitRequested { get; internal set; }

        // ---- start-up and reset ----

        /// <summary>Forgets every object, scene, timer and pending request, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToList())
            {
                MarkDestroyed(go);
            }
            s_objects.Clear();
            s_scenes.Clear();
            s_scenes[DontDestroyOnLoadScene] = DontDestroyOnLoadName;
            s_activeScene = s_nextScene++;
            s_scenes[s_activeScene] = "";
            s_buildDepth = s_assetDepth = 0;
            s_built.Clear();
            s_destroyNow.Clear();
            s_destroyLater.Clear();
            s_loads.Clear();
            Exceptions.Clear();
            HasQuit = QuitRequested = false;
            AfterUpdate = null;
            TextChanged = null;
            Shown = null;
            Time.Reset();
            InputState.Reset();
            Scheduler.Reset();
            Physics2D.Reset();
            Assets.Reset();
            SceneManager.Reset();
        }

        static Engine()
        {
            s_scenes[DontDestroyOnLoadScene] = DontDestroyOnLoadName;
            s_activeScene = s_nextScene++;
            s_scenes[s_activeScene] = "";
        }

        // ---- registry ----

        internal static int NewObjectScene(out bool isAsset)
        {
            isAsset = s_assetDepth > 0;
            return isAsset ? 0 : s_activeScene;
        }

        internal static void Register(GameObject go)
        {
            if (go.m_isAsset) return;
            s_objects.Add(go);
            if (s_buildDepth > 0) s_built.Add(go);
        }

        /// <summary>The live objects of the loaded scenes (the active scene and DontDestroyOnLoad).</summary>
        internal static IEnumerable<GameObject> SceneObjects(bool includeInactive)
        {
            return s_objects.Where(go => !go.m_destroyed && (includeInactive || go.activeInHierarchy)).ToList();
        }

        /// <summary>The root objects of the loaded scenes, inactive ones included, in creation order.</summary>
        public static IEnumerable<GameObject> Roots()
        {
            return SceneObjects(true).Where(go => go.transform.parent == null);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in SceneObjects(false))
            {
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.GetComponents(type))
                {
                    yield return c;
                }
            }
        }

        internal static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in SceneObjects(false).Where(go => go.transform.parent == null && go.name == parts[0]))
                {
                    Transform found = root.transform.Find(parts[1]);
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            return SceneObjects(false).FirstOrDefault(go => go.name == name);
        }

        internal static Scene SceneOf(int handle)
        {
            s_scenes.TryGetValue(handle, out string name);
            return new Scene(handle, name ?? "", SceneNames.IndexOf(name ?? ""));
        }

        internal static Scene ActiveScene
        {
            get { return SceneOf(s_activeScene); }
        }

        /// <summary>The component types that a component's RequireComponent attributes ask for.</summary>
        internal static IEnumerable<Type> RequiredComponents(Type type)
        {
            return type.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>()
                .Select(r => r.m_Type0).Where(t => t != null && t != typeof(Transform));
        }

        // ---- building scenes and assets: objects wake once all of them exist ----

        internal static void BeginBuild()
        {
            s_buildDepth++;
        }

        internal static void EndBuild()
        {
            if (--s_buildDepth > 0) return;
            List<GameObject> built = s_built.ToList();
            s_built.Clear();
            foreach (GameObject go in built)
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_components.ToList())
                {
                    Wake(c);
                }
            }
            foreach (GameObject go in built.Where(go => go.transform.parent == null && !go.m_destroyed && go.activeInHierarchy))
            {
                Shown?.Invoke(go);
            }
        }

        internal static void BeginAssets()
        {
            s_assetDepth++;
        }

        internal static void EndAssets()
        {
            s_assetDepth--;
        }

        // ---- life cycle ----

        internal static void ComponentAdded(Component component)
        {
            GameObject go = component.m_gameObject;
            if (go.m_isAsset || s_buildDepth > 0 || !go.activeInHierarchy) return;
            Wake(component);
        }

        static void Wake(Component c)
        {
            if (c.m_destroyed || !c.m_gameObject.activeInHierarchy) return;
            if (!c.m_awoken)
            {
                c.m_awoken = true;
                if (c is MonoBehaviour mb) Messages.Send(mb, "Awake");
            }
            Enable(c);
        }

        static void Enable(Component c)
        {
            if (c is Behaviour b && b.enabled && !c.m_enabledCalled && !c.m_destroyed && c.m_gameObject.activeInHierarchy)
            {
                c.m_enabledCalled = true;
                if (c is MonoBehaviour mb) Messages.Send(mb, "OnEnable");
                if (c is Animator animator) animator.Restart();
            }
        }

        static void Disable(Component c)
        {
            if (!c.m_enabledCalled) return;
            c.m_enabledCalled = false;
            if (c is MonoBehaviour mb) Messages.Send(mb, "OnDisable");
            if (c is Collider2D collider) Physics2D.Forget(collider);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.m_isAsset || s_buildDepth > 0) return;
            if (nowActive) Shown?.Invoke(go);
            foreach (GameObject child in Subtree(go, nowActive))
            {
                foreach (Component c in child.m_components.ToList())
                {
                    if (nowActive)
                    {
                        Wake(c);
                    }
                    else
                    {
                        Disable(c);
                        if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
                    }
                }
            }
        }

        // The objects under go whose own active flags are all set, which change state with go.
        static IEnumerable<GameObject> Subtree(GameObject go, bool nowActive)
        {
            if (go != null && (go.m_activeSelf || !nowActive))
            {
                yield return go;
                foreach (Transform child in go.transform.m_children.ToList())
                {
                    if (!child.gameObject.m_activeSelf) continue;
                    foreach (GameObject d in Subtree(child.gameObject, nowActive)) yield return d;
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            GameObject go = behaviour.m_gameObject;
            if (go == null || go.m_isAsset || s_buildDepth > 0 || !go.activeInHierarchy || !behaviour.m_awoken) return;
            if (behaviour.enabled) Enable(behaviour);
            else Disable(behaviour);
        }

        // ---- destroying ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay > 0f) s_destroyLater.Add((obj, Time.time + delay));
            else if (!s_destroyNow.Contains(obj)) s_destroyNow.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    List<GameObject> all = go.Descendants(true).ToList();
                    foreach (GameObject d in all)
                    {
                        foreach (Component c in d.m_components.ToList()) Disable(c);
                    }
                    foreach (GameObject d in all)
                    {
                        foreach (Component c in d.m_components.ToList()) DestroyComponent(c);
                        d.m_destroyed = true;
                        s_objects.Remove(d);
                    }
                    go.transform.m_parent?.m_children.Remove(go.transform);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    Disable(c);
                    DestroyComponent(c);
                    c.m_gameObject?.m_components.Remove(c);
                    break;
                default:
                    obj.m_destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (c.m_awoken) Messages.Send(mb, "OnDestroy");
                Scheduler.StopAll(mb);
                Scheduler.CancelInvoke(mb, null);
            }
            c.m_destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            foreach (Component c in go.m_components) c.m_destroyed = true;
        }

        static void ProcessDestroys()
        {
            foreach (var later in s_destroyLater.Where(d => d.time <= Time.time).ToList())
            {
                s_destroyLater.Remove(later);
                s_destroyNow.Add(later.obj);
            }
            while (s_destroyNow.Count > 0)
            {
                Object obj = s_destroyNow[0];
                s_destroyNow.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        // ---- scenes ----

        internal static void RequestLoad(string scene, AsyncOperation op)
        {
            if (!SceneNames.Contains(scene))
            {
                Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            s_loads.Add((scene, op));
        }

        // Loads take place at the start of a frame, sync ones in the next frame, async ones after a few frames of loading,
        // so the new scene's objects start before its first Update and before coroutines resume, as in Unity.
        static void ProcessLoads()
        {
            foreach (var load in s_loads.ToList())
            {
                if (load.op != null)
                {
                    load.op.m_progress += 0.3f;
                    if (load.op.m_progress < 0.9f) continue;
                }
                s_loads.Remove(load);
                LoadNow(load.scene);
                load.op?.Complete();
            }
        }

        static void LoadNow(string name)
        {
            Scene previous = ActiveScene;
            // What the old scene's OnDestroy makes (a singleton looked up again) is cleaned up with it, as Unity does.
            List<GameObject> roots;
            while ((roots = s_objects.Where(go => go.transform.parent == null && go.m_scene != DontDestroyOnLoadScene).ToList()).Count > 0)
            {
                foreach (GameObject root in roots) DestroyNow(root);
            }
            s_scenes.Remove(s_activeScene);
            s_activeScene = s_nextScene++;
            s_scenes[s_activeScene] = name;

            BeginBuild();
            try
            {
                SceneBuilder?.Invoke(name);
            }
            finally
            {
                EndBuild();
            }
            Scene loaded = ActiveScene;
            SceneManager.RaiseLoaded(previous, loaded);
        }

        // ---- the frame ----

        /// <summary>Runs one frame of 1/60 s of game time.</summary>
        public static void Frame()
        {
            if (HasQuit) return;
            Time.BeginFrame();
            InputState.BeginFrame();

            ProcessLoads();
            StartNew();

            while (Time.NextFixedStep())
            {
                ForEachBehaviour(mb => Messages.Send(mb, "FixedUpdate"), true);
                Physics2D.Step(Time.fixedDeltaTime);
                Scheduler.Resume(typeof(WaitForFixedUpdate));
            }
            Time.EndFixedSteps();

            // Objects made during the fixed steps (in a trigger, say) or the Update start before the next
            // update phase, as in Unity, so within the frame they were made in.
            StartNew();
            ForEachBehaviour(mb => Messages.Send(mb, "Update"), true);
            Scheduler.Resume(null);
            Scheduler.RunInvokes();
            foreach (GameObject go in SceneObjects(false).ToList())
            {
                foreach (Animator animator in go.GetComponents<Animator>()) animator.Advance(Time.deltaTime);
            }
            AfterUpdate?.Invoke();
            StartNew();
            ForEachBehaviour(mb => Messages.Send(mb, "LateUpdate"), true);

            Scheduler.Resume(typeof(WaitForEndOfFrame));
            ProcessDestroys();
            if (QuitRequested) Quit();
        }

        static void StartNew()
        {
            ForEachBehaviour(mb =>
            {
                if (!mb.m_started && mb.m_awoken)
                {
                    mb.m_started = true;
                    Messages.Send(mb, "Start");
                }
            }, false);
        }

        static void ForEachBehaviour(Action<MonoBehaviour> action, bool startedOnly)
        {
            foreach (GameObject go in s_objects.ToList())
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_components.ToList())
                {
                    if (c is MonoBehaviour mb && mb.enabled && !mb.m_destroyed && (!startedOnly || mb.m_started) && go.activeInHierarchy)
                    {
                        action(mb);
                    }
                }
            }
        }

        static void Quit()
        {
            ForEachBehaviour(mb => Messages.Send(mb, "OnApplicationQuit"), false);
            foreach (GameObject root in s_objects.Where(go => go.transform.parent == null).ToList())
            {
                DestroyNow(root);
            }
            HasQuit = true;
        }

        // ---- output ----

        internal static void WriteLog(string line)
        {
            Log.WriteLine(line);
        }

        internal static void NotifyTextChanged(Component text, string value)
        {
            if (text.m_gameObject != null && !text.m_gameObject.m_isAsset && s_buildDepth == 0 && text.m_gameObject.activeInHierarchy)
            {
                TextChanged?.Invoke(text, value);
            }
        }

        /// <summary>The path of an object in its scene, as Transform.Find and GameObject.Find take it.</summary>
        public static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }
    }
}
