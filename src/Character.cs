/*
 * Networked character base shared by players and bots. It holds identity (side, class, squad,
 * name), movement and stance state, the alive flag, and death and respawn handling. Each setter
 * follows a NET/RPC pair: the NET method sends a Photon RPC and the RPC method applies the value
 * on each client, and the identity setters are buffered so late joiners receive them. Each
 * character owns an EventManager. Local events such as DeathEvent and RespwanEvent are handled
 * here and turned into RPCs, while game-wide events arrive through GameMaster. Virtual hooks,
 * several of them empty here, are left for subclasses, and WeaponOutfitManager swaps weapon meshes
 * on skinned renderers.
 */
using UnityEngine;
using FPS;
using Events;
using Events.Char;

/// <summary>
/// Unity adds CharVitality and CharacterStats whenever this component is added; Awake then looks
/// them up.
/// </summary>
[RequireComponent(typeof(CharVitality))]
[RequireComponent(typeof(CharacterStats))]
public class Character : Photon.MonoBehaviour {

    public enum Stance
    {
        Lay,
        Crouch,
        Stand
    }

    public enum MovementState
    {
        Runn,
        WalkNormal,
        WalkSlow,
        Idle
    }       

    /// <summary>
    /// Awake creates a single instance of this, and every CharStateChangedEvent passes that same
    /// instance by reference.
    /// </summary>
    [System.Serializable]
    public class CharacterState
    {
        public MovementState actMovementState = MovementState.Idle;
        public Stance actStance = Stance.Stand;
    }


    [System.Serializable]
    public class WeaponMeshSettings
    {
        public Mesh _mesh;
        public Material[] _mats;
    }   

    [System.Serializable]
    public class WeaponOutfit
    {
        public WeaponMeshSettings _body = new WeaponMeshSettings();
        public WeaponMeshSettings _movable1 = new WeaponMeshSettings();
        public WeaponMeshSettings _movable2 = new WeaponMeshSettings();
        public WeaponMeshSettings _mag1 = new WeaponMeshSettings();
        public WeaponMeshSettings _mag2 = new WeaponMeshSettings();
        public WeaponMeshSettings _emptyShell = new WeaponMeshSettings();
    }

    [System.Serializable]
    public class WeaponSkinedMeshes
    {
        public SkinnedMeshRenderer _body;
        public SkinnedMeshRenderer _movable1;
        public SkinnedMeshRenderer _movable2;
        public SkinnedMeshRenderer _mag1;
        public SkinnedMeshRenderer _mag2;
        public SkinnedMeshRenderer _emptyShell;
    }

    /// <summary>
    /// Holds the six renderer slots of the held weapon and a fixed bounds box that is applied to
    /// all of them.
    /// </summary>
    [System.Serializable]
    public class WeaponOutfitManager
    {
        public Vector3 boundsCenter;
        public Vector3 maxBoundsSzize;
        public WeaponSkinedMeshes _ownSMR;


