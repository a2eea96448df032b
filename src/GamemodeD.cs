/*
 * Deathmatch mode, which relies entirely on GamemodeBase, whose GetGamemodeType already reports
 * Deathmatch.
 */
using UnityEngine;

public class GamemodeD : GamemodeBase {

	
	void Start () {
	
	}

	void Update () {
	
	}
}
