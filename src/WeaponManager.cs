/*
 * Gathers the active Weapon components from this object and its children in Awake; weaponDict
 * starts empty.
 */
using UnityEngine;
using System.Collections.Generic;


public class WeaponManager : MonoBehaviour
{
	public Weapon[] allAvailableWeapons;

	public Dictionary<FPS.SlotType, Weapon> weaponDict = new Dictionary<FPS.SlotType, Weapon> ();

	void Awake ()
	{
		allAvailableWeapons = GetComponentsInChildren<Weapon> ();
	}

	void Start ()
	{	
	
	}

	void Update ()
	{

	}
}
