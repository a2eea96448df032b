/*
 * Gathers the Weapon and SceneItem components below this object during Awake, indexes the weapons
 * by side, class and slot type, and keeps a reserve ammo count for each ammo type. Start hides
 * every weapon and fills EquipChoice with a default weapon for each side, class and slot
 * combination. EquipEquChoiceToEquSlots then copies the choices for the character's side and class
 * into the equipment slots. Items are shown through SetItemNET, which sends SetItemRPC over Photon
 * so each client switches scene items and weapons the same way. Players who join later are sent
 * the active weapon.
 */
using UnityEngine;
using FPS;
using System;
using System.Collections.Generic;

public class EquipmentManager : Photon.MonoBehaviour {

	[SerializeField]
	private EquipmentSlot[] equipSlots;
	public Weapon activeWeapon;
	public SceneItem activeSceneItem;
	public Weapon[] availableWeapon;
	public SceneItem[] sceneItems;

	private Character _char;

	/// <summary>
	/// Only Allies and Axis get an entry, so choices assigned for any other Side value are dropped
	/// and lookups for that side return null.
	/// </summary>
	public EquipChoice _equipChoice = new EquipChoice(new FPS.Side[]{FPS.Side.Allies, FPS.Side.Axis});
	public Dictionary<SlotType, Weapon> equipChoiceDict = new Dictionary<SlotType, Weapon>();
	public Dictionary<Class, List<Weapon>> _weaponsClassDict = new Dictionary<Class, List<Weapon>>();
	public Dictionary<Side, List<Weapon>> _weaponsSideDict = new Dictionary<Side, List<Weapon>>();
	public Dictionary<SlotType, List<Weapon>> _weaponsSlotDict = new Dictionary<SlotType, List<Weapon>>();
	/// <summary>
	/// Holds reserve rounds per ammo type, apart from the rounds loaded in a magazine; AdjustAmmo
	/// and SetAmmo keep each value at zero or above.
	/// </summary>
	public Dictionary<AmmoType, int> _ammoDict = new Dictionary<AmmoType, int>();

	Events.Char.AmmoChangedEvent _ammoChangedEvent = new Events.Char.AmmoChangedEvent();

	public EquipmentSlot[] EquipSlots {
		get {
			return equipSlots;
		}
	}

	[Serializable]
	public class EquipmentSlot {
		public SlotType slotType;
		public WeaponType[] allowedWeaponCategory;
		public Weapon weapon;
	}

	/// <summary>
	/// The order matters: the slot, class and side tables read availableWeapon, so InitWeapon must
	/// run before them.
	/// </summary>
	void Awake () {
		InitWeapon ();
		InitAmmoDict();
		InitWeaponsSlotDict();
		InitEquipChoiceDict();
		InitWeaponsClassDict();
		InitWeaponsSideDict();
		InitSceneItems();
		_char = GetComponent<Character>();
	}

	void InitWeapon(){
		availableWeapon = GetComponentsInChildren<Weapon> ();
	}

