// The stand-in engine's own control surface (not Unity API): frame loop, messages, coroutines, scenes and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Frame advances the clock by exactly this step and runs FixedUpdate once, unlike
        /// Unity, where the number of fixed steps per frame follows real elapsed time.
        /// </summary>
        internal const float FrameStep = 0.02f;

        // Where a frame is: a coroutine resumes at the first later point of the phase its yield waits for.
        const int Between = 0, Starting = 1, Fixed = 2, FixedWait = 3, Updating = 4, Routines = 5, Late = 6, Gui = 7, EndOfFrame = 8, Ending = 9;

        internal static int frame;
        internal static int levelFrame;
        internal static int phase;
        internal static string levelName = "";
        internal static List<GameObject> building;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly List<Action> sceneBuilders = new List<Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string pendingLevel;

        public static bool QuitRequested { get; private set; }

        internal static event Action OnReset;
        internal static event Action BeforeUpdate;
        internal static event Action AfterFixedUpdate;

        internal static double Now { get { return frame * (double)FrameStep; } }

        public static void Reset()
        {
            foreach (GameObject go in objects) Kill(go);
            foreach (GameObject go in prefabs.Values) if (go != null) Kill(go.transform.root.gameObject);
            objects.Clear();
            coroutines.Clear();
            doomed.Clear();
            sceneNames.Clear();
            sceneBuilders.Clear();
            prefabBuilders.Clear();
            prefabs.Clear();
            pendingLevel = null;
            building = null;
            levelName = "";
            frame = levelFrame = phase = 0;
            QuitRequested = false;
            Input.Clear();
            PlayerPrefs.Unload();
            Screen.fullScreen = true;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            OnReset?.Invoke();
        }

        static void Kill(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) Kill(child.gameObject);
        }

        public static void RegisterScene(string name, Action build)
        {
            sceneNames.Add(name);
            sceneBuilders.Add(build);
        }

        public static void RegisterPrefab(string name, Func<GameObject> build) { prefabBuilders[name] = build; }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        public static void Seconds(float s) { Frames((int)Math.Ceiling(s / FrameStep - 1e-4)); }

        public static void Frame()
        {
            Input.BeginFrame();
            phase = Starting;
            Each(null);
            phase = Fixed;
            Each("FixedUpdate");
            Safe(AfterFixedUpdate);
            Resume(FixedWait);
            phase = Updating;
            Safe(BeforeUpdate);
            Each("Update");
            Resume(Routines);
            phase = Late;
            Each("LateUpdate");
            phase = Gui;
            // OnGUI runs once per frame here, while Unity may call it several times a frame, once
            // per GUI event.
            Each("OnGUI");
            Resume(EndOfFrame);
            phase = Ending;
            foreach (KeyValuePair<Object, double> d in doomed.ToArray())
            {
                if (d.Value > Now + 1e-6) continue;
                doomed.Remove(d);
                DestroyNow(d.Key);
            }
            if (pendingLevel != null) Load();
            frame++;
            phase = Between;
        }

        static void Safe(Action handlers)
        {
            if (handlers == null) return;
            foreach (Action a in handlers.GetInvocationList())
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // Sends a frame message (null: only Start) to every live behaviour, Start first if it has not run.
        static void Each(string method)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || !mb.live || mb.destroyed) continue;
                    if (!mb.started)
                    {
                        mb.started = true;
                        Send(mb, "Start");
                        if (!mb.live) continue;
                    }
                    if (method != null) Send(mb, method);
                }
            }
        }

        internal static void Broadcast(string method, params object[] args)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.live) Send(mb, method, args);
            }
        }

        internal static void Message(Behaviour b, string method)
        {
            if (b is MonoBehaviour) Send(b, method);
        }

        internal static bool Send(Component target, string method, params object[] args)
        {
            args = args ?? new object[0];
            MethodInfo m = FindMethod(target.GetType(), method, args.Length);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, null, false);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        // A message by name as Unity finds it: any visibility, the most derived class first.
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name, argCount), out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[(type, name, argCount)] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method, bool checkActive)
        {
            if (routine == null) return null;
            if (checkActive && !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, method = method };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (co.done) return;
                if (!more)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    foreach (Coroutine waiting in coroutines.ToArray())
                        if (waiting.wait == co && !waiting.done) Step(waiting);
                    return;
                }
                object y = co.routine.Current;
                if (y is IEnumerator nested) y = StartCoroutine(co.owner, nested, null, false);
                if (y is Coroutine child && child.done) continue;
                co.wait = y;
                co.frame = phase == Between ? frame - 1 : frame;
                co.phase = phase;
                if (y is WaitForSeconds w) co.until = Now + w.seconds;
                return;
            }
        }

        static void Resume(int at)
        {
            phase = at;
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.wait is Coroutine) continue;
                int wants = co.wait is WaitForFixedUpdate ? FixedWait : co.wait is WaitForEndOfFrame ? EndOfFrame : Routines;
                if (wants != at || (co.frame == frame && co.phase >= at)) continue;
                if (at == Routines && co.frame == frame) continue;
                if (co.wait is WaitForSeconds && Now + 1e-6 < co.until) continue;
                if (co.wait is IEngineWait ew && !ew.IsDone) continue;
                Step(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner != owner || (which != null && !which(co))) continue;
                co.done = true;
                coroutines.Remove(co);
            }
        }

        internal static void StopCoroutines(Behaviour owner, Predicate<Coroutine> which)
        {
            if (owner is MonoBehaviour mb) StopCoroutines(mb, which);
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building != null) building.Add(go);
        }

        internal static List<GameObject> Objects() { return new List<GameObject>(objects); }

        internal static List<Component> FindAll(Type type, bool firstOnly)
        {
            List<Component> found = new List<Component>();
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (!type.IsInstanceOfType(c)) continue;
                    found.Add(c);
                    if (firstOnly) return found;
                }
            }
            return found;
        }

        static List<GameObject> Build(Action build)
        {
            List<GameObject> saved = building;
            building = new List<GameObject>();
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            List<GameObject> made = building;
            building = saved;
            return made;
        }

        internal static GameObject Prefab(string name)
        {
            GameObject root;
            if (prefabs.TryGetValue(name, out root)) return root;
            Func<GameObject> build;
            if (!prefabBuilders.TryGetValue(name, out build)) return null;
            List<GameObject> made = Build(() => root = build());
            foreach (GameObject go in made) go.asset = true;
            objects.RemoveAll(go => go.asset);
            prefabs[name] = root;
            return root;
        }

        internal static void QueueDestroy(Object obj, float delay) { doomed.Add(new KeyValuePair<Object, double>(obj, Now + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            Component comp = obj as Component;
            if (comp is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy its GameObject instead.");
                return;
            }
            List<Component> parts = new List<Component>();
            if (comp != null) parts.Add(comp);
            else ((GameObject)obj).Collect(typeof(Component), true, true, false).ForEach(parts.Add);
            foreach (Component c in parts)
                if (c is Behaviour b) b.Shut();
            foreach (Component c in parts)
                if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
            foreach (Component c in parts)
            {
                c.destroyed = true;
                if (comp != null) c.go.components.Remove(c);
                else c.go.destroyed = true;
            }
            if (comp == null)
            {
                ((GameObject)obj).transform.Detach();
                objects.RemoveAll(go => go.destroyed);
            }
        }

        internal static bool CanLoad(string name) { return sceneNames.Contains(name); }

        internal static void RequestLoad(string name) { pendingLevel = name; }

        // Everything not kept goes, the scene's builder makes the new objects, they wake, then OnLevelWasLoaded
        // (not for the first scene, which Unity loads at start-up without that message).
        static void Load()
        {
            bool first = levelName == "";
            string name = pendingLevel;
            pendingLevel = null;
            int index = sceneNames.IndexOf(name);
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT == null && !go.keep) DestroyNow(go);
            levelName = name;
            levelFrame = frame + 1;
            foreach (GameObject go in Build(sceneBuilders[index])) go.Refresh(false);
            if (!first) Broadcast("OnLevelWasLoaded", index);
        }

        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            // Only the flag is set and OnApplicationQuit is sent to live behaviours. The frame
            // loop does not stop, and objects get no OnDisable or OnDestroy as they would when
            // Unity quits.
            Broadcast("OnApplicationQuit");
        }
    }
}
