/*
 * Receives animation events on a character's model and passes them to the root Character, for
 * throwing a grenade and ending a reload.
 */
using UnityEngine;

public class CharAnimEvents : MonoBehaviour
{
	private Character _char;

	void Awake ()
	{
		_char = transform.root.GetComponent<Character> ();
	}


	public void SpwanGrenade ()
	{
		var fragGran = _char.equipMgr.activeWeapon as IHandGrenade;
		Debug.Log("ANIM EVENT WORKS");
		if (fragGran) {
			fragGran.ThrowGrenade();
		}
	}

	public void FinishedReload ()
	{
		_char._eventMgr.Raise (new Events.Char.FinishedReload ());
	}
}
