/*
 * Each frame sets this object's camera field of view to that of targetCam, so the two cameras zoom
 * together.
 */
using UnityEngine;

public class CopyFov : MonoBehaviour {
	
    public Camera targetCam;
    private Camera myCamera;
    
    void Awake()
    {

        myCamera = GetComponent<Camera>();
    }

	// Use this for initialization
	void Start () 
    {
	
	}

    
    
    void Update () 
    {
        myCamera.fieldOfView = targetCam.fieldOfView;
	}
}
