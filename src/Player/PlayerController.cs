/*
 * Local-player layer over Character: Awake collects child components, respawn restores aiming,
 * weapons, scripts and HUD, and death or round end tears them down again. Movement and stance
 * changes drive animator parameters, mouse-look rotation limits and mouse swing strength. Most
 * camera, HUD and input work runs only when photonView.isMine, so remote copies get animation
 * updates but not local setup. Start depends on Awake because it reads MouseLooks[0], which
 * Initialize fills. Weapon changes go through SetWeapon, which asks the EquipmentManager to equip
 * and then caches its activeWeapon here.
 */
using FPS;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Events;
using Events.Char.Player;
using Player;
using Events.Char;
using Events.Game;

namespace Player
{
    public class PlayerController : Character
    {
        public bool isDebug = true;


        /// <summary>
        /// SetAiming also raises the aiming event and updates mouse swing, but OnDeath, OnGameStart
        /// and round end assign this directly, so no event is raised on those paths.
        /// </summary>
        public bool isAiming { get; private set; }

        /// <summary>
        /// Only one of the three checks in IsAimingAllowed; weapon changes and running also block
        /// aiming.
        /// </summary>
        private bool isAimingAllowed;
        public bool isInputAllowed;
        public bool isWeaponChanging;


        public Weapon activeWeapon;
        public RootMotion.FinalIK.Demos.Recoil recoil;

        public Camera mainCam;

        [SerializeField]
        MouseSettings _mouseSettings = new MouseSettings();

        /// <summary>
        /// Holds two limit sets: _layRotLimits comes from the inspector only, while _defRotLimits
        /// is overwritten in Start from the first mouse look, so its inspector values are replaced.
        /// </summary>
        [System.Serializable]
        public class MouseSettings
        {
            public MouseMaxRotation _layRotLimits = new MouseMaxRotation();

            public MouseMaxRotation _defRotLimits = new MouseMaxRotation();

            /// <summary>
            /// Copies all four limits from rotLimit onto the mouse look, including the field
            /// spelled miny.
            /// </summary>
            public void SetMouseRotLimits(FPS_MouseLook mouseLook, MouseMaxRotation rotLimit)
            {
                mouseLook.maximumX = rotLimit.maxX;
                mouseLook.maximumY = rotLimit.maxY;
                mouseLook.minimumY = rotLimit.miny;
                mouseLook.minimumX = rotLimit.minX;
            }
            /// <summary>
            /// Same copy applied to each mouse look in the array; an empty array changes nothing.
            /// </summary>
            public void SetMouseRotLimits(FPS_MouseLook[] mouseLooks, MouseMaxRotation rotLimit)
            {
                foreach (FPS_MouseLook mouseLook in mouseLooks)
                {
                    mouseLook.maximumX = rotLimit.maxX;
                    mouseLook.maximumY = rotLimit.maxY;
                    mouseLook.minimumY = rotLimit.miny;
                    mouseLook.minimumX = rotLimit.minX;
                }
            }
            /// <summary>
            /// Reverse direction: snapshots a mouse look's current limits into _defRotLimits so
            /// Stand and Crouch can restore them after Lay.
            /// </summary>
            public void SetDefRotLimits(FPS_MouseLook mouseLook)
            {
                _defRotLimits.maxX = mouseLook.maximumX;
                _defRotLimits.maxY = mouseLook.maximumY;
                _defRotLimits.miny = mouseLook.minimumY;
                _defRotLimits.minX = mouseLook.minimumX;
            }



        }
        [System.Serializable]
        public struct MouseMaxRotation { public float maxX; public float minX; public float maxY; public float miny; }

        [SerializeField]
        MouseSwingSettings _mouseSwingSettings = new MouseSwingSettings();


        [System.Serializable]
        public class MouseSwingSettingMovement
        {
            public Character.MovementState movementState;
            public float factor = 1;
        }
        [System.Serializable]
        public class MouseSwingSettingStance
        {
            public Character.Stance stance;
            public float factor = 1;
        }

