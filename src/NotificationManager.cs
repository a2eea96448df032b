/*
 * A Photon behaviour whose constructor, Start and Update are empty.
 */
using UnityEngine;

public class NotificationManager : Photon.MonoBehaviour
{
    public NotificationManager()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
