// Stand-in for FinalIK's demo Recoil script with the members this project added (FireNET, weaponPos, SetWeaponHolderParent).
using System;
using UnityEngine;

namespace RootMotion.FinalIK.Demos
{
    public class Recoil : MonoBehaviour
    {
        public Transform weaponPos;
        internal Transform weaponHolder;
        [NonSerialized] internal float lastMagnitude;
        [NonSerialized] internal float lastFireTime = -1f;

        // One client here, so the networked fire is the local kick (no bones are bent: it is kept).
        public void FireNET(float magnitude)
        {
            lastMagnitude = magnitude;
            lastFireTime = Time.time;
        }

        // Moves the weapon holder under the given transform, keeping its local pose.
        public void SetWeaponHolderParent(Transform parent)
        {
            weaponHolder.SetParent(parent, false);
        }
    }
}
