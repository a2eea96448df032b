/*
 * Scene item that adds an empty overridable Awake.
 */
using UnityEngine;
using FPS;

public class SceneItem : BaseItem
{
    protected virtual void Awake()
    {
    }
}
