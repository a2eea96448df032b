using UnityEngine;
using FPS;

/// <summary>
/// This component has no behaviour.
/// </summary>
public class UIRespwanSect : MonoBehaviour
{


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
