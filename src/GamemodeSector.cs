/*
 * Sector mode component with no behavior of its own beyond GamemodeBase.
 */
using UnityEngine;

public class GamemodeSector : GamemodeBase {

	void Start () {
	
	}

	void Update () {
	
	}
}
