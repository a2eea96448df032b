/*
 * A Weapon subtype that adds nothing and inherits all base behavior.
 */
using UnityEngine;

public class WeaponSceneAndEgo : Weapon
{
	
}