        /// <summary>
        /// Per-state multipliers for mouse swing; both lookups scan their list, the first matching
        /// entry wins on duplicates, and a missing state yields the neutral factor 1. For example,
        /// a Runn entry of 0.5 with no stance entry gives the pair (0.5, 1).
        /// </summary>
        [System.Serializable]
        public class MouseSwingSettings
        {
            public List<MouseSwingSettingMovement> _movementSettings = new List<MouseSwingSettingMovement>();
            public List<MouseSwingSettingStance> _stanceSettings = new List<MouseSwingSettingStance>();

            public float GetMovementFact(Character.MovementState movementState)
            {
                foreach (MouseSwingSettingMovement item in _movementSettings)
                {
                    if (movementState == item.movementState)
                    {
                        return item.factor;
                    }
                }
                return 1;

            }
            public float GetStanceFact(Character.Stance stance)
            {
                foreach (MouseSwingSettingStance item in _stanceSettings)
                {
                    if (stance == item.stance)
                    {
                        return item.factor;
                    }
                }
                return 1;
            }

        }


        /// <summary>
        /// Only touched by MouselooksSet.
        /// </summary>
        private WDragRotation drag;
        public UserInput userInput { get; set; }

        public FPSControllerOWN fpsController { get; set; }




        public FPS_MouseLook[] MouseLooks { get; private set; }

        /// <summary>
        /// One instance is reused: SetAiming sets its isAiming before every Raise instead of
        /// building a new event.
        /// </summary>
        private AimingChangedEvent aimingChangedEvent = new AimingChangedEvent(false);

        /// <summary>
        /// Assigned only for the owning client in Start, so every use is guarded by
        /// photonView.isMine.
        /// </summary>
        DeathCam deathCam;

        protected override void Awake()
        {
            // Base setup runs first, then the child lookups, so all references exist before any
            // Start.
            base.Awake();
            Initialize();
        }

