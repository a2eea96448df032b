// Stand-in for Behavior Designer's task classes (Task, Action, Conditional, the composites, HasReceivedEvent, the task attributes).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    internal enum AbortType { None, Self, LowerPriority, Both }

    [Serializable]
    public abstract class Task
    {
        [NonSerialized] protected GameObject gameObject;
        [NonSerialized] internal BehaviorTree owner;
        [NonSerialized] internal bool running;
        [NonSerialized] internal bool awoken;

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
        public virtual void OnEnd() { }
        public virtual void OnReset() { }
        public virtual void OnBehaviorComplete() { }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return owner.StartCoroutine(routine);
        }

        internal void SetOwner(BehaviorTree tree)
        {
            owner = tree;
            gameObject = tree.gameObject;
        }

        // One tick: OnStart when the task begins, then its update; OnEnd once it stops running.
        internal TaskStatus Run()
        {
            if (!running)
            {
                running = true;
                OnStart();
            }
            TaskStatus status = Tick();
            if (status != TaskStatus.Running)
            {
                running = false;
                OnEnd();
            }
            return status;
        }

        internal virtual TaskStatus Tick()
        {
            return OnUpdate();
        }

        internal virtual void Abort()
        {
            if (!running)
                return;
            running = false;
            OnEnd();
        }

        internal virtual void Collect(List<Task> all)
        {
            all.Add(this);
        }
    }

    [Serializable]
    public abstract class Action : Task { }

    [Serializable]
    public abstract class Conditional : Task { }

    // Runs its children in order; a child ending with `stopOn` ends the composite with that status.
    [Serializable]
    internal abstract class Composite : Task
    {
        public List<Task> children = new List<Task>();
        public AbortType abortType;
        [NonSerialized] int current;

        internal abstract TaskStatus StopOn { get; }

        public override void OnStart()
        {
            current = 0;
        }

        internal override TaskStatus Tick()
        {
            // Conditional aborts: earlier children marked LowerPriority whose conditions now decide
            // this composite take over from the running child; a Self composite ends when its own do.
            for (int j = 0; j < current && j < children.Count; j++)
            {
                Composite c = children[j] as Composite;
                if (c != null && (c.abortType == AbortType.LowerPriority || c.abortType == AbortType.Both) && c.Conditions() == StopOn)
                {
                    children[current].Abort();
                    current = j;
                    break;
                }
            }
            if (current > 0 && (abortType == AbortType.Self || abortType == AbortType.Both) && Conditions() == StopOn)
            {
                children[current].Abort();
                return StopOn;
            }
            while (current < children.Count)
            {
                TaskStatus status = children[current].Run();
                if (status == TaskStatus.Running || status == StopOn)
                    return status;
                current++;
            }
            return StopOn == TaskStatus.Success ? TaskStatus.Failure : TaskStatus.Success;
        }

        // Re-evaluates the leading conditional children as this composite would combine them
        // (Inactive when it has none); as in Behavior Designer only their OnUpdate runs.
        internal TaskStatus Conditions()
        {
            TaskStatus result = TaskStatus.Inactive;
            foreach (Task child in children)
            {
                if (!(child is Conditional))
                    break;
                result = StopOn == TaskStatus.Success ? TaskStatus.Failure : TaskStatus.Success;
                TaskStatus status = child.OnUpdate();
                if (status == StopOn)
                    return status;
            }
            return result;
        }

        internal override void Abort()
        {
            if (running && current < children.Count)
                children[current].Abort();
            base.Abort();
        }

        internal override void Collect(List<Task> all)
        {
            all.Add(this);
            foreach (Task child in children)
                child.Collect(all);
        }
    }

    [Serializable]
    internal class Sequence : Composite
    {
        internal override TaskStatus StopOn { get { return TaskStatus.Failure; } }
    }

    [Serializable]
    internal class Selector : Composite
    {
        internal override TaskStatus StopOn { get { return TaskStatus.Success; } }
    }

    // Succeeds once the running tree has been sent the event named eventName since this task last ended.
    [Serializable]
    public class HasReceivedEvent : Conditional
    {
        public SharedString eventName = "";
        [NonSerialized] bool received;

        public override void OnAwake() { owner.EventReceived += name => received |= owner.IsRunning && name == eventName.Value; }
        public override TaskStatus OnUpdate() { return received ? TaskStatus.Success : TaskStatus.Failure; }
        public override void OnEnd() { received = false; }
        public override void OnBehaviorComplete() { received = false; }
    }

    /// <summary>
    /// This attribute and the other task attributes below drop the string they are given; in
    /// Behavior Designer each keeps it in a property that its editor reads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TaskCategoryAttribute : Attribute
    {
        public TaskCategoryAttribute(string category) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskDescriptionAttribute : Attribute
    {
        public TaskDescriptionAttribute(string description) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskIconAttribute : Attribute
    {
        public TaskIconAttribute(string iconPath) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class HelpURLAttribute : Attribute
    {
        public HelpURLAttribute(string url) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}
