using UnityEngine;
using System.Collections;

namespace AI.BehaviorTree
{
    /// <summary>
    /// Waits `time` seconds, then reports with the configured code shouldReturn.
    /// </summary>
    public class Test : Leaf
    {
        public BH_ReturnCode shouldReturn = BH_ReturnCode.Success;
        public float time = 2f;

        public override IEnumerator Behave()
        {
            float t = 0;
            while(t < time)
            {
                t += Time.deltaTime;
                yield return null;
            }
            ReturnCode = shouldReturn;
            UpdateNode();
        }
    }
}
