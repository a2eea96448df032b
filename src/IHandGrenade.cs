/*
 * Player-held grenade weapon. Fire, allowed when not reloading and with grenades left, spends one,
 * triggers the networked and local Fire animations, raises the ammo event and enters the reloading
 * state. On the owning client, ThrowGrenade hides the held item and spawns the networked grenade,
 * passing force along the camera and the fuse time. FinishedReload clears reloading and shows the
 * item again if any remain. The local player's upper body is shown only while this weapon is
 * enabled.
 */
using UnityEngine;
using FPS;
using Player;

public class IHandGrenade : WeaponSceneAndEgo, ISceneItem
{
    [System.Serializable]
    public class ForceSettings
    {
        public float ThrowForce = 100;
        public Vector3 localForcePos = Vector3.zero;
    }

    private Character _char;

    private Player.PlayerController player;
    private MeshRenderer[] _meshRenderer;

    [SerializeField]
    private float _explosiveRadius = 10;
    [SerializeField]
    private float _damage = 40;
    [SerializeField]
    private float _waitTimeBetweenThrows = 2f;
    [SerializeField]
    private string _prefabName = "PREFABNAME";

    [SerializeField]
    private ForceSettings forceSettings = new ForceSettings();


    public int _maxAmmo = 4;
    /// <summary>
    /// Fuse delay in seconds, sent to the spawned grenade as instantiation data.
    /// </summary>
    float _countDown = 4;
    protected override void Awake()
    {
        base.Awake();
        _meshRenderer = GetComponentsInChildren<MeshRenderer>();
        player = transform.root.GetComponent<PlayerController>();
        _char = transform.root.GetComponent<Character>();


    }

    protected override void OnEnable()
    {
        base.OnEnable();
        _isReloading = false;
        transform.root.GetComponent<Character>()._eventMgr.AddListener<Events.Char.FinishedReload>(OnFinishedReload);
        // Applies only when this weapon belongs to the local player.
        if (NetworkManager.inst && NetworkManager.inst.myPlayer == player)
        {
            player.effectController.LocalShowUpperBody(true);
        }

    }
    void OnDisable()
    {
        transform.root.GetComponent<Character>()._eventMgr.RemoveListener<Events.Char.FinishedReload>(OnFinishedReload);
        if (NetworkManager.inst && NetworkManager.inst.myPlayer == player)
        {
            player.effectController.LocalShowUpperBody(false);
        }
    }
    #region ISceneItem

    public override void Fire()
    {

        if (IsFireAllowed())
        {
            Debug.Log("Fired");
            player.effectController.SetAnimTriggerNet("Fire");

            _actMagAmmo--;
            // IsFireAllowed requires at least one grenade, so the count after the decrement is 0
            // or more.
            if (_actMagAmmo < 0)
            {
                _actMagAmmo = 0;
            }

            player.activeWeapon._anim.SetTrigger("Fire");
            // Blocks further throws until FinishedReload arrives.
            _isReloading = true;
            _char._eventMgr.Raise(ammoChangedEvent);

        }
    }
    protected override bool IsFireAllowed()
    {
        if (!_isReloading && _actMagAmmo > 0)
        {
            return true;
        }
        return false;
    }

    #endregion ISceneItem
    #region Methods
    public void ThrowGrenade()
    {
        if (transform.root.GetComponent<PhotonView>().isMine)
        {
            // Camera forward is a unit vector, so ThrowForce 100 gives a force of magnitude 100.
            Vector3 throwForce = forceSettings.ThrowForce * player.mainCam.transform.forward;

            // The order is fixed: force at 0 and fuse at 1, read by HandGrenadePrefab.Start.
            object[] _objData = new object[2];
            _objData[0] = throwForce;
            _objData[1] = _countDown;
            SetMeshRendererNET(false);
            GameObject grenade = SpwanController.inst.InstantiatePhoton(_prefabName, transform.position, transform.rotation, 0, _objData);

        }
        else
        {
            Debug.Log("NOT MY PHOTONVIEW");
        }
    }

    private void SetMeshRendererNET(bool set)
    {
        _char.effectController.SetActiveItemRenderer(set);
    }

    #endregion Methods
    #region Overrided Methods
    protected override void OnFinishedReload(Events.Char.FinishedReload e)
    {
        _isReloading = false;
        // With none left the item stays hidden.
        if (_actMagAmmo > 0)
        {
            SetMeshRendererNET(true);
        }
    }
    #endregion Overrided Methods
}
