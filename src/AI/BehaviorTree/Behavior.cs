/*
 * Base MonoBehaviour for behavior-tree nodes, each on its own GameObject below its parent node's
 * object. SetBehavior(true) activates a node and runs OnEnter, which marks it Running and starts
 * Behave. A finished node calls PerformLeaveNode, which stores its code and calls the parent's
 * UpdateNode so the parent can react.
 */
using UnityEngine;
using System.Collections;

namespace AI.BehaviorTree
{
    public abstract class Behavior : MonoBehaviour
    {
        public BH_ReturnCode ReturnCode = BH_ReturnCode.Inactive;

        protected BehaviorReturn BehaviorReturnFunction;
        protected Transform myTransform;
        protected Behavior parentNode;

        protected virtual void Awake()
        {
            //initialise values
            myTransform = transform;
            //get parent
            if (myTransform.parent != null)
            {
                // Left null when the object has no parent or the parent has no Behavior;
                // UpdateNode and PerformLeaveNode need it set.
                parentNode = myTransform.parent.GetComponent<Behavior>();
            }
        }

        protected virtual void Start()
        {

        }

        public virtual void UpdateNode()
        {
            parentNode.UpdateNode();
        }

        public virtual IEnumerator Behave()
        {
            yield return null;
        }

        /// <summary>
        /// StartCoroutine runs Behave up to its first yield at once, so a leaf that decides
        /// immediately reports to its parent before OnEnter returns.
        /// </summary>
        public virtual void OnEnter()
        {
            ReturnCode = BH_ReturnCode.Running;
            StartCoroutine(Behave());
        }

        public virtual void OnLeave()
        {
            ReturnCode = BH_ReturnCode.Inactive;
            StopAllCoroutines();
        }

        public virtual void SetBehavior(bool set)
        {
            // Activation must come before OnEnter, since Unity cannot start a coroutine on an
            // inactive GameObject.
            gameObject.SetActive(set);
            enabled = set;
            if (set)
            {
                OnEnter();
            }            
            else
            {
                OnLeave();
            }
        }

        protected virtual void PerformLeaveNode(BH_ReturnCode returnCode)
        {
            StopAllCoroutines();
            ReturnCode = returnCode;
            parentNode.UpdateNode();
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
            StopAllCoroutines();
        }
    }
}
