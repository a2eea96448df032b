using UnityEngine;

/// <summary>
/// Strips this object from copies owned by other clients. With no PhotonView on the root, it is
/// kept.
/// </summary>
public class DestroyNotMyNetView : MonoBehaviour {

	// Use this for initialization
    void Start()
    {
        PhotonView pV = transform.root.GetComponent<PhotonView>();
        
        if(pV && pV.isMine == false)
        {
            Destroy(gameObject);
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
