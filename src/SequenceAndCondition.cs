/*
 * MonoBehaviour whose Start and Update are empty, so attaching it changes nothing at runtime.
 */
using UnityEngine;

public class SequenceAndCondition : MonoBehaviour {	

	void Start () {	
	
	}
	

	void Update () {	
	
	}
}
