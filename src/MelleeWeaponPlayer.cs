/*
 * A MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class MelleeWeaponPlayer : MonoBehaviour
{

	void Start ()
	{

	}
	
	void Update ()
	{
	
	}
}
