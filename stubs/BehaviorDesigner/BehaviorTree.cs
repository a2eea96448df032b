// Stand-in for Behavior Designer's BehaviorTree component: holds a task tree and its variables and ticks it every frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>
    /// Disabling here always stops the tree and ends its running tasks; Behavior Designer can pause
    /// it instead when its pauseWhenDisabled option is set.
    /// </summary>
    public class BehaviorTree : MonoBehaviour
    {
        internal Task RootTask;
        internal List<SharedVariable> Variables = new List<SharedVariable>();
        internal bool startWhenEnabled = true;
        internal bool restartWhenComplete = true;
        [NonSerialized] bool running;
        [NonSerialized] bool started;
        [field: NonSerialized] internal event Action<string> EventReceived;

        internal bool IsRunning { get { return running; } }

        public SharedVariable GetVariable(string name)
        {
            foreach (SharedVariable variable in Variables)
                if (variable != null && variable.Name == name)
                    return variable;
            return null;
        }

        public void SendEvent(string name)
        {
            if (EventReceived != null)
                EventReceived(name);
        }

        public void Start()
        {
            started = true;
            if (startWhenEnabled)
                EnableBehavior();
        }

        void OnEnable()
        {
            if (started && startWhenEnabled)
                EnableBehavior();
        }

        void OnDisable()
        {
            DisableBehavior();
        }

        internal void EnableBehavior()
        {
            if (running || RootTask == null)
                return;
            List<Task> tasks = new List<Task>();
            RootTask.Collect(tasks);
            foreach (Task task in tasks)
                Bind(task);
            running = true;
            foreach (Task task in tasks)
            {
                if (!task.awoken)
                {
                    task.awoken = true;
                    task.OnAwake();
                }
            }
        }

        public void DisableBehavior()
        {
            if (!running)
                return;
            running = false;
            RootTask.Abort();
            List<Task> tasks = new List<Task>();
            RootTask.Collect(tasks);
            foreach (Task task in tasks)
                task.OnBehaviorComplete();
        }

        void Update()
        {
            if (!running)
                return;
            TaskStatus status = RootTask.Run();
            // A finished tree that does not restart just stops; OnBehaviorComplete is not called,
            // unlike Behavior Designer, which disables the behavior and calls it.
            if (status != TaskStatus.Running && !restartWhenComplete)
                running = false;
        }

        // Gives the task its owner and points its named shared variables at the tree's variables
        // of that name; unset ones get a fresh variable of their own.
        void Bind(Task task)
        {
            task.SetOwner(this);
            for (Type type = task.GetType(); type != typeof(Task); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(SharedVariable).IsAssignableFrom(field.FieldType))
                        continue;
                    SharedVariable value = (SharedVariable)field.GetValue(task);
                    SharedVariable named = value == null || string.IsNullOrEmpty(value.Name) ? null : GetVariable(value.Name);
                    if (named != null && field.FieldType.IsInstanceOfType(named))
                        field.SetValue(task, named);
                    else if (value == null && !field.FieldType.IsAbstract)
                        field.SetValue(task, Activator.CreateInstance(field.FieldType));
                }
            }
        }
    }
}
