/*
 * Moves a pooled bullet by hand in Update: each frame it advances along forward, drops under
 * gravity, moves the transform and linecasts from the previous to the new point against
 * _whatToHit. A hit on an enemy character applies damage and may raise a kill event through the
 * owner; any counted hit plays a networked impact effect, handles a rigidbody and recycles the
 * bullet. weapon and myPlayerController are dereferenced on hits, so the spawner must set them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Player;

public class Projectile : MonoBehaviour
{
    public LayerMask _whatToHit;

    public float actVelocity;
    public Vector3 actpos;
    public Vector3 velocity;

    private float gravity = (9.81f);

    public float muzzleVelocity = 800;

    private Vector3 prevPos = Vector3.zero;

    public Transform spawnpoint;
    private float lifetime;


    #region PublicProperties

    public Player.PlayerController myPlayerController { get; set; }


    #endregion

    private float lifetimeSquaredStep = 0;
    private Transform tr;

    public FireArmBase weapon { get; set; }

    void Awake()
    {
        tr = this.transform;
    }

    /// <summary>
    /// Resets all flight state from the current transform, so a reused bullet starts fresh, and
    /// clears hit.point so the debug line is not drawn to an old hit.
    /// </summary>
    void OnEnable()
    {
        lifetime = 0;
        velocity = tr.forward * muzzleVelocity;
        actpos = tr.position;
        prevPos = actpos;
        hit.point = Vector3.zero;

    }
    void OnDisable()
    {
        StopAllCoroutines();
    }

    void Start()
    {
        velocity = tr.forward * muzzleVelocity;
        actpos = tr.position;
        prevPos = actpos;
    }

    void FixedUpdate()
    {
    }

    protected GameObject hitParicle;
    protected GameObject hitParicle_Dirt;
    protected GameObject hitParicle_Wood;
    protected GameObject bloodParticle;
    protected GameObject bulletHole;


    private RaycastHit hit;
    private Transform currentHitTransform;
    void Update()
    {
        lifetime += Time.deltaTime;

        if (lifetime > 2.5f)
        {
            this.gameObject.Recycle();
        }

        // Drop per frame is the frame's share of 0.5*g*t², with t as total lifetime, so by
        // t = 0.1 s y has fallen about 0.049 m. Forward travel at 800 m/s and 0.02 s per frame is 16 m.
        lifetimeSquaredStep = lifetime * lifetime - (lifetime - Time.deltaTime) * (lifetime - Time.deltaTime);

        //snap to tr
        actpos += tr.forward * Vector3.Magnitude(velocity) * Time.deltaTime;
        actpos.y += -1 * (gravity * 0.5f * lifetimeSquaredStep);

        if (lifetime > 0.001)
        {
            //Draws the debug line, for a more reliable detection that a bullet went the asumed way.
            if (hit.point != Vector3.zero)
            {
                Debug.DrawLine(prevPos, hit.point, Color.red, 80.0f);
            }
            else
            {
                Debug.DrawLine(prevPos, actpos, Color.red, 80.0f);
            }
        }
        tr.position = actpos;
        DetectHit();
        prevPos = tr.position;
    }

    void DetectHit()
    {
        // Tests only the segment travelled this frame, so fast bullets cannot pass through thin
        // colliders between frames.
        if (Physics.Linecast(prevPos, actpos, out hit, _whatToHit))
        {
            float distance = 0.001f;
            currentHitTransform = hit.transform.root;
            // Hits on the firing weapon's own hierarchy are ignored, and the bullet keeps flying.
            if (currentHitTransform == weapon.transform.root)
            {
                return;
            }
            if (currentHitTransform.tag == "Character")
            {
                OnCharHit(currentHitTransform, hit);
            }
            PlayImpactEffectNET(hit.collider.tag, hit);
            CheckForAndApplyForce(hit, prevPos);

            this.gameObject.Recycle();
        }
    }

    void OnCharHit(Transform root, RaycastHit hit)
    {
        Character hitChar = root.GetComponent<Character>();
        // Same-side characters take no damage.
        if (hitChar && hitChar._mySide != myPlayerController._mySide)
        {
            CharVitality vitality = hitChar.GetComponent<CharVitality>();

            UIManager.inst._Hud.ShowHitIndicator();

            if (vitality)
            {
                Vector3 hitDirecStr = myPlayerController.transform.position - hit.point;


                // Health is compared before the damage is applied: at 30 health and 35 damage,
                // diff is -5, so this hit counts as the kill. The curHealth > 0 check keeps
                // already-dead targets from being counted again.
                float diff = vitality.curHealth - weapon.GetActStats._damage;

                if (vitality.curHealth > 0)
                {
                    vitality.AdjCurHealthNET(-weapon.GetActStats._damage, hitDirecStr);

                    if (diff <= 0)
                    {
                        myPlayerController._eventMgr.Raise(new Events.Char.EnemyKilledEvent(hitChar));
                    }
                }

            }
        }
    }

    void CheckForAndApplyForce(RaycastHit hit, Vector3 actPos)
    {
        //Apply force to intersecting objects
        Rigidbody rb = hit.rigidbody;
        // Only non-kinematic rigidbodies are passed on.
        if (rb && !rb.isKinematic)
        {
            StartCoroutine(AddForceOnHit(hit, actPos));
        }



    }

    void PlayImpactEffectNET(string objTag, RaycastHit hit)
    {
        VFXController.inst.PlayImpactEffectNET(objTag, hit.point, hit.normal);
    }


    protected IEnumerator AddForceOnHit(RaycastHit hit, Vector3 actPos)
    {
        //Calculate direction by substracting the hit-location from the forward position of the projectile.
        Vector3 direction = hit.transform.position - actPos;

        hit.rigidbody.isKinematic = false;

        yield return null;
    }

}
