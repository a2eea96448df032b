/*
 * Leaf that turns the AI through a list of directions: Behave passes each entry of vectorsRelative
 * in turn to the controller's RotateInLocalDirection, waits for it to finish, then succeeds. Awake
 * prepares eight horizontal probe directions for CheckForWall, which raycasts for nearby static
 * geometry and records hit distances per direction in dirDict.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace AI
{
    public class Rotate : AIControllerLeaf
    {

        public float distanceWallCheck = 2f;
        public float rotationSpeed = 70f, waitTimeAfterRot = 2;
        public bool debug = false;
        public Vector3[] vectorsRelative;


        Vector3 rayDirection;
        /// <summary>
        /// Ray origins sit one unit above ai.transform.position.
        /// </summary>
        Vector3 rayOffset = new Vector3(0, 1, 0);

        Vector3[] wallCheckDIRs = new Vector3[8];
        /// <summary>
        /// Maps each probe direction to the last hit distance CheckForWall recorded; 0 means no hit
        /// has been recorded for that direction.
        /// </summary>
        Dictionary<Vector3, float> dirDict = new Dictionary<Vector3, float>();
        /// <summary>
        /// Set at the end of Awake; OnDrawGizmos can run in the editor before Awake has set
        /// myTransform, so it checks this flag first.
        /// </summary>
        bool initialized = false;
        Vector3 tempVec = Vector3.zero;

        List<Vector3> listNoHit = new List<Vector3>();
        List<Vector3> listHit = new List<Vector3>();

        protected override void Awake()
        {
            base.Awake();

            fillWallChecks();
           

            initialized = true;
        }

        public override IEnumerator Behave()
        {
            Vector3 check = CheckForWall();

            check = Vector3.zero;

            if (check != Vector3.zero)
            {


                yield return StartCoroutine(ai.RotateInWorldDirection(check, rotationSpeed, waitTimeAfterRot));
                Vector3 RotdirR = myTransform.position + myTransform.TransformDirection(Vector3.right);
                Vector3 RotdirL = myTransform.position + myTransform.TransformDirection(-Vector3.forward);

                yield return StartCoroutine(ai.RotateDegrees(60, rotationSpeed, 1));
                yield return StartCoroutine(ai.RotateDegrees(120, -rotationSpeed, 1));
            }
            else
            {
                // Each entry is awaited before the next, with one extra frame between them; an
                // empty array goes straight to Success.
                foreach (var item in vectorsRelative)
                {
                    yield return StartCoroutine(ai.RotateInLocalDirection(item, rotationSpeed, waitTimeAfterRot));
                    yield return null;
                }
            }


            Debug.Log("ENDROTATING");
            PerformLeaveNode(BehaviorTree.BH_ReturnCode.Success);
            yield return null;

        }

        /// <summary>
        /// Scans the probes in array order and returns at the first static hit, not the nearest
        /// one; a non-static collider in front blocks that direction. Example: with the AI at the
        /// origin and a wall 1.5 units along +z, the hit is at (0, 1, 1.5) with normal (0, 0, -1).
        /// dirDict[forward] becomes about 1.8, and the result is (0, 1, -18.5).
        /// </summary>
        Vector3 CheckForWall()
        {
            RaycastHit hit;
            foreach (var item in wallCheckDIRs)
            {
                if (Physics.Raycast(ai.transform.position + rayOffset, item, out hit, distanceWallCheck))
                {
                    if (hit.transform.gameObject.isStatic)
                    {
                        Debug.DrawLine(hit.point, hit.point + (hit.normal * 3), Color.blue, 6);                        

                        dirDict[item] = Vector3.Distance(ai.transform.position,hit.point);
                        return (hit.normal * 20) + hit.point;
                    }
                }
            }

            return Vector3.zero;
        }

        Vector3 FindLookDirection()
        {
            listHit.Clear();
            listNoHit.Clear();
            foreach (var item in dirDict)
            {
                if (dirDict[item.Key] == 0)
                {
                    listNoHit.Add(item.Key);
                }
                else
                {
                    listHit.Add(item.Key);
                }
            }

            if (listNoHit.Count > 0)
            {
                int count = listNoHit.Count;
                int counter = 0;
                foreach (var item in listNoHit)
                {
                    counter++;
                    if (counter == count / 2)
                    {   
                        return item;                        
                    }
                }
            }
            else
            {
                
            }


            return Vector3.zero;

        }

        /// <summary>
        /// Four axes and four normalized diagonals on the horizontal plane; dirDict.Add throws on a
        /// repeated key, so this runs only once, from Awake.
        /// </summary>
        void fillWallChecks()
        {
            wallCheckDIRs[0] = Vector3.forward;
            wallCheckDIRs[1] = (Vector3.forward + Vector3.right).normalized;
            wallCheckDIRs[2] = (Vector3.forward + Vector3.left).normalized;
            wallCheckDIRs[3] = Vector3.right;
            wallCheckDIRs[4] = Vector3.left;
            wallCheckDIRs[5] = Vector3.back;
            wallCheckDIRs[6] = (Vector3.back + Vector3.right).normalized;
            wallCheckDIRs[7] = (Vector3.back + Vector3.left).normalized;
            foreach (var item in wallCheckDIRs)
            {
                dirDict.Add(item, 0);
            }
        }

        void ResetDistance()
        {
            foreach (var item in dirDict)
            {
                dirDict[item.Key] = 0;
            }
        }

        /// <summary>
        /// With debug set, draws each probe ray at full length in black for 0.2 seconds.
        /// </summary>
        void OnDrawGizmos()
        {
            if (debug)
            {
                foreach (var item in wallCheckDIRs)
                {
                    if (initialized)
                    {
                        Debug.DrawLine(myTransform.position + rayOffset, myTransform.position + rayOffset + (item * distanceWallCheck), Color.black, 0.2f);
                    }
                }
            }

        }
    }
}