        /// <summary>
        /// Mesh and materials are replaced only for slots whose new mesh is set; a slot with no
        /// mesh keeps its current look. Afterwards every slot's bounds are reset to the fixed box.
        /// </summary>
        public void ApplyOutfit(WeaponOutfit newOutfit)
        {
            Debug.Log("APPLY OUTFIT FOR WEAPON");
            if (newOutfit._body._mesh)
            {
                _ownSMR._body.sharedMesh = newOutfit._body._mesh;
                _ownSMR._body.materials = newOutfit._body._mats;
            }
            if(newOutfit._movable1._mesh)
            {
                _ownSMR._movable1.sharedMesh = newOutfit._movable1._mesh;
                _ownSMR._movable1.materials = newOutfit._movable1._mats;
            }
            if(newOutfit._movable2._mesh)
            {
                _ownSMR._movable2.sharedMesh = newOutfit._movable2._mesh;
                _ownSMR._movable2.materials = newOutfit._movable2._mats;
            }
            if(newOutfit._mag1._mesh)
            {
                _ownSMR._mag1.sharedMesh = newOutfit._mag1._mesh;
                _ownSMR._mag1.materials = newOutfit._mag1._mats;
            }
            if(newOutfit._mag2._mesh)
            {
                _ownSMR._mag2.sharedMesh = newOutfit._mag2._mesh;
                _ownSMR._mag2.materials = newOutfit._mag2._mats;
            }
            if(newOutfit._emptyShell._mesh)
            {
                _ownSMR._emptyShell.sharedMesh = newOutfit._emptyShell._mesh;
                _ownSMR._emptyShell.materials = newOutfit._emptyShell._mats;
            }

            RecalculateBounds();
        }
        /// <summary>
        /// The bounds are not measured from the meshes. Every renderer present gets the same box
        /// built from boundsCenter and maxBoundsSzize, which is a full size, so a size of (1,2,1)
        /// reaches 0.5, 1 and 0.5 out from the center. Missing renderers are skipped.
        /// </summary>
        public void RecalculateBounds()
        {
            Bounds newbounds = new Bounds(boundsCenter, maxBoundsSzize);
            if(_ownSMR._body)
            {
                _ownSMR._body.localBounds = newbounds;
            }
            if(_ownSMR._movable1)
            {
                _ownSMR._movable1.localBounds = newbounds;
            }
            if(_ownSMR._movable2)
            {
                _ownSMR._movable2.localBounds = newbounds;
            }
            if(_ownSMR._mag1)
            {
                _ownSMR._mag1.localBounds = newbounds;
            }
            if(_ownSMR._mag2)
            {
                _ownSMR._mag2.localBounds = newbounds;
            }
            if(_ownSMR._emptyShell)
            {
                _ownSMR._emptyShell.localBounds = newbounds;
            }    
        }
    }

    public Class _myClass;
    public FPS.Side _mySide;
    /// <summary>
    /// Awake and SetSideRPC both reset this to Vector2.zero.
    /// </summary>
    public Vector2 _squdID;
    public string _name;


    /// <summary>
    /// Only OnRespwanRPC and OnDeathRPC set this, so it is false from creation until the first
    /// respawn.
    /// </summary>
    public bool isAlive;
    public Animator anim;
    public GameObject newModel;


    /// <summary>
    /// Cleared on death by OnDeathRPC.
    /// </summary>
    public CaptureArea _actCapturArea;
    [SerializeField]
    private CharacterState _charState;

    public WeaponOutfitManager _weaponOutfitManager = new WeaponOutfitManager();

    /// <summary>
    /// Per-character event bus. AIMgr raises RespwanEvent on it, and this class raises
    /// CharStateChangedEvent on it.
    /// </summary>
    public EventManager _eventMgr = new EventManager();

    /// <summary>
    /// One event object is reused for every raise. It carries a reference to _charState, so a
    /// listener that keeps it will see later changes.
    /// </summary>
    protected CharStateChangedEvent _charStateChangedEvent = new CharStateChangedEvent();

    protected CharVitality charVitality = null;    

    public CharacterState CharState
    {
        get { return _charState; }
    }
    public EquipmentManager equipMgr { get; set; }
    public CharSceneEffectController effectController { get; set; }
    public CharacterStats stats { get; set; }

    /// <summary>
    /// _charState is recreated here, which replaces any value set in the inspector.
    /// </summary>
    protected virtual void Awake()
    {
        charVitality = GetComponentInChildren<CharVitality>();
        effectController = GetComponent<CharSceneEffectController>();
        equipMgr = GetComponent<EquipmentManager>();
        stats = GetComponent<CharacterStats>();
        _charState = new CharacterState();
        _squdID = Vector2.zero;
    }

    protected virtual void OnEnable()
    {      
        AddEventListeners();
    }

    protected virtual void OnDisable()
    {       
        RemoveEventsListeners();        
    }  

    /// <summary>
    /// Rebuilds CharacterManager's list whenever a character is destroyed.
    /// </summary>
    protected void OnDestroy()
    {
        CharacterManager.inst.UpdateCharList();  
    }

