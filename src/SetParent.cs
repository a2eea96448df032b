/*
 * In Awake, reparents this object under an object found by name: below searchIn if set, otherwise
 * below the hierarchy root, or below the current parent when searchFromParent is true.
 */
using UnityEngine;

public class SetParent : MonoBehaviour 
{
    public bool searchFromParent = false;
    public string GOName;
    public GameObject searchIn;

    void Awake ()
    {
        if(searchIn != null)
        {
            // GetChildGameObject returns null when the name isn't found, so the name must exist in
            // the searched hierarchy.
            transform.parent = Helper.GetChildGameObject(searchIn, GOName).transform;
        }
        else if(!searchFromParent)
        {
            transform.parent = Helper.GetChildGameObject(transform.root.gameObject, GOName).transform;
        }
       
        else
        {
            transform.parent = Helper.GetChildGameObject(transform.parent.gameObject, GOName).transform;
        }
    }
}
