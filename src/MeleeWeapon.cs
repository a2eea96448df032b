/*
 * A MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class MeleeWeapon : MonoBehaviour
{

	void Start ()
	{

	}
	
	void Update ()
	{
	
	}
}
