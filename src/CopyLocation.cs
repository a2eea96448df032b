/*
 * Makes this transform follow a target's world position each frame, in Update or, when
 * useLateUpdate is set, in LateUpdate instead, optionally holding its local x at the value
 * recorded in Start.
 */
using UnityEngine;

public class CopyLocation : MonoBehaviour {

	public Transform target;
	private Transform myTransform;
	public bool useLateUpdate;
	public bool dontCopyXPos;
	private Vector3 startLocalPos;

    public Transform defTargetParent { get; set; }
    public Vector3 defTargetLocalPos { get; set; }

    void Awake()
    {
        myTransform = transform;
        // Exposes the target's parent and local position as they were at wake time.
        defTargetParent = target.parent;
        defTargetLocalPos = target.localPosition;
    }
	// Use this for initialization
	void Start () 
	{
		myTransform = transform;
		startLocalPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(useLateUpdate == false)
		Do ();
	}

	public void LateUpdate()
	{
		if(useLateUpdate)
		Do();
	}

	void Do()
	{
		myTransform.position = target.position;
		
		if(dontCopyXPos)
		{
			// Restores the local x from Start after the world copy, so x stays fixed relative to
			// the parent while y and z follow the target.
			myTransform.localPosition = new Vector3(startLocalPos.x, myTransform.localPosition.y, myTransform.localPosition.z);
		}
	}
}
