/*
 * Spawns a networked prefab by its resource name, at the given position and rotation, in group 0.
 */
using UnityEngine;

public class GlobalItemManager : Photon.MonoBehaviour
{
    public GameObject[] items;

    public GlobalItemManager()
    {
    }

    public void SpwanItemNet(string id, Vector3 pos, Quaternion rot)
    {
        PhotonNetwork.Instantiate(id, pos, rot, 0);
    }
}