    /// <summary>
    /// The init RPC is sent only in offline mode or inside a room. CharacterManager answers the
    /// resulting CharInitializedEvent by rebuilding its list.
    /// </summary>
    protected virtual void Start()
    {
        if(PhotonNetwork.offlineMode || PhotonNetwork.room != null)
        {
            RaiseCharInitEventNET();
        }
    }

    /// <summary>
    /// Handlers run only for the parts that changed, but the event is raised on every call, even
    /// when nothing changed. Example: going from Idle/Stand to Runn/Stand calls only
    /// HandleStateChangeMovement and then raises once.
    /// </summary>
    public void CharStateChange(MovementState newMove, Stance newStance)
    {
        if (_charState.actMovementState != newMove)
        {
            _charState.actMovementState = newMove;
            HandleStateChangeMovement(newMove);
        }
        if (_charState.actStance != newStance)
        {
            _charState.actStance = newStance;
            HandleStateChangeStance(newStance);
        }
        _charStateChangedEvent.charState = _charState;
        _eventMgr.Raise(_charStateChangedEvent);
    }

    /// <summary>
    /// Unlike CharStateChange, this raises nothing when the stance is unchanged.
    /// </summary>
    public void CharStateChangeStance(Stance newStance)
    {
        Debug.Log("CharStateChange");
        if (newStance != _charState.actStance)
        {
            _charState.actStance = newStance;
            HandleStateChangeStance(newStance);

            _charStateChangedEvent.charState = _charState;
            _eventMgr.Raise(_charStateChangedEvent);
        }
    }

    /// <summary>
    /// Runs the handler and raises the event even when the movement state is unchanged.
    /// </summary>
    public void CharStateChangeMovement(MovementState newMove)
    {
        _charState.actMovementState = newMove;
        HandleStateChangeMovement(newMove);

        _charStateChangedEvent.charState = _charState;
        _eventMgr.Raise(_charStateChangedEvent);
    }

    /// <summary>
    /// Hook for subclasses; every case does nothing here, and HandleStateChangeStance is the same.
    /// </summary>
    protected virtual void HandleStateChangeMovement(MovementState newMove)
    {
        switch (newMove)
        {
            case MovementState.Idle:
                break;

            case MovementState.WalkSlow:
                break;

            case MovementState.WalkNormal:
                break;

            case MovementState.Runn:
                break;
        }
    }

    protected virtual void  HandleStateChangeStance(Stance newStance)
    {
        switch (newStance)
        {
            case Stance.Stand:
                break;

            case Stance.Crouch:
                break;

            case Stance.Lay:
                break;
        }
    }     

    /// <summary>
    /// Sent via the server and buffered. Each client runs SetNameRPC and resolves name collisions
    /// against its own charsInGame.
    /// </summary>
    public void SetNameNET(string name)
    {
        photonView.RPC("SetNameRPC", PhotonTargets.AllBufferedViaServer, name);
    }

    [RPC]
    protected void SetNameRPC(string name)
    {
        // Falls es schon einen mit dem Namen Gibt, wird der Name des aktuell gesetzten Chars umbenannt

        if(CharacterManager.charsInGame.Length > 0)
        {
            // Example: if another character already has Fred(AI), this one becomes Fred(AI)(1). If
            // that is taken too, the recursion gives Fred(AI)(1)(1), and so on until a free name
            // is found.
            foreach(Character c in CharacterManager.charsInGame)
            {
                if(c._name == name && c != this)
                {
                    string newName = name + "(1)";                    
                    SetNameRPC(newName);                    
                    return;
                }
            }
        }

        _name = name;
    }

    public void SetSquadIDNET(Vector2 id)
    {
        photonView.RPC("SetSquadRPC", PhotonTargets.AllBufferedViaServer, id);
    }

