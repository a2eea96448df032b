/*
 * Leaf base that, in Awake, caches the AIController on the root object of this node's hierarchy
 * for subclasses to use.
 */
using UnityEngine;
using AI.BehaviorTree;

namespace AI
{
    public class AIControllerLeaf : Leaf
    {
        protected AIController ai;

        protected override void Awake()
        {
            base.Awake();
            ai = myTransform.root.GetComponent<AIController>();
        }

    }
}
