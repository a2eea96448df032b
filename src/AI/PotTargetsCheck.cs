/*
 * Keeps the owning AI's list of potential targets in step with enemy characters around it, as a
 * Sense that pulses a trigger sphere. When enabled, a coroutine switches the sphere on for one
 * physics step at a time, so OnTriggerEnter can add each overlapping Character root whose side
 * differs from the AI's. It then switches the sphere off, waits detectionRate seconds and drops
 * listed targets farther away than radius. The ai reference is set by the base class Start.
 */
using UnityEngine;

namespace AI
{
    public class PotTargetsCheck : Sense
    {
        public SphereCollider sphere;
        public float radius = 300.0f;

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // call the base class Initialize:
            // most useful to setup references
            base.Initialize();
        }

        /// <summary>
        /// Raises the enable event.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            StartCoroutine(CheckCollider());
        }

        /// <summary>
        /// Raises the disable event.
        /// </summary>
        protected override void OnDisable()
        {
            // call the base class OnDisable
            base.OnDisable();

            // make sure, to stop the sense coroutine!
            StopAllCoroutines();
        }

        private System.Collections.IEnumerator CheckCollider()
        {
            // A random start delay of up to 0.8 seconds keeps many AIs enabled in the same frame
            // from pulsing together.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.8f));
            while (true)
            {
                sphere.enabled = true;

                // The sphere stays enabled through one fixed update so the physics step can report
                // overlaps to OnTriggerEnter.
                yield return new WaitForFixedUpdate();

                sphere.enabled = false;

                yield return new WaitForSeconds(detectionRate);

                RemoveTargetFromListToFarAway();
            }
        }

        private System.Collections.IEnumerator CheckForTargets()
        {

            while (true)
            {
                Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius);
                yield return null;
                for (int i = 0; i < hitColliders.Length; i++)
                {
                    Transform root = hitColliders[i].transform.root;
                    if (root.tag == "Character" && root.GetComponent<Character>()._mySide != ai._mySide)
                    {
                        ai.TargetListAdd(root);
                    }
                }

                yield return new WaitForSeconds(detectionRate);
            }

        }

        private void RemoveTargetFromListToFarAway()
        {
            // Iterating from the end means an entry that TargetListRemove takes out of
            // _targetPotList doesn't shift the entries still to be checked.
            for (int i = ai._targetPotList.Count - 1; i >= 0; i--)
            {
                TargetData leaveTarget = ai._targetPotList[i];
                if (Helper.InRangeCheck(ai.transform.position, leaveTarget.transform.position, radius) == false)
                {
                    ai.TargetListRemove(leaveTarget);
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            Transform _root = other.transform.root;
            // Colliders on child parts resolve to their root, so a character with several
            // colliders reaches TargetListAdd once per collider.
            if (_root.tag == "Character" && _root.GetComponent<Character>()._mySide != ai._mySide)
            {
                ai.TargetListAdd(_root);
            }
        }
        private void OnTriggerExit(Collider other)
        {
            // Uses the same test as OnTriggerEnter, so only roots that could have been added are
            // removed.
            Transform _root = other.transform.root;
            if (_root.tag == "Character" && _root.GetComponent<Character>()._mySide != ai._mySide)
            {
                ai.TargetListRemove(_root);
            }
        }
    }
}