        protected override void Start()
        {
            base.Start();

            // Resets input, weapon-change and aiming flags and marks the player not alive until
            // the first respawn.
            OnGameStart();

            UIManager.inst._Scoreboard.leaveGameButton.SetActive(false);

            if (photonView.isMine)
            {
                // AlwaysAnimate keeps the owner's animator updating even when its renderers are
                // off-screen.
                anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                deathCam = GameObject.FindGameObjectWithTag("DeathCam").GetComponent<DeathCam>();
            }

            // Captures the standing limits that stance changes restore; this needs at least one
            // FPS_MouseLook in the children or the index throws.
            _mouseSettings.SetDefRotLimits(this.MouseLooks[0]);


        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        /// <summary>
        /// GetComponentInChildren also searches this GameObject itself, and each lookup stores the
        /// first match found.
        /// </summary>
        private void Initialize()
        {
            userInput = GetComponentInChildren<UserInput>();
            fpsController = GetComponentInChildren<FPSControllerOWN>();
            equipMgr = GetComponentInChildren<EquipmentManager>();
            drag = GetComponentInChildren<WDragRotation>();

            this.MouseLooks = GetComponentsInChildren<FPS_MouseLook>();

            HandleDebugState();
            isAiming = false;
        }

        /// <summary>
        /// Outside debug mode, the graphics object of every AllignRot rig helper is destroyed,
        /// leaving the helpers' transforms in place.
        /// </summary>
        private void HandleDebugState()
        {
            if (isDebug == false)
            {
                var rigHelpers = GetComponentsInChildren<AllignRot>();

                foreach (var rigHelper in rigHelpers)
                {
                    Destroy(rigHelper.grpahics.gameObject);
                }
            }
        }

        /// <summary>
        /// Base handling runs for every copy; the local restore runs only for the owner.
        /// </summary>
        public override void OnRespwan(RespwanEvent e)
        {
            base.OnRespwan(e);
            if (photonView.isMine)
            {
                OnRespwanMyPhotonView();
            }
        }
        /// <summary>
        /// Order matters: aiming is cleared and allowed first, scripts are re-enabled, and
        /// SetWeapon(null, false) drops the old weapon before the equipment choice is moved into
        /// slots and refilled. The main-slot weapon is preferred, then the secondary; with neither,
        /// nothing new is equipped.
        /// </summary>
        private void OnRespwanMyPhotonView()
        {
            deathCam.gameObject.SetActive(false);

            Debug.Log("OnRespwan");
            SetAiming(false);
            SetAimingAllowed(true);

            this.isWeaponChanging = false;
            isInputAllowed = true;
            this.userInput.SetCursorLock(true);


            SetScripts(true);

            SetWeapon(null, false);

            UIManager.inst._Hud.Draw(true);
            UIManager.inst._respwan.Draw(false);
            UIManager.inst._inGameMenu.Draw(false);
            UIPersonalInfo.inst.Draw(true);

            this.equipMgr.EquipEquChoiceToEquSlots();
            equipMgr.RefillEquipedWepons(6, 4);

            Weapon mainWeapon = equipMgr.GetWeaponInSlot(SlotType.Main);
            Weapon secondaryWeapon = equipMgr.GetWeaponInSlot(SlotType.Secondary);

            if (mainWeapon)
            {
                SetWeapon(mainWeapon.generalData.id, true);
            }
            else if (secondaryWeapon)
            {
                SetWeapon(secondaryWeapon.generalData.id, true);
            }


            CharStateChange(MovementState.Idle, Stance.Stand);
        }

        //Death / OnRespwan

        #region deathaRespwanvent
        protected override void OnDeath(DeathEvent e)
        {
            // Runs on every copy, so remote corpses also stop colliding and moving through their
            // CharacterController.
            this.GetComponent<CharacterController>().enabled = false;
            // Starts the death camera at the death position before base handling.
            if (photonView.isMine)
            {
                deathCam.StartOverWatch(this.transform.position);
            }
            base.OnDeath(e);

            if (photonView.isMine)
            {
                // Written directly, so no AimingChangedEvent is raised and mousAimSwing keeps its
                // last value.
                isAiming = false;
                isAimingAllowed = false;

                SetScripts(false);

                UIManager.inst._Hud.Draw(false);
                UIManager.inst._inGameMenu.Draw(true);

                SpwanController.inst.StartRespwanCountDown();
                CharStateChange(MovementState.Idle, Stance.Stand);
            }


        }

        #endregion




        #region CharState Events 

        protected override void OnCharStateChanged(CharStateChangedEvent e)
        {
            base.OnCharStateChanged(e);

        }

        protected override void OnEnemyKilled(EnemyKilledEvent e)
        {
            base.OnEnemyKilled(e);

            string[] allMsg = { "You", "killed", e.CharKilled._name };
            Color[] allColor = { Color.green, Color.white, Color.red };
            UIPersonalInfo.inst.SpwanMsg(allMsg, allColor);

            if (UserManager.inst && UserManager.inst._isLoggedIn)
            {
                int killXP = 5;
                InternetCalls.Inst.AdjustXP(UserManager.inst._userName, killXP);

                allMsg = new string[] { "Enemy killed", "+", killXP.ToString() + " XP" };
                allColor = new Color[] { Color.green, Color.white, Color.yellow };
                UIPersonalInfo.inst.SpwanMsg(allMsg, allColor);
            }

        }
        #endregion


        #region GameStateEvents
        protected override void OnGameStatusChanged(GameStatusChanged e)
        {
            base.OnGameStatusChanged(e);

            // Round end freezes the player: scripts and input are off, the player is moved to the
            // origin, and the scoreboard is shown with its leave button. The restart timer runs as
            // a coroutine on GameMaster rather than on this object.
            if (e._actStatus == GameStatus.RoundFinished)
            {
                SetScripts(false);
                isInputAllowed = false;
                isAlive = false;
                isAiming = false;
                transform.position = Vector3.zero;

                UIManager.inst.DisableAll();

                UIManager.inst._Scoreboard.Draw(true);
                UIManager.inst._Scoreboard.leaveGameButton.SetActive(true);
                GameMaster.inst.StartCoroutine(UIManager.inst._Scoreboard._roundRestartTimer.Run());

                // deathCam exists only for the owner, hence the guard.
                if (photonView.isMine)
                {
                    deathCam.StartOverWatch(this.transform.position);
                }

                userInput.SetCursorLock(false);

            }
            // A new round clears the UI and offers the in-game menu and team choice.
            if (e._actStatus == GameStatus.RoundStarted)
            {
                UIManager.inst.DisableAll();

                UIManager.inst._inGameMenu.Draw(true);

                UIManager.inst._ChooseTeam.Draw(true);
            }

        }

        protected override void OnCharKilled(CharKilledEvent e)
        {
            base.OnCharKilled(e);
        }
        #endregion



        /// <summary>
        /// Any non-running state clears Run on both the player and weapon animators, and only Runn
        /// sets it again. The swing factors are read from CharState rather than newMove, so they
        /// reflect whatever state the base handler left.
        /// </summary>
        protected override void HandleStateChangeMovement(MovementState newMove)
        {
            base.HandleStateChangeMovement(newMove);

            if (newMove != MovementState.Runn)
            {
                this.anim.SetBool("Run", false);
                if (activeWeapon)
                {
                    this.activeWeapon._anim.SetBool("Run", false);
                }
            }

            switch (newMove)
            {
                case MovementState.Runn:
                    this.anim.SetBool("Run", true);
                    if (activeWeapon)
                    {
                        activeWeapon._anim.SetBool("Run", true);
                    }
                    break;
                case MovementState.WalkNormal:
                    break;
                case MovementState.WalkSlow:
                    break;
                case MovementState.Idle:
                    break;
                default:
                    break;
            }

            MouseLooksSetSwingStrengthRel(_mouseSwingSettings.GetMovementFact(CharState.actMovementState), _mouseSwingSettings.GetStanceFact(CharState.actStance));
        }

        /// <summary>
        /// Stance maps to the animator ints 0, -1 and -2. Only Lay swaps in _layRotLimits; Stand
        /// and Crouch restore the defaults captured in Start.
        /// </summary>
        protected override void HandleStateChangeStance(Stance newStance)
        {
            base.HandleStateChangeStance(newStance);
            Debug.Log("HandleStateChangeStance");
            switch (newStance)
            {
                case Stance.Stand:
                    this.anim.SetInteger("Stance", 0);
                    _mouseSettings.SetMouseRotLimits(this.MouseLooks, _mouseSettings._defRotLimits);
                    break;
                case Stance.Crouch:
                    this.anim.SetInteger("Stance", -1);
                    _mouseSettings.SetMouseRotLimits(this.MouseLooks, _mouseSettings._defRotLimits);
                    break;
                case Stance.Lay:
                    this.anim.SetInteger("Stance", -2);
                    _mouseSettings.SetMouseRotLimits(this.MouseLooks, _mouseSettings._layRotLimits);
                    break;
                default:
                    break;

            }
            MouseLooksSetSwingStrengthRel(_mouseSwingSettings.GetMovementFact(CharState.actMovementState), _mouseSwingSettings.GetStanceFact(CharState.actStance));
        }

        /// <summary>
        /// Every side change forces the Rifleman class before base handling, then notifies
        /// ChangedTeamEvent subscribers.
        /// </summary>
        [RPC]
        protected override void SetSideRPC(int side)
        {
            this.SetClassNET(Class.Rifleman);
            base.SetSideRPC(side);

            if (ChangedTeamEvent != null)
            {
                ChangedTeamEvent();
            }

            // For the owner in an objective game mode, each capture area returned by
            // GetCatpurebleAreasAll(true) has its colour reapplied for the new side.
            if (this.photonView.isMine)
            {
                Debug.Log("SETTING COLOR AGAIN");
                if (GamemodeManager.CurrentGamemode is GamemodeObj)
                {
                    var gameModObj = (GamemodeObj)GamemodeManager.CurrentGamemode;
                    var catpArea = gameModObj.GetCatpurebleAreasAll(true);

                    foreach (CaptureArea item in catpArea)
                    {
                        item.SetColor();
                    }
                }
            }
        }

        /// <summary>
        /// Passing a null id with set false is how respawn clears the current item. activeWeapon
        /// mirrors equipMgr.activeWeapon after the call, and the animator's Weapon int changes only
        /// when a weapon is active.
        /// </summary>
        public void SetWeapon(string id, bool set)
        {
            this.equipMgr.SetItemNET(id, set);
            activeWeapon = equipMgr.activeWeapon;

            if (photonView.isMine)
            {
                // Only the owner raises the ammo event.
                this._eventMgr.Raise(new AmmoChangedEvent());
            }

            if (activeWeapon)
            {
                anim.SetInteger("Weapon", this.activeWeapon._animInt);
            }
        }

        private void OnGameStart()
        {
            isInputAllowed = true;
            this.isWeaponChanging = false;

            isAlive = false;
            isAiming = false;
        }

        /// <summary>
        /// Raised from SetSideRPC after the base side change.
        /// </summary>
        public event System.Action ChangedTeamEvent;

        #region Readyonly
        /// <summary>
        /// Works on transform.root, not this object, toggling the root controllers, the first
        /// AudioListener, AudioSource and PlayerCameraEffects found, and every mouse look and
        /// camera under the root. Each single lookup must find its component or the call throws.
        /// </summary>
        public void SetScripts(bool set)
        {
            var root = transform.root;

            root.GetComponent<CharacterController>().enabled = set;
            root.GetComponent<FPSControllerOWN>().enabled = set;
            root.GetComponentInChildren<AudioListener>().enabled = set;
            root.GetComponentInChildren<AudioSource>().enabled = set;
            root.GetComponentInChildren<PlayerCameraEffects>().enabled = set;

            FPS_MouseLook[] fps_mouselooks = root.GetComponentsInChildren<FPS_MouseLook>();
            foreach (var item in fps_mouselooks)
            {
                item.enabled = set;
            }


            Camera[] cameras = root.GetComponentsInChildren<Camera>();
            foreach (var item in cameras)
            {
                item.enabled = set;
            }
        }

        /// <summary>
        /// Every mouse look's mousAimSwing follows the aiming flag.
        /// </summary>
        public void SetAiming(bool set)
        {
            this.isAiming = set;

            aimingChangedEvent.isAiming = set;
            _eventMgr.Raise(aimingChangedEvent);
            foreach (var item in MouseLooks)
            {
                item.mousAimSwing = set;
            }
        }

        /// <summary>
        /// Disallowing also forces aiming off and raises the event; allowing leaves the current
        /// aiming state unchanged.
        /// </summary>
        public void SetAimingAllowed(bool set)
        {
            this.isAimingAllowed = set;
            if (set == false)
            {
                SetAiming(set);
            }
        }
        /// <summary>
        /// True only when no weapon change is running, the player is not running, and aiming is
        /// allowed.
        /// </summary>
        public bool IsAimingAllowed()
        {
            if (isWeaponChanging == false && CharState.actMovementState != MovementState.Runn && isAimingAllowed)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Coroutine timeline: aiming off, holster animation for 1 s, swap weapons, unholster for 1
        /// s, so aiming is blocked for about 2 s. activeWeapon must be non-null both at the start
        /// and after the swap.
        /// </summary>
        public IEnumerator ChangeWeapons(string newWeaponID)
        {
            isWeaponChanging = true;

            SetAiming(false);

            activeWeapon._anim.SetBool("Holster", true);
            yield return new WaitForSeconds(1f);
            SetWeapon(activeWeapon.generalData.id, false);
            SetWeapon(newWeaponID, true);
            activeWeapon._anim.SetBool("Holster", false);
            yield return new WaitForSeconds(1f);

            isWeaponChanging = false;
        }


        /// <summary>
        /// The drag toggle sits inside the loop, so it is set once per mouse look with the same
        /// value; with no mouse looks, drag is left unchanged.
        /// </summary>
        public void MouselooksSet(bool set, bool setDrag = true)
        {
            foreach (FPS_MouseLook mouse in this.MouseLooks)
            {
                mouse.enabled = set;
                if (setDrag)
                {
                    this.drag.enabled = set;
                }
            }
        }

        /// <summary>
        /// factor1 is the movement multiplier and factor2 the stance multiplier, passed unchanged
        /// to each mouse look.
        /// </summary>
        private void MouseLooksSetSwingStrengthRel(float factor1, float factor2)
        {
            foreach (FPS_MouseLook mouse in this.MouseLooks)
            {
                mouse.SetMouseSwingStrenghtRel(factor1, factor2);
            }
        }

        /// <summary>
        /// Returns null both when there is no active weapon and when it is not a FireArmPlayer.
        /// </summary>
        public FireArmPlayer GetActFirearm
        {
            get
            {
                var firearm = this.activeWeapon as FireArmPlayer;
                if (firearm)
                {
                    return firearm;
                }
                else
                {
                    return null;
                }
            }
        }

    }
}
