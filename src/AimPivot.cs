using UnityEngine;

public class AimPivot : MonoBehaviour
{
    private Transform _defParent;

    //this is the default parent of the Primary & Secondary Weapon

    public Transform defaultParent { get; set; }

    //this is the default parent of the player Render(head, body, ego Weapons )
    public Transform egoViewsParent;

    //the defaultParent of the player Render(head, body, ego Weapons )
    private Transform viewsDefaultParent;

    /// <summary>
    /// Both parents are captured once here so DeactivateAimMode can restore them. egoViewsParent
    /// must be assigned in the inspector.
    /// </summary>
    void Awake()
    {
        //this is the default parent of the Primary & Secondary Weapon
        this.defaultParent = this.transform.parent;
        viewsDefaultParent = this.egoViewsParent.parent;

    }

    //wenn der Player nicht im Zielmodus ist, so dass die Primary/Secondary Waffen zusehen sind,(gibt 2 ego .._aim Primary/Secondary Waffen, die nur online verwendet werden,
    //sowie 2 viewWaffen(aim und nonAim), die offline benutzt werden)
    //dann muss stets der Weapon_AimPivot bzw die ego..._Primary_AimPiviot.transform.parent das selbe wie parent wie
    //die primär/sekundär waffe sein.
    public void DeactivateAimMode()
    {
        this.transform.parent = this.defaultParent;
        this.egoViewsParent.parent = viewsDefaultParent;
    }


    /// <summary>
    /// Snaps the pivot to alligRot's position and rotation, then parents the ego views under it so
    /// they follow the pivot. DeactivateAimMode puts them back under their captured parent.
    /// </summary>
    public void ActivateAimMode(Transform alligRot)
    {
        //rot des parents kriegt pos bzw rot der hand und ego hand
        //somit ist das curWeapon in visir-position

        var parentWepPivot = this.transform;

        parentWepPivot.rotation = alligRot.rotation;
        parentWepPivot.position = alligRot.position;

        this.egoViewsParent.parent = parentWepPivot;
    }
}
