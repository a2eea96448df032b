/*
 * Holds shared weapon state: the animator, category, magazine count, reload flag, outfit and a
 * reusable ammo-changed event. It also declares virtual hooks for derived weapons to override. In
 * this base class, Fire does nothing and IsFireAllowed always returns false.
 */
using UnityEngine;

public class Weapon : BaseItem
{
	protected Transform _weaponMainPos;
	public Animator _anim{ get; set; }
	public FPS.WeaponType _weaponCategory;
	public int _animInt=0;
	public int _actMagAmmo = 0;
	public bool _isReloading;
	public Character.WeaponOutfit _outfit = new Character.WeaponOutfit();

	protected Events.Char.AmmoChangedEvent ammoChangedEvent = new Events.Char.AmmoChangedEvent();

	protected virtual void Awake ()
	{
		_isReloading = false;
		// Searches this object and its children, so derived classes can use _anim once Awake has
		// run.
		_anim = GetComponentInChildren<Animator> ();
	}

	protected virtual void Start ()
	{
				
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();

		Character character = transform.root.GetComponent<Character> ();

		if (character) {
			
		} 	
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
	}

	protected virtual void Update ()
	{
		
	}

	public virtual void Fire ()
	{

	}

	protected virtual bool IsFireAllowed ()
	{

		return false;
	}

	protected virtual void OnFinishedReload (Events.Char.FinishedReload e)
	{

	}
}
