/*
 * Leaf that sends the AI to the nearest area GetCatpurebleAreasFromEnemy returns for its side, and
 * fails at once when none is offered. Once its side owns the area, it records the area if the AI
 * is within 15 units, then looks diagonally right and left before succeeding. Arrival and
 * ownership are polled once per second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AI.BehaviorTree;

namespace AI
{
    public class CapturePoints : AIControllerLeaf
    {
        bool targetReached = false;
        Vector3 debugPos;
        GamemodeObj gmObj;
        protected override void Start()
        {
            gmObj = GamemodeManager.CurrentGamemode as GamemodeObj;
            base.Start();
        }
        public override IEnumerator Behave()
        {
            GamemodeObj gamemodObj = GamemodeManager.CurrentGamemode as GamemodeObj;

            yield return null;


            Debug.Log("CAPTUREPOINTS STARTED");


            CaptureArea[] cas = gamemodObj.GetCatpurebleAreasFromEnemy(ai._mySide).ToArray();
            if (cas.Length <= 0 )
            {
                PerformLeaveNode(BH_ReturnCode.Failure);
                yield break;
            }

            CaptureArea ca = FindNeareastCaptureArea(cas, ai.transform);
            // insideUnitSphere times 5 with y zeroed gives a horizontal offset of at most 5 units
            // around the area's centre.
            Vector3 randomVec = Random.insideUnitSphere * 5;
            randomVec.y = 0;
            debugPos = ca.transform.position;
            // If the area already belongs to this side, no movement starts and the loop below
            // exits after its first one-second wait.
            if (ca.ownedBy != ai._mySide)
            {
                ai.MovementStart((ca.transform.position + randomVec));
                Debug.Log("CA IS NOT MY SIDE!!!");
            }
            targetReached = false;
            yield return null;

            while (!targetReached)
            {
                targetReached = ai.MovmentCheckTargetReached(2);
                yield return new WaitForSeconds(1);
                if(ca.ownedBy == ai._mySide)
                {
                    break;
                }
            }
            ai.MovementStop();
            // There is no timeout here, so the node stays Running until this side owns the area.
            while(ca.ownedBy != ai._mySide)
            {                
                yield return new WaitForSeconds(1);
            }
            // Ownership is already certain at this point, so only the 15-unit distance decides
            // whether lastCapturedArea is set.
            if(ca.ownedBy == ai._mySide && Vector3.Distance(ai.transform.position, ca.transform.position) < 15)
            {
                ai.Brain.lastCapturedArea = ca;
            }

            Debug.Log("calc points");

            yield return null;
            // These are points diagonally ahead-right and ahead-left of this node's transform;
            // both rotations are awaited in turn.
            Vector3 RotdirR = myTransform.position + myTransform.TransformDirection(Vector3.forward + Vector3.right);
            Vector3 RotdirL = myTransform.position + myTransform.TransformDirection(Vector3.forward - Vector3.right);

            yield return ai.StartCoroutine(ai.RotateInWorldDirection(RotdirR, 50 , .5f));
            yield return ai.StartCoroutine(ai.RotateInWorldDirection(RotdirL, 50, 0.5f));


            PerformLeaveNode(BH_ReturnCode.Success);

        }
        /// <summary>
        /// Marks the last chosen area, raised one unit, while the object is selected in the editor.
        /// </summary>
        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.red;

            Gizmos.DrawWireSphere(debugPos + new Vector3(0, 1), 1);

        }

        /// <summary>
        /// Keeps the smallest squared distance and skips null entries. Because of &lt;=, the later
        /// of two equally near areas wins, and null comes back when no entry is non-null.
        /// </summary>
        CaptureArea FindNeareastCaptureArea(CaptureArea[] captureAreas, Transform from)
        {
            float closestDist = Mathf.Infinity;
            CaptureArea closest = null;
            foreach (var item in captureAreas)
            {
                if(item == null)
                {
                    continue;
                }
                float dist = (item.myTransform.position - from.position).sqrMagnitude;
                if (dist <= closestDist)
                {
                    closestDist = dist;
                    closest = item;
                }              

            }

            return closest;
        }
    }
}
