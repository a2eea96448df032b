/*
 * Decorator that restarts its single child whenever the child reports back, either forever or for
 * runsToPerform runs. Restarting calls SetBehavior(true) on the Repeater itself, whose OnEnter
 * re-enables the child.
 */
using UnityEngine;

namespace AI.BehaviorTree
{
    public class Repeater : Node
    {
        public bool loopInfintly = true;
        public bool untiFailure = false;


        public int runsToPerform = 0;
        public int runCount;

        public override void UpdateNode()
        {

            // In this mode Success and Failure both restart the child, and the Repeater never
            // reports a result itself.
            if (loopInfintly)
            {
                SetBehavior(true);
            }
            else
            {
                // runCount counts the finished runs of the child; after runsToPerform of them it
                // reports Success.
                runCount++;
                // With runsToPerform 3, runs one and two restart the child and run three succeeds;
                // 0 or 1 ends after the first run.
                if (runCount < runsToPerform)
                {
                    SetBehavior(true);
                }
                else if (runCount >= runsToPerform)
                {                    
                    PerformLeaveNode(BH_ReturnCode.Success);
                }
            }  
        }


        public override void OnEnter()
        {
            base.OnEnter();
            ChildNodes[0].SetBehavior(true);
        }

        public override void OnLeave()
        {
            base.OnLeave();
            // Only OnLeave resets the count; a restart goes through OnEnter, so the count carries
            // across runs.
            runCount = 0;
        }
    }

}
