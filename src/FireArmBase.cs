/*
 * Shared firearm logic. It keeps base and active stats and allows firing only when not reloading,
 * with rounds in the magazine and no per-shot cooldown running. While enabled it listens for
 * FinishedReload on the owning Character's event manager. Subclasses call IsFireAllowed, then
 * OnFired to spend a round and start the cooldown. SetReload enters the reloading state, which
 * OnFinishedReload clears.
 */
using System.Collections;
using UnityEngine;

public class FireArmBase : Weapon
{
    public FPS.AmmoType _ammoType;
    public FPS.FireMode _actFireMode;
    public FPS.FireMode[] _fireModesAllowed = new FPS.FireMode[1];
    public int _shotSoundInde;

    protected bool _waitForFireRate;
    private float secondsPerShot;
    [SerializeField]
    private Stats baseStats = new Stats();
    [SerializeField]
    private Stats actStats = new Stats();

    [System.Serializable]
    public class RecoliSettings
    {
        public Vector3 offsetPos = new Vector3(0, 0, -0.1f);
        public float strengh = 1;
    }

    [System.Serializable]
    public class Stats
    {
        public const float _maxDamage = 100;
        public const float _maxUnAccuracy = 10;
        public const float _maxMuzzleVelocity = 1200;
        public const float _maxRpm = 1000;

        public int _maxMagAmmo;

        [Range(0, _maxRpm)]
        public float _rpm;

        [Range(0, _maxDamage)]
        public float _damage = 20;

        [Tooltip("Auf 100m max. Abweichung in m")]
        [Range(0, _maxUnAccuracy)]
        public float _unAccuracy = 0.5f;

        [Range(350, _maxMuzzleVelocity)]
        public float _muzzleVelocity = 450;

        [Range(0, 10)]
        [Tooltip("For Mouse Effect")]
        public float _recoilStrengh = 1;
        public RecoliSettings recoilSettings = new RecoliSettings();

        /// <summary>
        /// Adds another Stats and clamps each changed field to 0 and its max; magazine size, recoil
        /// strength and recoilSettings are left alone. Example: damage 90 plus 20 becomes 100.
        /// </summary>
        public void AddStats(Stats added)
        {
            _damage = Mathf.Clamp(_damage + added._damage, 0, _maxDamage);
            _unAccuracy = Mathf.Clamp(_unAccuracy + added._unAccuracy, 0, _maxUnAccuracy);
            _muzzleVelocity = Mathf.Clamp(_muzzleVelocity + added._muzzleVelocity, 0, _maxMuzzleVelocity);
            _rpm = Mathf.Clamp(_rpm + added._rpm, 0, _maxRpm);
        }

        public Stats ShallowCopy()
        {
            return (Stats)this.MemberwiseClone();
        }
    }

    protected virtual void Awake()
    {
        base.Awake();
        // Must run before OnEnable reads GetActStats for the fire rate.
        actStats = baseStats.ShallowCopy();
        muzzleEffet = GetComponentInChildren<MuzzleEffect>();
        _isReloading = false;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Cleared here because OnDisable's StopAllCoroutines can end a fire-rate wait before it
        // resets the flag.
        _waitForFireRate = false;
        _isReloading = false;
        transform.root.GetComponent<Character>()._eventMgr.AddListener<Events.Char.FinishedReload>(OnFinishedReload);

        // Read once per enable, so rpm changes made later apply only after the weapon is
        // re-enabled. Example: 600 rpm gives 0.1 s between shots.
        secondsPerShot = 60 / GetActStats._rpm;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        transform.root.GetComponent<Character>()._eventMgr.RemoveListener<Events.Char.FinishedReload>(OnFinishedReload);
        StopAllCoroutines();
    }

    public MuzzleEffect muzzleEffet { get; set; }

    public Stats GetActStats
    {
        get
        {
            return actStats;
        }
    }

    public override void Fire()
    {
        base.Fire();
    }

    protected override bool IsFireAllowed()
    {
        if (!_isReloading && _actMagAmmo > 0 && !_waitForFireRate)
        {
            return true;
        }
        return false;
    }

    protected virtual void OnFired()
    {
        _actMagAmmo--;
        // Clamped so a call on an empty magazine cannot leave a negative count.
        if (_actMagAmmo <= 0)
        {
            _actMagAmmo = 0;
        }
        StartCoroutine(WaitForFireRate());
    }

    protected IEnumerator WaitForFireRate()
    {
        // While set, IsFireAllowed refuses to fire, so shots are spaced by secondsPerShot.
        _waitForFireRate = true;
        yield return new WaitForSeconds(secondsPerShot);
        _waitForFireRate = false;
    }

    public virtual void SetReload()
    {
        _isReloading = true;
    }

    protected override void OnFinishedReload(Events.Char.FinishedReload e)
    {
        _isReloading = false;
    }
}
