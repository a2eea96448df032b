/*
 * Reads keyboard and mouse each frame and turns them into calls on the root PlayerController: run
 * and stance changes, weapon slots, firing, aiming, reload, fire mode, and scoreboard or menu
 * toggles. Nothing is read unless player.isInputAllowed is set. Movement and weapon input also
 * need CharacterMovementALlowed, which FPSControllerOWN queries too. The wanted cursor lock is
 * kept in a flag.
 */
using UnityEngine;
using UnityStandardAssets.Utility;
using FPS;
using static Character;

namespace Player
{
	public class UserInput : PlayerComponent 
	{

		public bool IsCursorLocked {get; private set;}
		private bool _shouldCursorLocked;

		private CharacterController _charController;
		private FPSControllerOWN _fpsContrlOwn;

		protected override void Awake()
		{
			base.Awake();
			_charController = transform.root.GetComponent<CharacterController>();
			_fpsContrlOwn = transform.root.GetComponent<FPSControllerOWN>();
		}

		void Start () 
		{
			// Disables the root FPSControllerOWN, which stops its movement and event handling
			// until it is enabled again.
			_fpsContrlOwn.enabled = false;
		}
		
		void Update () 
		{
			// Reapplied every frame while wanted, so a lock released elsewhere returns on the next
			// frame.
			if(_shouldCursorLocked)
			{
				Cursor.lockState = CursorLockMode.Locked;
			}
			
			
			if(player.isInputAllowed)
			{
				HandleInGameInput();
			}
			
		}
		void HandleInGameInput()
		{
			IngameUI();
			// Menu and scoreboard keys always work, but movement and weapons need this check, so
			// an open menu or active chat blocks them.
			if (CharacterMovementALlowed())
			{
				
				HandleMovement();
				
				if(player.activeWeapon)
				{
					WeaponControll();
				}
			}
		}
		void IngameUI()
		{
			if (Input.GetKeyDown(KeyCode.F1))
			{
			   UIManager.inst._Scoreboard.Draw(!UIManager.inst._Scoreboard.enabled);
			}

			if (Input.GetKeyDown(KeyCode.Tab))
			{
				UIManager.inst._inGameMenu.Draw(!UIManager.inst._inGameMenu.enabled);
				// Opening the menu unlocks and shows the cursor. Closing it relocks the cursor and
				// redraws only the HUD and personal info.
				if(UIManager.inst._inGameMenu.enabled)
				{
					SetCursorLock(false);
				}
				else
				{
					SetCursorLock(true);
					UIManager.inst.DisableAll();
					UIManager.inst._Hud.Draw(true);
					UIPersonalInfo.inst.Draw(true);
				}
			}
		}
		void WeaponControll()
		{
			SwitchWeapon();
			Shooting();
			Aiming();
			Reload();
			WeaponHandling();
		}
		void Aiming()
		{
			// Aiming needs the button, permission and ground contact. Leaving the ground ends
			// aiming in the branch below even while the button is held.
			if(Input.GetButton("Fire2") && player.IsAimingAllowed() && _charController.isGrounded)//aming with gun
			{
				if(!player.activeWeapon._isReloading && !player.isAiming)
				{
					player.SetAiming(true);
				}
				
			}
			else if(( Input.GetButtonUp ("Fire2") || !_charController.isGrounded ) ) //aming end
			{
				if (player.isAiming)
				{
					player.SetAiming(false);
				}
			}
		}
		void SwitchWeapon ()
		{
			if (Input.GetKeyDown("1") ||
				Input.GetKeyDown ("2") ||
				Input.GetKeyDown ("3") ||
				Input.GetKeyDown ("4"))
			{
				Weapon weaponToChange = null;
				
				// The else-if chain means the lowest pressed key wins when several go down in one
				// frame.
				if(Input.GetKeyDown("1"))
				{
					Weapon weapon1 =  player.equipMgr.GetWeaponInSlot(SlotType.Main);
					if(weapon1)
					{
						weaponToChange = weapon1;
					}
				}
				else if(Input.GetKeyDown("2"))
				{
					Weapon weapon2 =  player.equipMgr.GetWeaponInSlot(SlotType.Secondary);
					if(weapon2)
					{
						weaponToChange = weapon2;
					}
				}
				else if(Input.GetKeyDown("3"))
				{
					Weapon weapon3 =  player.equipMgr.GetWeaponInSlot(SlotType.Extra);
					if(weapon3)
					{
						weaponToChange = weapon3;
					}
				}
				else if(Input.GetKeyDown("4"))
				{
					Weapon weapon4 =  player.equipMgr.GetWeaponInSlot(SlotType.Extra2);
					if(weapon4)
					{
						weaponToChange = weapon4;
					}
				}
				// Empty slots, the current weapon and a change already running are ignored.
				if(weaponToChange != player.activeWeapon && weaponToChange != null && !player.isWeaponChanging)
				{
					player.StartCoroutine(player.ChangeWeapons(weaponToChange.generalData.id));
				}
			}
		}
		void Reload ()
		{
			if (Input.GetKeyDown (KeyCode.R))
			{
				 FireArmPlayer fireArm = player.GetActFirearm;
				// Reload needs spare ammo of the magazine's type, a magazine that is not full and
				// no reload already running. It also ends aiming.
				if(fireArm && player.equipMgr._ammoDict[fireArm._ammoType] > 0 && fireArm._actMagAmmo < fireArm.GetActStats._maxMagAmmo && !fireArm._isReloading)
				{
					fireArm.SetReload();
					player.anim.SetTrigger("Reload");
					player.activeWeapon._anim.SetTrigger("Reload");
					player.SetAiming(false);
				}
			}
		}
		void WeaponHandling()
		{
			if( Input.GetKeyDown(KeyCode.V))
			{
				FireArmPlayer fireArm = player.GetActFirearm;
				
				if (fireArm)
				{
					fireArm.SwitchFireMode();
					UIManager.inst._Hud.ChangeFireModeTxt(fireArm._actFireMode);
				}
			}
		}
		void  Shooting ()
		{
			if(player.GetActFirearm)
			{
				// Auto mode fires every frame the button is held; other modes and non-firearm
				// weapons fire once per press.
				if(player.GetActFirearm._actFireMode == FireMode.Auto)
				{
					if (Input.GetButton ("Fire1"))
					{
						player.activeWeapon.Fire();
					}
				}
				else
				{
					if (Input.GetButtonDown ("Fire1"))
					{
						player.activeWeapon.Fire();
					}
				}
			}
			else
			{
				if (Input.GetButtonDown ("Fire1"))
				{
					player.activeWeapon.Fire();
				}
				else if (Input.GetButtonUp ("Fire1"))
				{
				}
			}
		}
		void HandleMovement ()
		{
			if(!player.isAiming)
			{
				// Running needs Shift plus forward input while standing, and dropping either
				// returns to normal walking. While aiming, the run state is left as it is.
				if(Input.GetKey(KeyCode.LeftShift) && Input.GetAxis("Vertical") > 0)
				{
					if(player.CharState.actStance == Stance.Stand && player.CharState.actMovementState != MovementState.Runn)
					{
						player.CharStateChange(MovementState.Runn, Stance.Stand);
					}
				}
				else
				{
					if(player.CharState.actMovementState == MovementState.Runn)
					{
						player.CharStateChange(MovementState.WalkNormal, Stance.Stand);
					}
				}
			}
			
			
			// C crouches from another stance when not jumping. Otherwise, including mid-jump, it
			// requests standing. Y works the same way for laying.
			if(Input.GetKeyDown(KeyCode.C))
			{
				if(player.CharState.actStance != Stance.Crouch && !player.fpsController.IsJumping)
				{
					player.CharStateChangeStance(Stance.Crouch);
				}
				else
				{
					player.CharStateChangeStance(Stance.Stand);
				}
			}
			if(Input.GetKeyDown(KeyCode.Y))
			{
				if(player.CharState.actStance != Stance.Lay && !player.fpsController.IsJumping)
				{
					player.CharStateChangeStance(Stance.Lay);
				}
				else
				{
					player.CharStateChangeStance(Stance.Stand);
				}
			}
			
		}
		public void SetCursorLock(bool set)
		{
			IsCursorLocked = set;
		
			Cursor.visible = !set;
			if(set)
			{
				Cursor.lockState = CursorLockMode.Locked;
				_shouldCursorLocked = true;
			}
			else
			{
				Cursor.lockState = CursorLockMode.None;
				_shouldCursorLocked = false;
			}
		}
		public bool CharacterMovementALlowed()
		{
			// Allowed only when the player is alive, the in-game menu is closed and chat is not
			// taking typing.
			if(player.isAlive && !UIManager.inst._inGameMenu.enabled && !HUDChat.inst.IsReadyToWrite)
			{
				return true;
			}
			return false;
		}
    }
}
