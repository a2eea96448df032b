/*
 * Marks a spawn position and the side it belongs to; CaptureArea gathers those among its children.
 */
using UnityEngine;

using FPS;

public class SpwanPoint : MonoBehaviour 
{
    public Side side = Side.None;
}
