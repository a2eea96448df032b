/*
 * Player-held firearm. A permitted Fire spends a round, raises the ammo event and spawns a pooled
 * projectile from the aligned marker with random spread. It then kicks the camera and mouse looks,
 * plays animation, muzzle and shell effects, and starts the fire-rate cooldown. Two coroutines
 * animate recoil on a named child transform: one pushes it toward an offset and rotation, the
 * other eases it back to zero. FinishedReload refills the magazine from the player's reserve ammo.
 * While enabled, the weapon switches drag settings when aiming changes and applies outfit
 * materials; on disable it restores its original parent.
 */
using FPS;
using System.Collections;
using UnityEngine;
using Player;

public class FireArmPlayer : FireArmBase
{

    [SerializeField]
    private GameObject bulletPrefab;
    protected PlayerController player;
    protected WDragRotation drag;
    /// <summary>
    /// The parent at Awake time; SetDefParent restores it on disable.
    /// </summary>
    protected Transform _defParent;
    protected AimPivot _aimPivot;
    protected ShellEjector _shellEcjector;

    /// <summary>
    /// The last child AllignRot with isStandard set, since the loop keeps overwriting. SpwanBullet
    /// needs it as its muzzle point and aim direction.
    /// </summary>
    public AllignRot actAllignrot { get; set; }

    [System.Serializable]
    public class DragOptionsAiming
    {
        public bool bRotate;
        public float maxMoveAmount = 5;
        public float mouseSensivity = 2;
        public float smoothSpeed = 3;
    }



    [SerializeField]
    private DragOptionsAiming dragOptions = new DragOptionsAiming();

    [System.Serializable]
    public class RecoilSettings
    {
        public string RecoilTransformName = "Recoil";

        public Vector3 recoilOffset = Vector3.zero;
        public Vector3 recoilAngleOffset = Vector3.zero;

        public float recoilSmooth = 0.1f;

        /// <summary>
        /// Evaluated over 0 to 2 while the kick runs 0 to 0.11 s. It stays at 100 for the first
        /// half, then falls to 0.
        /// </summary>
        public AnimationCurve recoilCurve = new AnimationCurve(new Keyframe(0, 100), new Keyframe(1, 100), new Keyframe(2, 0));
        public float rotSpeed = 5;

        public Transform _recoilParent { get; set; }

        public void Init(Transform root)
        {
            // The recoil transform is looked up by name anywhere under the root, so that name must
            // exist in the hierarchy.
            _recoilParent = Helper.GetChildGameObject(root.gameObject, RecoilTransformName).transform;
        }
    }

    public RecoilSettings _recoilSettings = new RecoilSettings();
    [SerializeField]
    private string _UpperbodyGoName = "UpperBody";

    protected override void Awake()
    {
        base.Awake();
        player = transform.root.GetComponent<PlayerController>();
        drag = transform.root.GetComponentInChildren<WDragRotation>();
        _shellEcjector = GetComponentInChildren<ShellEjector>();
        ObjectPoolExtensions.CreatePool(bulletPrefab);
        InitializeAllignRot();

        _recoilSettings.Init(transform.root);
        _aimPivot = transform.root.GetComponentInChildren<AimPivot>();
        _defParent = transform.parent;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        player._eventMgr.AddListener<Events.Char.Player.AimingChangedEvent>(OnAimingChanged);
        SetMatForEgoArms();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        player._eventMgr.RemoveListener<Events.Char.Player.AimingChangedEvent>(OnAimingChanged);
        StopAllCoroutines();
        SetDefParent();
    }

    private void InitializeAllignRot()
    {
        AllignRot[] ars = GetComponentsInChildren<AllignRot>();
        foreach (AllignRot ar in ars)
        {
            if (ar.isStandard)
            {
                actAllignrot = ar;
            }
        }
    }

    #region Overrided Methods

    public override void Fire()
    {
        if (IsFireAllowed())
        {
            base.Fire();
            OnFired();
        }
    }

