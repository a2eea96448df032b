using UnityEngine;

namespace AI
{
    // The area a group leader operates in; placed in the scene and referenced by AIGroupLeader.
    public class OperationArea : MonoBehaviour
    {
    }
}