	void InitSceneItems(){
		// Passing true also finds inactive children, so items that are already hidden are still
		// collected; every item then starts hidden.
		sceneItems = GetComponentsInChildren<SceneItem>(true);
		foreach(SceneItem item in sceneItems){
			item.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// A weapon is listed under a slot type only if it allows that type and a configured equipment
	/// slot has it. When two slots share a type, the weapon is added once per matching slot.
	/// </summary>
	void InitWeaponsSlotDict(){

		foreach(FPS.SlotType type in Enum.GetValues(typeof(FPS.SlotType))){
			_weaponsSlotDict.Add(type,new List<Weapon>());
		}

		foreach(Weapon w in availableWeapon){
			foreach(var slot in equipSlots){
				foreach(FPS.SlotType type in w.generalData.allowedSlotTypes){
					if(type == slot.slotType){
						_weaponsSlotDict[type].Add(w);
					}
				}
			}
		}
	}

	void InitWeaponsSideDict(){
		foreach(FPS.Side type in Enum.GetValues(typeof(FPS.Side))){
			_weaponsSideDict.Add(type,new List<Weapon>());
		}

		foreach(Weapon w in availableWeapon){
			foreach(FPS.Side type in w.generalData.allowedSides){
				// Every defined Side was added above, so this check only skips values outside the
				// enum's members.
				if(_weaponsSideDict.ContainsKey(type)){
					_weaponsSideDict[type].Add(w);
				}
			}
		}
	}

	void InitWeaponsClassDict(){

		foreach(FPS.Class type in Enum.GetValues(typeof(FPS.Class))){
			_weaponsClassDict.Add(type,new List<Weapon>());
		}

		foreach(Weapon w in availableWeapon){
			foreach(FPS.Class type in w.generalData.allowedClasses){
				if(_weaponsClassDict.ContainsKey(type)){
					_weaponsClassDict[type].Add(w);
				}
			}
		}
	}

	void InitEquipChoiceDict(){
		foreach(var item in equipSlots){
			if(!equipChoiceDict.ContainsKey(item.slotType)){
				equipChoiceDict.Add(item.slotType,null);
			} else{
				// With duplicate slot types, only the first one gets an entry.
				Debug.LogError("Equipslots of same Type Detected");
			}

		}
	}

	/// <summary>
	/// Start runs after every Awake, so the lookup tables are complete before AssignStandardChoice
	/// queries them.
	/// </summary>
	void Start(){
		foreach(Weapon item in availableWeapon){
			item.gameObject.SetActive(false);
		}
		AssignStandardChoice();
	}

	/// <summary>
	/// PhotonTargets.All includes the sender, so the caller's own copy also runs SetItemRPC.
	/// </summary>
	public void SetItemNET(string id, bool set){
		photonView.RPC("SetItemRPC",PhotonTargets.All,id,set);
	}

	[RPC]
	void SetItemRPC(string id, bool set){
		SetSceneItem(id,set);
		Weapon weapon = GetWeapon(id);
		// Scene items are set on every client. Weapons that implement ISceneItem are switched
		// everywhere, while other weapons change only on the owning client. A remote copy that
		// receives a plain weapon id therefore shows a matching scene item but leaves its weapons
		// untouched.
		if(weapon && typeof(ISceneItem).IsAssignableFrom(weapon.GetType())){
			SetLocalItem(id,set);
		} else if(photonView.isMine){
			SetLocalItem(id,set);
		}
	}

	/// <summary>
	/// Hiding every weapon first leaves at most one visible; an id that matches no weapon leaves
	/// none shown and activeWeapon null.
	/// </summary>
	void SetLocalItem(string id, bool set){
		foreach(Weapon item in availableWeapon){
			item.gameObject.SetActive(false);
		}
		if(set && id != null){
			Weapon weapon = GetWeapon(id);
			if(weapon){
				weapon.gameObject.SetActive(set);
				activeWeapon = weapon;
			} else{
				activeWeapon = null;
			}
		} else{
			activeWeapon = null;
		}
	}

	void SetSceneItem(string id, bool set){

		foreach(var item in sceneItems){
			item.gameObject.SetActive(false);
		}
		if(set && id != null){
			// If several scene items share the id, all of them are shown and the last one in
			// sceneItems becomes activeSceneItem.
			activeSceneItem = null;
			foreach(var item in sceneItems){
				if(id == item.generalData.id){
					item.gameObject.SetActive(set);
					activeSceneItem = item;
				}
			}
		} else{
			activeSceneItem = null;
		}
	}

	Weapon GetWeapon(string id){
		foreach(Weapon weapon in availableWeapon){
			if(id == weapon.generalData.id){
				return weapon;
			}
		}
		return null;
	}
	/// <summary>
	/// A weapon is kept only if it is in all three lists; a filter whose key is missing from its
	/// dictionary is skipped rather than excluding everything. For example, a weapon for Allies and
	/// Primary must allow Allies, the given class and Primary, and a Primary equipment slot must
	/// exist.
	/// </summary>
	public List<Weapon> GetWeapons(Side allowedSide, Class allowedClass, SlotType allowedSlot){
		List<Weapon> weapons = new List<Weapon>();
		foreach(var item in availableWeapon){
			bool valid = true;
			if(_weaponsSideDict.ContainsKey(allowedSide) && !_weaponsSideDict[allowedSide].Contains(item)){
				valid = false;
			}
			if(_weaponsClassDict.ContainsKey(allowedClass) && !_weaponsClassDict[allowedClass].Contains(item)){
				valid = false;
			}
			if(_weaponsSlotDict.ContainsKey(allowedSlot) && !_weaponsSlotDict[allowedSlot].Contains(item)){
				valid = false;
			}
			if(valid){
				weapons.Add(item);
			}
		}
		return weapons;
	}

	/// <summary>
	/// The default for each side, class and slot is the first match in availableWeapon order.
	/// Combinations with no match keep the null set by EquipChoiceSide.InitDict.
	/// </summary>
	void AssignStandardChoice(){
		foreach(Side side in Enum.GetValues(typeof(FPS.Side))){
			foreach(Class Class in Enum.GetValues(typeof(FPS.Class))){
				foreach(SlotType slotType in Enum.GetValues(typeof(FPS.SlotType))){
					var items = GetWeapons(side,Class,slotType);
					if(items.Count > 0){
						_equipChoice.AssignChoice(side,Class,slotType,items[0]);
					}
				}
			}
		}
	}

	public void EquipEquChoiceToEquSlots(){
		// The character's side must be one EquipChoice was built with, because GetChoiceDict
		// returns null otherwise. Null choices are also copied, which clears those slots.
		foreach(var item in _equipChoice.GetChoiceDict(_char._mySide, _char._myClass)){
			AssignWeaponToSlot(item.Key, item.Value);
		}
	}

	/// <summary>
	/// A firearm gets a full magazine plus maxMagsMain magazines in reserve: with 3 and a 30-round
	/// magazine, that is 30 loaded and 90 in reserve. Two firearms with the same ammo type
	/// overwrite the reserve; they don't add to it.
	/// </summary>
	public void RefillEquipedWepons(int maxMagsMain, int maxGrenades){
		foreach(var item in equipSlots){
			FireArmPlayer fa = item.weapon as FireArmPlayer;
			IHandGrenade hg = item.weapon as IHandGrenade;
			if(fa){
				fa._actMagAmmo = fa.GetActStats._maxMagAmmo;
				SetAmmo(fa._ammoType,maxMagsMain * fa.GetActStats._maxMagAmmo);
			} else if(hg){
				hg._actMagAmmo = hg._maxAmmo;
			}
		}
	}

	/// <summary>
	/// Every slot of the given type receives the weapon; a type with no slot changes nothing.
	/// </summary>
	public void AssignWeaponToSlot(SlotType slot, Weapon weapon){
		for(int i = 0; i < equipSlots.Length; i++){
			if(equipSlots[i].slotType == slot){
				equipSlots[i].weapon = weapon;
			}
		}
	}

	/// <summary>
	/// Returns the weapon of the first slot with this type, or null if no slot has it.
	/// </summary>
	public Weapon GetWeaponInSlot(SlotType slotType){
		foreach(EquipmentSlot es in equipSlots){
			if(es.slotType == slotType){
				return es.weapon;
			}
		}
		return null;
	}

	public FireArmBase GetFireArmInSlot(SlotType slotType){
		FireArmBase arm = GetWeaponInSlot(slotType) as FireArmBase;
		if(arm){
			return arm;
		}
		return null;
	}

	void InitAmmoDict(){
		foreach(AmmoType aT in Enum.GetValues(typeof(FPS.AmmoType))){
			_ammoDict.Add(aT,0);
		}
	}
	public void ResetAmmo(){
		// The loop runs over a copy, because assigning through the indexer while enumerating the
		// same dictionary invalidates the enumerator.
		foreach(var item in new Dictionary<AmmoType, int>(_ammoDict)){
			if(_ammoDict.ContainsKey(item.Key)){
				_ammoDict[item.Key] = 0;
			}
		}
	}
	/// <summary>
	/// Clamps at zero with no upper bound: 5 plus -8 gives 0.
	/// </summary>
	public void AdjustAmmo(AmmoType type, int amount){
		if(_ammoDict.ContainsKey(type)){
			_ammoDict[type] += amount;
			if(_ammoDict[type] <= 0){
				_ammoDict[type] = 0;
			}
		}
	}

	public void SetAmmo(AmmoType type, int amount){
		if(_ammoDict.ContainsKey(type)){
			_ammoDict[type] = amount;
			if(_ammoDict[type] <= 0){
				_ammoDict[type] = 0;
			}
		}
	}

	public FireArmBase GetActiveFireArm{
		get{
			return activeWeapon as FireArmBase;
		}
	}

	/// <summary>
	/// Only the new player receives this, and only when a weapon is active; the scene item state is
	/// not resent.
	/// </summary>
	void OnPhotonPlayerConnected(PhotonPlayer newPlayer){
		if(activeWeapon != null){
			photonView.RPC("SetItemRPC", newPlayer, activeWeapon.generalData.id, true);
		}
	}

	/// <summary>
	/// Maps side to class to slot type to chosen weapon, with one EquipChoiceSide per side given to
	/// the constructor.
	/// </summary>
	public class EquipChoice{
		List<EquipChoiceSide> _equipChoicesSide = new List<EquipChoiceSide>();
		public EquipChoice(FPS.Side[] sides){
			foreach(FPS.Side item in sides){
				_equipChoicesSide.Add(new EquipChoiceSide(item));
			}
		}

		public void AssignChoice(FPS.Side side, FPS.Class Class, FPS.SlotType slotType,Weapon weapon){
			foreach(var item in _equipChoicesSide){
				if(item._side == side){
					item.AssignItem(Class,slotType,weapon);
				}
			}
		}
		public Weapon GetChoice(FPS.Side side, FPS.Class Class, FPS.SlotType slottype){
			foreach(var item in _equipChoicesSide){
				if(item._side == side){
					return item.GetItem(Class,slottype);
				}
			}
			return null;
		}

		public Dictionary<SlotType, Weapon> GetChoiceDict(FPS.Side side, FPS.Class Class){
			foreach(var item in _equipChoicesSide){
				if(item._side == side){
					return item.GetSlotWeaponDIct(Class);
				}
			}
			return null;
		}

		public class EquipChoiceSide{
			public FPS.Side _side;
			public Dictionary<Class, Dictionary<SlotType,Weapon>> _classEquipSlotDict = new Dictionary<Class, Dictionary<SlotType, Weapon>>();
			public EquipChoiceSide(FPS.Side side){
				_side = side;
				InitDict();
			}

			/// <summary>
			/// Every class is filled with every slot type set to null, so GetItem finds the keys
			/// and returns null for unassigned slots.
			/// </summary>
			void InitDict(){
				foreach(var item in Enum.GetValues(typeof(FPS.Class))){
					_classEquipSlotDict.Add((FPS.Class)item,new Dictionary<SlotType, Weapon>());
					foreach(var slotType in Enum.GetValues(typeof(FPS.SlotType))){
						_classEquipSlotDict[(FPS.Class)item].Add((FPS.SlotType)slotType,null);
					}
				}
			}

			public void AssignItem(FPS.Class c, FPS.SlotType slottype, Weapon w){
				if(_classEquipSlotDict.ContainsKey(c)){
					if(_classEquipSlotDict[c].ContainsKey(slottype)){
						_classEquipSlotDict[c][slottype] = w;
					}
				}
			}

			public Weapon GetItem(FPS.Class c, FPS.SlotType slottype){
				if(_classEquipSlotDict.ContainsKey(c)){
					if(_classEquipSlotDict[c].ContainsKey(slottype)){
						return _classEquipSlotDict[c][slottype];
					}
				}
				return null;
			}

			/// <summary>
			/// Returns the stored inner dictionary itself, so changes made by a caller alter the
			/// saved choices.
			/// </summary>
			public Dictionary<SlotType, Weapon> GetSlotWeaponDIct(FPS.Class Class){
				if(_classEquipSlotDict.ContainsKey(Class)){
					return _classEquipSlotDict[Class];
				}
				return null;
			}

		}
	}
}
