// Stand-in for Unity's Component, Behaviour and MonoBehaviour (engine not available here): lookups, enabled, messages, coroutines.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tf; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        /// <summary>
        /// This is internal, so game code cannot call it, unlike Unity, where
        /// Component.GetComponents is public.
        /// </summary>
        internal T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        internal bool awoken;
        internal bool live;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                go.Refresh(false);
            }
        }

        // Awake once when first active, then OnEnable/OnDisable as (active && enabled) changes.
        internal void Refresh(bool active)
        {
            if (destroyed) return;
            if (!active)
            {
                Shut();
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Engine.Message(this, "Awake");
                if (destroyed || !go.activeInHierarchy) return;
            }
            if (isEnabled && !live)
            {
                live = true;
                Engine.Message(this, "OnEnable");
            }
            else if (!isEnabled && live)
            {
                live = false;
                Engine.Message(this, "OnDisable");
            }
        }

        // The object went inactive or is destroyed: OnDisable, and its coroutines end.
        internal void Shut()
        {
            if (live)
            {
                live = false;
                Engine.Message(this, "OnDisable");
            }
            Engine.StopCoroutines(this, null);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null, true); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object[] args = value == null ? new object[0] : new[] { value };
            MethodInfo m = Engine.FindMethod(GetType(), methodName, args.Length);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName, true);
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.method == methodName); }

        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal object wait;
        internal int frame;
        internal int phase;
        internal double until;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        /// <summary>
        /// The delay is measured on the engine's frame clock, at 0.02 seconds a frame with no time
        /// scale. The wait ends at the first frame boundary at or past the delay, not on Unity's
        /// scaled game time.
        /// </summary>
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    internal interface IEngineWait
    {
        bool IsDone { get; }
    }
}
