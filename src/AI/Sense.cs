using System.Collections;
using UnityEngine;

namespace AI
{
    /// <summary>
    /// Base for AI senses; ai is looked up on the root object in Start, so it is still null during
    /// the first OnEnable.
    /// </summary>
    public class Sense : MonoBehaviour
    {
        public bool bDebug = true;
        public float detectionRate = 1.0f;
        protected AIController ai;

        /// <summary>
        /// The job which holds the corountine method.
        /// </summary>
        public Job job { get; set; }

        protected virtual void Initialize() { }

        // Use this for initialization
        protected virtual void Start()
        {
            ai = transform.root.GetComponent<AIController>();
            Initialize();
        }

        /// <summary>
        /// Used by the job class Make Method to
        /// create an sequential interval procedure
        /// </summary>
        public virtual IEnumerator Do()
        {
            yield return null;
        }

        /// <summary>
        /// Turns the coroutine 'on' and creates a
        /// new job.
        /// </summary>
        protected virtual void OnEnable()
        {
            // Each enable creates a new job for Do, and OnDisable kills it, so the two calls must
            // stay paired.
            job = Job.make(this.Do());
        }

        /// <summary>
        /// Stops the sense check for pausiing 'KillJob'
        /// </summary>
        protected virtual void OnDisable()
        {
            job.kill();
        }
    }
}
