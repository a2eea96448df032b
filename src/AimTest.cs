using UnityEngine;

// Camera aim step that IKController disables and runs by hand, last in its LateUpdate.
public class AimTest : MonoBehaviour
{
    public void LateUpdate()
    {
    }
}
