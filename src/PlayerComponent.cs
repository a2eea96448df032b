/*
 * Base for player parts; Awake caches the root object's PlayerController for subclasses to use.
 */
using UnityEngine;
using Player;

public abstract class PlayerComponent : MonoBehaviour
{
    protected PlayerController player;
  
    protected virtual void Awake()
    {
        player = transform.root.GetComponent<PlayerController>();
    }
	
    protected virtual void Start()
    {
    	
	}
}