    /// <summary>
    /// The class comes from the UI squad with this id, so the squad overview must return a squad
    /// for id. Equipment is then refreshed for that class.
    /// </summary>
    [RPC]
    protected void SetSquadRPC(Vector2 id)
    {
        _squdID = id;
        _myClass = UIManager.inst._uiSquadOverview.GetUISquad(id)._class;
        equipMgr.EquipEquChoiceToEquSlots();
    }

    public void SetClassNET(FPS.Class newClass)
    {
        photonView.RPC("SetClassRPC", PhotonTargets.AllBufferedViaServer, (int)newClass);
    }

    /// <summary>
    /// The class travels as an int over the RPC and is cast back here; equipment is then refreshed
    /// for it.
    /// </summary>
    [RPC]
    protected void SetClassRPC(int clasEnum)
    {        
        _myClass = (FPS.Class)clasEnum;
        equipMgr.EquipEquChoiceToEquSlots();
    }

    public virtual void SetSideNET(FPS.Side side)
    {
        photonView.RPC("SetSideRPC", PhotonTargets.AllBuffered, (int)side);
    }

    /// <summary>
    /// Sent with AllBuffered rather than via the server. Outfit index 0 of the new side is applied
    /// through CharSceneEffectController.
    /// </summary>
    [RPC]
    protected virtual void SetSideRPC(int side)
    {
        _mySide = (FPS.Side)side;
        _squdID = Vector2.zero; // Setting this to zero because side clould be changed in match
        GetComponent<CharSceneEffectController>().ChangeOutfitNET(_mySide, 0);
    }

    /// <summary>
    /// Sent to all clients but not buffered, so a client joining later gets no init event for this
    /// character from this call.
    /// </summary>
    protected virtual void RaiseCharInitEventNET()
    {
        photonView.RPC("RaiseCharInitEvent", PhotonTargets.All);
    }

    [RPC]
    protected virtual void RaiseCharInitEvent()
    {
        GameMaster.inst.eventManager.Raise(new CharInitializedEvent(this));
    }

    #region Enable/Disable
    /// <summary>
    /// A view with instantiation id 0 is destroyed locally by each client on its own copy.
    /// Otherwise only the owner calls PhotonNetwork.Destroy, so that destroy is sent once.
    /// </summary>
    [RPC]
    protected virtual void DestroySelf_RPC()
    {
        if (photonView.instantiationId == 0)
        {
            Destroy(gameObject);
        }
        else
        {
            if (photonView.isMine)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }
    }   

    public virtual void DestroySelf_NET()
    {
        photonView.RPC("DestroySelf_RPC", PhotonTargets.All, null);
    }

    #endregion


    /// <summary>
    /// Copies the Forward, Weapon and Stance integer parameters from anim to newModel's animator;
    /// anim itself is not replaced.
    /// </summary>
    public void ChangeModel()
    {
        Animator newAnimator = newModel.GetComponent<Animator>();

        newAnimator.SetInteger("Forward", anim.GetInteger("Forward"));
        newAnimator.SetInteger("Weapon", anim.GetInteger("Weapon"));
        newAnimator.SetInteger("Stance", anim.GetInteger("Stance"));
    }

    #region Events

