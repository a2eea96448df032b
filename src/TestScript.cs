using UnityEngine;
using AI.BehaviorTree;

/// <summary>
/// Switches on the given behaviour every frame while start is set.
/// </summary>
public class TestScript : MonoBehaviour {

    public Behavior behavior;
    
    public bool start;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (start)
        {
            // This runs each frame, not once, as long as start stays true.
            behavior.SetBehavior(true);
        }
	}
}
