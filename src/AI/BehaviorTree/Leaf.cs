/*
 * Behavior subclass adding no members; leaf node types derive from it.
 */
using UnityEngine;

namespace AI.BehaviorTree
{
    public class Leaf : Behavior
    {

       
    }

}
