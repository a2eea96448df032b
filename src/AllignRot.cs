using UnityEngine;

// Alignment marker on a weapon: the standard one is where bullets start; its graphics only show in debug.
public class AllignRot : MonoBehaviour
{
    public bool isStandard;
    public Transform grpahics;
}
