// Stand-in for Unity's Animator (engine not available here): parameters, and named states of given lengths entered by triggers or parameter values, with their behaviours and animation events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    public struct AnimatorStateInfo
    {
        internal string name;
        internal float normalizedTime;
        public float length { get; internal set; }

        public bool IsName(string name) { return this.name != null && (name == this.name || name == "Base Layer." + this.name); }
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        internal StateMachineBehaviour Copy() { return (StateMachineBehaviour)MemberwiseClone(); }
    }

    // Prefab data: an animation event, sent to the methods of that name on the Animator's GameObject.
    [Serializable]
    internal class AnimationEventData
    {
        public string function;
        public float time;
        public object argument;

        public AnimationEventData(string function, float time, object argument = null)
        {
            this.function = function;
            this.time = time;
            this.argument = argument;
        }
    }

    [Serializable]
    internal class AnimatorStateData
    {
        public string name, trigger, parameter;
        public object value;
        public float length;
        public List<AnimationEventData> events = new List<AnimationEventData>();
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public bool Loops { get { return trigger == null; } }
    }

    public sealed class Animator : Behaviour
    {
        List<AnimatorStateData> states = new List<AnimatorStateData>();
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] Dictionary<AnimatorStateData, List<StateMachineBehaviour>> live = new Dictionary<AnimatorStateData, List<StateMachineBehaviour>>();
        [NonSerialized] AnimatorStateData current, next;
        [NonSerialized] float time;
        [NonSerialized] int framesInState;

        /// <summary>
        /// Only stored: Tick never reads it, so every mode animates as AlwaysAnimate does in Unity.
        /// </summary>
        public AnimatorCullingMode cullingMode { get; set; }

        // The start's data. A state without trigger is the default one and loops; a trigger state plays once.
        internal void AddState(string name, float length, string trigger = null, params AnimationEventData[] events)
        {
            states.Add(new AnimatorStateData { name = name, length = length, trigger = trigger, events = new List<AnimationEventData>(events) });
        }

        // A looping state held while parameter (bool or int) has value.
        internal void AddStateWhen(string name, float length, string parameter, object value, params AnimationEventData[] events)
        {
            states.Add(new AnimatorStateData { name = name, length = length, parameter = parameter, value = value, events = new List<AnimationEventData>(events) });
        }

        internal void AddBehaviour(string state, StateMachineBehaviour behaviour) { states.Find(s => s.name == state).behaviours.Add(behaviour); }

        /// <summary>
        /// Unknown names are created on set and read as false or 0 with no message, where Unity
        /// warns that the parameter does not exist.
        /// </summary>
        public bool GetBool(string name) { bool b; return bools.TryGetValue(name, out b) && b; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetTrigger(string name) { bools[name] = true; }
        public int GetInteger(string name) { int i; return ints.TryGetValue(name, out i) ? i : 0; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0f; }
        public void SetFloat(string name, float value) { floats[name] = value; }

        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float f = GetFloat(name);
            floats[name] = f + (value - f) * (deltaTime / (dampTime + deltaTime));
        }

        /// <summary>
        /// Transitions take no time here: this is true only until the next Tick after a state is
        /// entered, while Unity keeps it true for the transition's set duration.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return current != null && framesInState == 0; }
        /// <summary>
        /// Gives the entered state only while the old state's OnStateExit behaviours run; at any
        /// other time it gives an empty info whose IsName is false for every name, where Unity
        /// reports the destination state throughout a transition.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return Info(next); }
        internal AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(current); }

        AnimatorStateInfo Info(AnimatorStateData s)
        {
            if (s == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo { name = s.name, length = s.length, normalizedTime = s.length > 0f ? time / s.length : 0f };
        }

        bool Holds(AnimatorStateData s)
        {
            if (s.value is bool) return GetBool(s.parameter) == (bool)s.value;
            return s.value is int && GetInteger(s.parameter) == (int)s.value;
        }

        // Each frame: a set trigger wins, a finished one-shot state ends, otherwise the parameters pick the state.
        // One-shot states are entered from the idle state, so a trigger set while one plays waits until it has ended.
        internal void Tick()
        {
            framesInState++;
            bool busy = current != null && !current.Loops && time < current.length;
            AnimatorStateData to = busy ? null : states.Find(s => s.trigger != null && GetBool(s.trigger));
            if (to != null)
            {
                bools[to.trigger] = false;
                Enter(to);
            }
            else if (current == null || current.Loops || time >= current.length)
            {
                to = states.Find(s => s.parameter != null && Holds(s)) ?? states.Find(s => s.trigger == null && s.parameter == null);
                if (to != current || (current != null && !current.Loops)) Enter(to);
            }
            if (current == null) return;
            float before = time;
            time += Time.deltaTime;
            AnimatorStateData playing = current;
            foreach (AnimationEventData e in playing.events)
            {
                if (!playing.Loops)
                {
                    if (e.time >= before && (e.time < time || (time >= playing.length && e.time <= playing.length))) Fire(playing, e);
                    continue;
                }
                if (playing.length <= 0f) continue;
                for (float at = e.time + (float)Math.Ceiling((before - e.time) / playing.length) * playing.length; at < time; at += playing.length)
                    Fire(playing, e);
            }
        }

        void Enter(AnimatorStateData s)
        {
            AnimatorStateData old = current;
            next = s;
            if (old != null)
                foreach (StateMachineBehaviour b in Behaviours(old)) Call(() => b.OnStateExit(this, Info(old), 0));
            next = null;
            current = s;
            time = 0f;
            framesInState = 0;
            if (s != null)
                foreach (StateMachineBehaviour b in Behaviours(s)) Call(() => b.OnStateEnter(this, Info(s), 0));
        }

        // Each Animator runs its own copies of the controller's behaviours, as in Unity.
        List<StateMachineBehaviour> Behaviours(AnimatorStateData s)
        {
            List<StateMachineBehaviour> list;
            if (!live.TryGetValue(s, out list)) live[s] = list = s.behaviours.ConvertAll(b => b.Copy());
            return list;
        }

        static void Call(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        void Fire(AnimatorStateData s, AnimationEventData e)
        {
            bool got = e.argument != null && Physics.SendAll(this, e.function, e.argument);
            if (!got && !Physics.SendAll(this, e.function))
                Debug.LogError("AnimationEvent '" + e.function + "' on animation '" + s.name + "' has no receiver! Are you missing a component?");
        }
    }
}
