/*
 * Plays pooled visual effects on every client through Photon RPCs. Awake publishes the singleton
 * and the effect index table. Start pools each prefab in effects, builds a tag-to-prefab map from
 * the impact effect list, and pools those prefabs plus the bullet hole. Effects are chosen either
 * by array index, clamped to the last effect when too large, or by the tag of the object that was
 * hit.
 */
using Events;
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;

[RequireComponent(typeof(PhotonView))]
public class VFXController : Photon.MonoBehaviour
{
    public static VFXController inst;

    public GameObject[] effects;

    [System.Serializable]
    public class BulletHoles
    {
        public GameObject _bulletHole1Prefab;
    }

    [SerializeField]
    private BulletHoles _bulletHoles;

    /// <summary>
    /// The static copy lets callers read effect indices without holding an instance.
    /// </summary>
    public static VFXController.EffectIndexes index;
    public EffectIndexes indexes = new EffectIndexes();

    [System.Serializable]
    public class EffectIndexes
    {
        public int dirt;
        public int blood;
        public int metall;
        public int wood;
        public int concrete;
        public int explosion;
    }

    [SerializeField]
    private List<GameObject> _impactEffetcts = new List<GameObject>();

    /// <summary>
    /// Unity does not serialize a Dictionary, so this is filled at runtime from _impactEffetcts.
    /// </summary>
    [SerializeField]
    private Dictionary<string, GameObject> _impactEffectsDict = new Dictionary<string, GameObject>();

    public void Awake()
    {
        inst = this;
        index = indexes;
    }

    private void Start()
    {
        foreach (GameObject effect in effects)
        {
            effect.CreatePool();
        }
        InitImpactEffects();
    }

    private void InitImpactEffects()
    {
        foreach (GameObject impactEffect in _impactEffetcts)
        {
            // Tags must be unique, because Add throws on a duplicate key.
            _impactEffectsDict.Add(impactEffect.tag, impactEffect);
        }
        CreatePools();
    }

    private void CreatePools()
    {
        foreach (KeyValuePair<string, GameObject> entry in _impactEffectsDict)
        {
            entry.Value.CreatePool();
        }
        _bulletHoles._bulletHole1Prefab.CreatePool();
    }

    private void OnLevelWasLoaded(int level)
    {
        // The impact and bullet-hole pools are recreated after each level load.
        CreatePools();
    }

    public void PlayVFX_NET(int anIndexNumber, Vector3 aPosition, Quaternion rot)
    {
        photonView.RPC("PlayVFX_RPC", PhotonTargets.All, anIndexNumber, aPosition, rot);
    }

    [RPC]
    protected void PlayVFX_RPC(int anIndexNumber, Vector3 aPosition, Quaternion rot)
    {
        // Only the upper bound is checked; for example, index 7 with 5 effects plays index 4.
        if (anIndexNumber >= effects.Length)
        {
            Debug.LogWarning("Invaild index for Effect, playing last Effect in array");
            anIndexNumber = effects.Length - 1;
        }
        effects[anIndexNumber].Spawn(aPosition, rot);
    }

    public void PlayVFX_Instantiated_NET(int anIndexNumber, Vector3 aPosition, Quaternion rot)
    {
        photonView.RPC("PlayVFX_Instantiated_RPC", PhotonTargets.All, anIndexNumber, aPosition, rot);
    }

    [RPC]
    protected void PlayVFX_Instantiated_RPC(int anIndexNumber, Vector3 aPosition, Quaternion rot)
    {
        if (anIndexNumber >= effects.Length)
        {
            Debug.LogWarning("Invaild index for Effect, playing last Effect in array");
            anIndexNumber = effects.Length - 1;
        }
        // This path uses Instantiate instead of the pool's Spawn.
        Instantiate(effects[anIndexNumber], aPosition, rot);
    }

    public void PlayImpactEffectNET(string hitGoTag, Vector3 hitPos, Vector3 hitNormal)
    {
        photonView.RPC("PlayImpactEffectRPC", PhotonTargets.All, hitGoTag, hitPos, hitNormal);
    }

    [RPC]
    protected void PlayImpactEffectRPC(string hitGoTag, Vector3 pos, Vector3 hitNormal)
    {
        // An unknown tag produces neither an effect nor a bullet hole.
        if (_impactEffectsDict.ContainsKey(hitGoTag))
        {
            Quaternion rot = Quaternion.LookRotation(hitNormal);
            // A null entry skips the effect, but the bullet hole is still placed.
            if (_impactEffectsDict[hitGoTag])
                _impactEffectsDict[hitGoTag].Spawn(pos, rot);

            // Characters get the impact effect but no bullet hole.
            if (hitGoTag != "Character")
            {
                GameObject bulletHole = _bulletHoles._bulletHole1Prefab.Spawn(pos, rot);
                // LookRotation points forward along the hit normal, so this moves the hole 0.025
                // units off the surface.
                bulletHole.transform.position = bulletHole.transform.TransformPoint(new Vector3(0, 0, 0.025f));
            }
        }
    }
}
