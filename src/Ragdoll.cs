/*
 * Builds a physics ragdoll copy of the character model. Awake pairs each Rigidbody in
 * ragdollPrefab with the model child of the same name. SpwanRagdoll later instantiates the prefab,
 * collects its Rigidbody transforms in the same order, copies each model bone's local pose onto
 * its counterpart and applies the character's current outfit. The ridgidbodies field holds the
 * prefab's bodies after Awake and the spawned copy's bodies after a spawn, so
 * SetRidgidbodiesKinematic acts on whichever set was stored last.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class Ragdoll : Photon.MonoBehaviour
{
    public List<Transform> ragdollBones = new List<Transform>();
    public List<Transform> modelBones = new List<Transform>();
    public GameObject ragdollPrefab;
    public GameObject characterModell;
    private GameObject tempRagdoll;
   
   
    private Rigidbody[] ridgidbodies;
    private Character _character;


    void Awake()
    {
        _character = transform.root.GetComponent<Character>();
        InitModelBones();

    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }


    void Start()
    {
    }


    public void SetRidgidbodiesKinematic(bool set)//SET RIDGIDBODY TO SKRIPTEDANIMATION NO PHSIKS
    {
        foreach (var r in ridgidbodies)
        {
            r.isKinematic = set;
        }
    }

    void InitRagdoll(Transform from)//GETS A NEW PROPABLE RAGDOLL WITH RIDGIDBODIES
    {
        ridgidbodies = from.GetComponentsInChildren<Rigidbody>(true);
        ragdollBones.Clear();
        foreach (var r in ridgidbodies)
        {
            ragdollBones.Add(r.transform);
        }
    }

    private void InitModelBones()//INIT FIRST CHARACTER MODEL RIDGIDBODY BONES
    {
        modelBones.Clear();
        ridgidbodies = ragdollPrefab.GetComponentsInChildren<Rigidbody>(true);

        foreach (var r in ridgidbodies)
        {
            // Looks up by name, so each prefab body's object name must exist somewhere under the
            // model; index i of modelBones matches the prefab's i-th body.
            var newBone = Helper.GetChildGameObject(characterModell, r.transform.name).transform;
            modelBones.Add(newBone);
            
        }
    }

    public void SpwanRagdoll()
    {
         StartCoroutine(SpwanRag(characterModell.transform.position, characterModell.transform.rotation));
    }

    IEnumerator SpwanRag(Vector3 pos, Quaternion rot)//SPWAN THE RAGDOLL 
    {
        tempRagdoll = Instantiate(ragdollPrefab, pos, Quaternion.identity) as GameObject;

        InitRagdoll(tempRagdoll.transform);
        SetRagdollOutfit(tempRagdoll);
        // Relies on the spawned copy listing its bodies in the same order as the prefab, so
        // ragdollBones[i] and modelBones[i] refer to the same bone.
        for(int i = 0; i < modelBones.Count; i++)
        {
            ragdollBones[i].localRotation = modelBones[i].localRotation;
            ragdollBones[i].localPosition = modelBones[i].localPosition;
        }
       yield return new WaitForEndOfFrame();
    }

    private void SetRagdollOutfit(GameObject spwanedRagdoll)
    {
        CharSceneEffectController charSceneEffects = transform.root.GetComponentInChildren<CharSceneEffectController>();
        RagdollPrefab ragPrefab = spwanedRagdoll.GetComponent<RagdollPrefab>();
        ragPrefab._meshRenderer.ApplyOutfit(charSceneEffects.GetActOutfit(), null);
    }

}