    /// <summary>
    /// Replaces the base OnFired instead of calling it, so the decrement, clamp and cooldown start
    /// are repeated here.
    /// </summary>
    protected override void OnFired()
    {
        _actMagAmmo--;
        if (_actMagAmmo <= 0)
        {
            _actMagAmmo = 0;
        }
        player._eventMgr.Raise(ammoChangedEvent);

        SpwanBullet();


        player.recoil.FireNET(0.5f);
        foreach (FPS_MouseLook looker in player.MouseLooks)
        {
            looker.ApplyRecoilEffect(GetActStats._recoilStrengh);
        }
        ApplyRecoil();
        _anim.SetTrigger("Fire");
        muzzleEffet.PlayEffect();
        player.effectController.PlaySceneWeaponFireEffect();
        if (_shellEcjector)
        {
            _shellEcjector.Eject();
        }

        StartCoroutine(WaitForFireRate());
    }

    #endregion Overrided Methods
    #region Methods

    private void SpwanBullet()
    {
        Transform marker = actAllignrot.transform;
        Vector2 rndCirlce = Random.insideUnitCircle;
        Debug.DrawLine(marker.position, marker.TransformPoint(Vector3.forward * 500), Color.black, 20);
        // The aim point is 100 units ahead of the marker, offset inside a circle of radius
        // _unAccuracy. With 0.5 the offset is at most 0.5 units at 100, about 0.29 degrees.
        Vector3 target = marker.TransformPoint(new Vector3(rndCirlce.x * GetActStats._unAccuracy, rndCirlce.y * GetActStats._unAccuracy, 100));
        Quaternion bulletRotation = Quaternion.LookRotation(target - marker.position);
        // Spawned at the marker and rotated afterwards, because a pooled object keeps its rotation
        // from earlier use.
        GameObject bulletGo = ObjectPoolExtensions.Spawn(bulletPrefab, marker.position);
        bulletGo.transform.rotation = bulletRotation;
        Projectile bullet = bulletGo.GetComponent<Projectile>();
        bullet.weapon = this;
        bullet.muzzleVelocity = GetActStats._muzzleVelocity;
        bullet.myPlayerController = player;
    }

    public void SwitchFireMode()
    {
        if (_fireModesAllowed.Length <= 1)
        {
            return;
        }

        // Moves to the next allowed mode and wraps to index 0. With modes A, B, C and C active,
        // the result is A. If the active mode is not in the list, nothing changes.
        for (int i = 0; i < _fireModesAllowed.Length; i++)
        {
            if (_fireModesAllowed[i] == _actFireMode)
            {
                if ((i + 1) < _fireModesAllowed.Length)
                {
                    _actFireMode = _fireModesAllowed[i + 1];
                }
                else
                {
                    _actFireMode = _fireModesAllowed[0];
                }
                return;
            }
        }
    }

    protected virtual void ReloadMag()
    {
        int _actAmmoInPos = player.equipMgr._ammoDict[_ammoType];
        int _maxMagAmmo = GetActStats._maxMagAmmo;
        int _diff = _maxMagAmmo - _actMagAmmo;

        // The diff is never negative, so a reserve of at least a full magazine always covers it;
        // both first branches take only diff from reserve. Max 30, mag 10, reserve 50 or 25 gives
        // mag 30 and reserve minus 20. A reserve of 5 gives mag 15 and reserve minus 5.
        if (_actAmmoInPos >= _maxMagAmmo)
        {
            _actMagAmmo = _maxMagAmmo;
            player.equipMgr.AdjustAmmo(_ammoType, -_diff);
        }
        else if (_actAmmoInPos >= _diff)
        {
            _actMagAmmo = _maxMagAmmo;
            player.equipMgr.AdjustAmmo(_ammoType, -_diff);
        }
        else
        {
            _actMagAmmo += _actAmmoInPos;
            player.equipMgr.AdjustAmmo(_ammoType, -_actAmmoInPos);
        }
        if (_actMagAmmo <= 0)
        {
            _actMagAmmo = 0;
        }
    }
    #endregion Methods

    #region RecoilEffect

    protected virtual void ApplyRecoil()
    {
        // Started by name so it can be stopped by name, which leaves at most one kick running
        // after rapid shots.
        StopCoroutine("ApplyIkRecoil");
        StartCoroutine("ApplyIkRecoil");
    }
    #endregion RecoilEffect
    private void SetDefParent()
    {
        transform.parent = _defParent;
    }


