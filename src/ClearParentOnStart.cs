/*
 * Detaches this object to the scene root in Start, keeping its world position; Update does
 * nothing.
 */
using UnityEngine;

public class ClearParentOnStart : MonoBehaviour 
{
    void Start ()
    {
        transform.parent = null;
    }
	
    void Update ()
    {
    }
}