    /// <summary>
    /// Paired with RemoveEventsListeners in OnDisable. When GameMaster.inst is missing, its
    /// listeners are skipped and an error is logged.
    /// </summary>
    protected virtual void AddEventListeners()
    {
        _eventMgr.AddListener<CharAreaCapturedEvent>(OnCapturedArea);
        _eventMgr.AddListener<DeathEvent>(OnDeath);
        _eventMgr.AddListener<RespwanEvent>(OnRespwan);
        _eventMgr.AddListener<EnemyKilledEvent>(OnEnemyKilled);
        _eventMgr.AddListener<CharStateChangedEvent>(OnCharStateChanged);
        _eventMgr.AddListener<HealthChangedEvent>(OnHealthChanged);       

        // Listeners from outside char class
        if (GameMaster.inst)
        {
            GameMaster.inst.eventManager.AddListener<Events.Game.GameStatusChanged>(OnGameStatusChanged);
            GameMaster.inst.eventManager.AddListener<Events.Game.CharKilledEvent>(OnCharKilled);
        }
        else
        {
            Debug.LogError("COULDNT FIND GAMEMASTER");
        }
    }
    protected virtual void RemoveEventsListeners()
    {
        _eventMgr.RemoveListener<CharAreaCapturedEvent>(OnCapturedArea);
        _eventMgr.RemoveListener<DeathEvent>(OnDeath);
        _eventMgr.RemoveListener<RespwanEvent>(OnRespwan);
        _eventMgr.RemoveListener<EnemyKilledEvent>(OnEnemyKilled);
        _eventMgr.RemoveListener<CharStateChangedEvent>(OnCharStateChanged);
        _eventMgr.RemoveListener<HealthChangedEvent>(OnHealthChanged);

        // Listeners from outside char class
        if (GameMaster.inst)
        {
            GameMaster.inst.eventManager.RemoveListener<Events.Game.GameStatusChanged>(OnGameStatusChanged);
            GameMaster.inst.eventManager.RemoveListener<Events.Game.CharKilledEvent>(OnCharKilled);
        }
        else
        {
            Debug.LogError("COULDNT FIND GAMEMASTER");
        }
    }   

    /// <summary>
    /// This and OnCharKilled are empty hooks for subclasses, subscribed to GameMaster's events by
    /// AddEventListeners.
    /// </summary>
    protected virtual void OnGameStatusChanged(Events.Game.GameStatusChanged e)
    {

    }
    protected virtual void OnCharKilled(Events.Game.CharKilledEvent e)
    {

    }


    /// <summary>
    /// Reached through RespwanEvent on _eventMgr. Health is reset to maxHealth with a zero vector,
    /// and then every client marks the character alive and resumes transform sync, undoing
    /// OnDeathRPC.
    /// </summary>
    public virtual void OnRespwan(RespwanEvent e)
    {
        charVitality.AdjCurHealthNET(charVitality.maxHealth, new Vector3());
        photonView.RPC("OnRespwanRPC", PhotonTargets.All);
    }
    [RPC]
    protected void OnRespwanRPC()
    {
        isAlive = true;
        GetComponent<PhotonTransformView>().enabled = true;
    }
    /// <summary>
    /// Only the owner reacts, so the death RPC and the death count increment are each sent once
    /// rather than by every client.
    /// </summary>
    protected virtual void OnDeath(DeathEvent e)
    {       
        if (photonView.isMine)
        {
            photonView.RPC("OnDeathRPC", PhotonTargets.All);
            stats.AdjustPlayerStatsNET(0, 1);
        }
    }
    [RPC]
    protected void OnDeathRPC()
    {
        // Transform sync is stopped so the parked position set below is not synced; OnRespwanRPC
        // turns it back on.
        GetComponent<PhotonTransformView>().enabled = false;

        Ragdoll _ragdoll = GetComponent<Ragdoll>();

        if (_ragdoll)
        {
            _ragdoll.SpwanRagdoll();
        }

        transform.position = new Vector3(9999,-9999,9999); // Position is needed for Raycast Hit distance calculation so it cannot be deactivated. this would lead to wrong distance calculation                
        StopAllCoroutines();
        isAlive = false;
        _actCapturArea = null;
    }
    protected virtual void OnCapturedArea(CharAreaCapturedEvent e)
    {

    }
    /// <summary>
    /// Adds one kill to the stats on all clients, then announces the killer's and victim's names
    /// and sides through InfoManager.
    /// </summary>
    protected virtual void OnEnemyKilled(EnemyKilledEvent e)
    {
        stats.AdjustPlayerStatsNET(1, 0);              
        InfoManager.inst.SpwanKillEventNET(_name, e.CharKilled._name, _mySide, e.CharKilled._mySide);
    }
    protected virtual void OnCharStateChanged(CharStateChangedEvent e)
    {

    }
    protected virtual void OnHealthChanged(HealthChangedEvent e)
    {

    }

    protected virtual void OnCharInit(CharInitializedEvent e)
    {

    }
    #endregion
}
