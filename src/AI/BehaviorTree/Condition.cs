using UnityEngine;
using System.Collections;

namespace AI.BehaviorTree
{
    public class Condition : Leaf
    { 
        protected BH_ReturnCode startReturnCode;

        protected override void Awake()
        {
            base.Awake();         
        }

        /// <summary>
        /// Waits until something else changes ReturnCode from Running and then reports that value.
        /// </summary>
        public override IEnumerator Behave()
        {
            while(ReturnCode == BH_ReturnCode.Running)
            {
                yield return null;
            }
            UpdateNode();

        }

        protected virtual void ConditionCheck()
        {
        }
    }
}