    public System.Collections.IEnumerator ApplyIkRecoil()
    {
        // The return coroutine runs alongside this one, so during the 0.11 s kick the push toward
        // the target competes with the pull toward zero.
        StopCoroutine("MoveBackFromRecoil");
        StartCoroutine("MoveBackFromRecoil");

        Vector3 targetPos = _recoilSettings._recoilParent.localPosition + _recoilSettings.recoilOffset;
        Vector3 targetAngle = _recoilSettings.recoilAngleOffset;

        float randomScale = Random.Range(0.8f, 1.3f);
        // The int overload excludes the max, so the result is 1 or 2. 1 turns into -1, so yaw and
        // roll kick to a random side while pitch keeps its sign.
        float randomSign = Random.Range(1, 3);
        if (randomSign == 1)
        {
            randomSign = -1;
        }
        else
        {
            randomSign = 1;
        }

        targetAngle.x *= randomScale;
        targetAngle.y *= randomScale * randomSign;
        targetAngle.z *= randomScale * randomSign;



        float maxTime = 0.11f; //Time for Recoil
        // Maps 0 to 0.11 s onto the curve's keys from 0 to 2.
        float factorCurvToTime = 2 / maxTime;

        float time = 0;

        while (time < maxTime)
        {
            float smoothModifer = _recoilSettings.recoilCurve.Evaluate(time * factorCurvToTime);
            _recoilSettings._recoilParent.localPosition = Vector3.Lerp(_recoilSettings._recoilParent.localPosition, targetPos, _recoilSettings.recoilSmooth * smoothModifer * Time.deltaTime);
            _recoilSettings._recoilParent.Rotate(targetAngle * Time.deltaTime * _recoilSettings.rotSpeed * smoothModifer);
            time += Time.deltaTime;
            yield return null;
        }
    }

    public System.Collections.IEnumerator MoveBackFromRecoil()
    {
        float smoothTime = 0.5f;
        Transform recoilP = _recoilSettings._recoilParent;
        float t = 0;
        // Runs for three seconds of game time. A lerp factor of 0.5 halves the remaining offset
        // every frame, and the end snaps exactly to zero.
        while (t < 3)
        {
            recoilP.localPosition = Vector3.Lerp(recoilP.localPosition, Vector3.zero, smoothTime);
            recoilP.localRotation = Quaternion.Lerp(recoilP.localRotation, Quaternion.Euler(Vector3.zero), smoothTime);
            t += Time.deltaTime;
            yield return null;
        }
        recoilP.localPosition = Vector3.zero;
        recoilP.localEulerAngles = Vector3.zero;

    }

    protected void SetMatForEgoArms()
    {
        if (player)
        {
            GameObject upperBodyGo = Helper.GetChildGameObject(gameObject, _UpperbodyGoName);
            CharSceneEffectController.Outfit myOutfit = player.effectController.GetActOutfit();
            // Assigns the outfit's whole material array to the named UpperBody child, which must
            // have a SkinnedMeshRenderer.
            upperBodyGo.GetComponent<SkinnedMeshRenderer>().materials = myOutfit._matSettings._upperBodyMat;
        }
    }

#region Aiming
    protected virtual void OnAimingChanged(Events.Char.Player.AimingChangedEvent e)
    {
        Debug.Log("AIMING CHANGED EVENT");
        if (e.isAiming)
        {
            // Aiming applies this weapon's drag options; leaving aim restores the drag defaults.
            drag.SetValues(dragOptions.maxMoveAmount, dragOptions.smoothSpeed , dragOptions.mouseSensivity, dragOptions.bRotate);
        }
        else
        {
            drag.SetDefaultValues();
        }
    }

    #endregion Aiming
    #region Overrided Methods

    protected override void OnFinishedReload(Events.Char.FinishedReload e)
    {
        base.OnFinishedReload(e);
        Debug.Log("FINISHEDRELOAD");
        // The base call clears reloading first, then the magazine is refilled before the ammo
        // event is raised.
        ReloadMag();
        player._eventMgr.Raise(new Events.Char.AmmoChangedEvent());
    }

    #endregion Overrided Methods
}
