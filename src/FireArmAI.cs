/*
 * Drives an AI-held firearm. Fire passes the base gate, spends a round, casts a ray from
 * shootFromTr toward the current target's visible point and damages any character it hits. Spread
 * comes from the weapon's inaccuracy plus a term for low aim skill, and both are scaled by a
 * recoil ratio. Each shot raises that ratio and Update lowers it back to 1. A reload ends after a
 * fixed 1.5-second coroutine, and an empty magazine starts a reload both after a shot and when the
 * weapon is enabled again.
 */
using AI;
using System.Collections;
using UnityEngine;

public class FireArmAI : FireArmBase, ISceneItem
{
    public bool debug;
    public Transform shootFromTr;
    public bool isBoltReload;
    /// <summary>
    /// Found on the root object in Awake; Fire, SetReload and the hit code all use it without a
    /// null check.
    /// </summary>
    protected AIController ai;
    public float _maxRecoilEffect = 6;
    /// <summary>
    /// Spread multiplier kept between 1 and _maxRecoilEffect. With strength 1, three quick shots
    /// take it from 1 to 4, and Update brings it back to 1 in 0.75 s.
    /// </summary>
    protected float _sumOfRecoilEffectRatio = 1;

    protected override void Awake()
    {
        base.Awake();

        ai = transform.root.GetComponent<AIController>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // A reload cut off by OnDisable starts again, so the magazine is refilled.
        if (_actMagAmmo == 0)
        {
            SetReload();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void Update()
    {
        base.Update();
        UpdateRecoilEffectRatio();
    }

    protected void UpdateRecoilEffectRatio()
    {
        if (_sumOfRecoilEffectRatio > 1)
        {
            // Decays 4 per second and snaps to exactly 1, so a value just above 1 cannot drift
            // below the floor.
            _sumOfRecoilEffectRatio -= (Time.deltaTime * 4);
            if (_sumOfRecoilEffectRatio <= 1)
            {
                _sumOfRecoilEffectRatio = 1;
            }
        }
    }

    public override void Fire()
    {
        base.Fire();

        if (IsFireAllowed())
        {
            OnFired();
            RayShoot(ai._targetAct.visiblePoint);
            ai.effectController.PlaySceneWeaponFireEffect();
            RecoilApply();
        }
    }

    public override void SetReload()
    {
        base.SetReload();
        ai.anim.SetTrigger("Reload");
        // The coroutine ends the reload after 1.5 s whatever the animation length; FinishedReload
        // also refills if it arrives.
        StartCoroutine(WaitToReloadEnd(1.5f));
    }

    #region Overrided Methods

    protected override void OnFired()
    {
        base.OnFired();
        // The base call has already spent the round and started the fire-rate wait, so the reload
        // is checked against the updated count.
        if (_actMagAmmo == 0)
        {
            SetReload();
        }
    }

    #endregion Overrided Methods
    #region Methods

    protected virtual void RecoilApply()
    {
        _sumOfRecoilEffectRatio += GetActStats.recoilSettings.strengh;
        _sumOfRecoilEffectRatio = Mathf.Clamp(_sumOfRecoilEffectRatio, 1, _maxRecoilEffect);
    }

    protected virtual void RayShoot(Vector3 targetPos)
    {
        // The random 2D offset is turned into world space relative to shootFromTr, scaled by
        // recoil, and added to the unit aim direction. An offset of 0.05 tilts the ray by about
        // 0.05 radians.
        Vector3 unacc = shootFromTr.TransformDirection(GetUnaccuracy(ai._skills.aimSkill)) * _sumOfRecoilEffectRatio;

        Vector3 targetDir = (targetPos - shootFromTr.position).normalized;
        targetDir = targetDir + unacc;


        Ray ray = new Ray(shootFromTr.position, targetDir);
        if (debug)
        {
            Debug.DrawRay(transform.position, targetDir * 9999, Color.black, 5);
        }


        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            Transform hitRoot = hit.transform.root;
            // The tag is checked on the hit's root, so a hit on any child collider of a tagged
            // character counts.
            if (hitRoot.tag == "Character")
            {
                OnCharHit(hit);
            }
            VFXController.inst.PlayImpactEffectNET(hit.collider.tag, hit.point, hit.normal);

        }
    }

    private void OnCharHit(RaycastHit hit)
    {
        Character hitChar = hit.transform.root.GetComponent<Character>();
        if (hitChar)
        {
            CharVitality vital = hitChar.GetComponent<CharVitality>();
            if (vital)
            {
                Vector3 hitDir = ai.transform.position - hit.point;
                // Remaining health is computed before damage is applied, so only the shot that
                // takes a living character to zero or below raises the kill event. With 15 health
                // and 20 damage the result is -5 and the event is raised once; later hits at 0
                // health skip the block.
                float _remainHealth = vital.curHealth - GetActStats._damage;
                if (vital.curHealth > 0)
                {
                    vital.AdjCurHealthNET(-GetActStats._damage, hitDir);
                    if (_remainHealth <= 0)
                    {
                        ai._eventMgr.Raise(new Events.Char.EnemyKilledEvent(hitChar));
                    }
                }
            }
        }
    }

    protected Vector3 GetUnaccuracy(float aimSkill)
    {
        Vector2 insideUnitCircle = Random.insideUnitCircle * GetActStats._unAccuracy * 0.01f;
        // An aimSkill of 1 cancels this term and 0 adds up to 0.05. The base term uses _unAccuracy
        // 0.5 for a radius of 0.005.
        Vector2 addUnit = Random.insideUnitCircle * (-aimSkill + 1) * 0.05f;
        return insideUnitCircle + addUnit;
    }

    protected IEnumerator WaitToReloadEnd(float delay)
    {
        yield return new WaitForSeconds(delay);

        _isReloading = false;
        // Refills to the full magazine size; there is no reserve ammo to draw from.
        _actMagAmmo = GetActStats._maxMagAmmo;
    }

    protected override void OnFinishedReload(Events.Char.FinishedReload e)
    {
        base.OnFinishedReload(e);
        _actMagAmmo = GetActStats._maxMagAmmo;
        Debug.Log("OnFinishedReload");
    }

    #endregion Methods
}
