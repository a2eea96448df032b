/*
 * Tracks a capturable zone in a networked match. A trigger collider keeps a list of the characters
 * inside it. While anyone is present, a coroutine on the master client (or offline) recomputes a 0
 * to 100 capture value every captureRate seconds and sends it, with the superior side, to all
 * clients through ChangeCaptureStatus. Each client clamps the value, makes the zone neutral at 0
 * and calls ChangeOwner at 100, which recolours the flag and renderers and raises capture events.
 * Spawn positions come from child SpwanPoint components, and SetNeutralNet resets the zone for
 * every player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using FPS;
using Events.Game;
using Events.Char;

public class CaptureArea : Photon.MonoBehaviour
{
    /// <summary>
    /// When false, Start disables the collider and both trigger handlers return at once, so nobody
    /// is tracked and no capture progress is made.
    /// </summary>
    public bool isCaptureble             = true;

    /// <summary>
    /// Current owner; changed only by ChangeOwner, by ChangeCaptureStatus reaching 0, and by
    /// SetNeutralRPC.
    /// </summary>
    public Side ownedBy = Side.None;
    private Side lastOwner = Side.None;
    /// <summary>
    /// Side with strictly the most characters in the list at the last tick, or None on a tie or an
    /// empty area.
    /// </summary>
    public Side superiorSide = Side.None;
    /// <summary>
    /// Side that most recently drove the value down to 0; only this side can then raise it toward
    /// 100.
    /// </summary>
    public Side pointsOwnerShip = Side.None;
    public Side lastSuperiorSide = Side.None;
    /// <summary>
    /// Capture progress between 0 and captureValueMax; the master adds or subtracts each tick and
    /// every client clamps it on receipt.
    /// </summary>
    public float capturedValue;
    public float captureValueMax { get; private set; }

    [Range(1f, 10f), Tooltip("Max Percent to capture per Second")]
    public float captureSpeed           = 10f;
    /// <summary>
    /// Seconds between ticks of UpdateCaptureStatus; it also scales each tick's step, so
    /// captureSpeed stays a per-second rate. Example: two more attackers than others at
    /// captureSpeed 10 gives 2*10*0.15 = 3 per tick, about 20 per second.
    /// </summary>
    private float captureRate           = 0.15f;

    public Renderer _flagMeshRenderer;
    private Renderer[] render;

    /// <summary>
    /// Holds no duplicates, because AddCharToArea checks Contains first; dead or destroyed entries
    /// are pruned each tick by CheckIfCharsAlive.
    /// </summary>
    public List<Character> charsInAreaList = new List<Character>();
    private SpwanPoint[] _spwanPoints;
    /// <summary>
    /// Spawn positions read once in Awake and raised by 0.05 on y; they don't follow spawn points
    /// moved later.
    /// </summary>
    private Vector3[] _spwanPointsVecs;

    /// <summary>
    /// Coroutine wrapper for UpdateCaptureStatus; AddCharToArea replaces it whenever it is not
    /// running, and it is killed on disable or after a capture.
    /// </summary>
    private Job updateCaptureAreasJob;

    public Transform myTransform { get; set; }
    public float radius { get; private set; }
    
    void Awake ()
    {
        // The owner before the last change of owner.
        lastOwner = ownedBy;
        render = GetComponentsInChildren<Renderer>();
        myTransform = transform;
        InitializeSpwanPointVecs();
        // Requires a SphereCollider on this object; this is the collider's own radius, not scaled
        // by the transform.
        radius = GetComponent<SphereCollider>().radius;
        captureValueMax = 100f;
        // Hides every child MeshRenderer; SetColor still tints them through the render array
        // gathered above.
        DisableAllChildMeshRenderer();
    }

    private void Start ()
    {
        // Owned zones start fully captured at 100 and neutral ones at 0, the same thresholds
        // ChangeCaptureStatus uses.
        if(ownedBy == Side.None)
        {
            capturedValue = 0f;
        }
            
        else
        {
            capturedValue = 100f;
        }

        superiorSide = ownedBy;
        lastSuperiorSide = ownedBy;
        
        if(isCaptureble == false)
        {
            GetComponentInChildren<Collider>().enabled = false;
        }

        SetColor();
	}

    private void OnEnable ()
    {
        // A job is built here with a second argument of false; AddCharToArea builds a fresh one
        // whenever running is false.
        updateCaptureAreasJob = new Job(UpdateCaptureStatus(), false);
    }

    private void OnDisable ()
    {
        updateCaptureAreasJob.kill();        
    }

    private void InitializeSpwanPointVecs ()
    {
        _spwanPoints = GetComponentsInChildren<SpwanPoint>();
        Vector3 offset = new Vector3(0f, 0.05f);
        _spwanPointsVecs = new Vector3[_spwanPoints.Length];
        for(int i = 0; i < _spwanPoints.Length; i++)
        {  
            _spwanPointsVecs[i] = _spwanPoints[i].transform.position + offset;
        }
    }
    
	void OnTriggerEnter(Collider other)
	{
        if(isCaptureble == false)
        {
            return;
        }
        // Ignores trigger colliders on the other object, so only solid character colliders count.
        if(other.GetComponent<Collider>().isTrigger)
        {
            return;
        }

        // Looks up Character on the root, so a hit on any child collider maps to the whole
        // character.
        Character chr = other.transform.root.GetComponent<Character>();
        if(chr)
        {
            // Needs a Photon connection or offline mode; otherwise the character is neither
            // tracked nor notified.
            if(PhotonNetwork.connected || PhotonNetwork.offlineMode)
            {
                AddCharToArea(chr);
                chr._eventMgr.Raise(new EnterCaptureAreaEvent());
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(isCaptureble == false)
        {
            return;
        }
        if(other.GetComponent<Collider>().isTrigger)
        {
            return;
        }

        Character chr = other.transform.root.GetComponent<Character>();
        if(chr)
        {
            if(PhotonNetwork.connected || PhotonNetwork.offlineMode)
            {
                chr._actCapturArea = null;
                RemoveCharFromArea(chr);
                chr._eventMgr.Raise(new LeavCaptureAreaEvent());
            }
        }
    }

    void DisableAllChildMeshRenderer ()
    {
        MeshRenderer[] childrenRender = GetComponentsInChildren<MeshRenderer>();
        foreach(MeshRenderer r in childrenRender)
        {
            r.enabled = false;
        }
    }

    /// <summary>
    /// Adding the first character, or any character while the job is stopped, restarts the update
    /// coroutine; the zone is also stored on the character as its active capture area.
    /// </summary>
    void AddCharToArea (Character chr)
    {
        if(charsInAreaList.Contains(chr) == false)
        {
            charsInAreaList.Add(chr);
            if(updateCaptureAreasJob.running == false)
            {
                updateCaptureAreasJob = new Job(UpdateCaptureStatus());
            } 
            if(chr)
            {
                chr._actCapturArea = this;
            }
        }
    }

    void RemoveCharFromArea (Character chr)
    {
        if(charsInAreaList.Contains(chr))
        {
            charsInAreaList.Remove(chr);
            // Only player-controlled characters have their active area cleared here and get the
            // leave event.
            Player.PlayerController player = (chr as Player.PlayerController);
            if(player)
            {
                chr._actCapturArea = null;
                player._eventMgr.Raise(new LeavCaptureAreaEvent());
            }
        }
    }

    /// <summary>
    /// Runs only on the master client or offline; other clients return at once and get results
    /// through the RPC. The continue flag is read before dead characters are pruned, so one more
    /// tick runs after the list empties; that tick finds no superior side and leaves the value as
    /// it is.
    /// </summary>
    IEnumerator UpdateCaptureStatus ()
    {
        bool loop = true;
        if(PhotonNetwork.isMasterClient || PhotonNetwork.offlineMode)
        {  
            while(loop)
            {
                ComputeCaptureValue();
                // Sends every tick, even when nothing changed, so all clients, this one included,
                // apply the same value and thresholds.
                photonView.RPC("ChangeCaptureStatus", PhotonTargets.All, capturedValue, (int)superiorSide);
                loop = !(charsInAreaList.Count == 0);
                CheckIfCharsAlive();
                yield return new WaitForSeconds(captureRate);
            }
        }
        yield return null;
    }

    void CheckIfCharsAlive ()
    {
        if(charsInAreaList.Count <= 0)
            return;
        
        // Iterates backwards so that removing an entry doesn't shift the indices still to visit;
        // destroyed characters compare equal to null and are dropped too.
        for(int i = charsInAreaList.Count - 1; i >= 0; i--)
        {
            Character c = charsInAreaList[i];
            if(c == null || c.isAlive == false)
            {
                charsInAreaList.Remove(c);
            }
        }
    }

    /// <summary>
    /// Nothing changes on a tie or in an empty area. Otherwise max is the superior side's living
    /// characters and min is everyone else in the list, so the step is abs(max - min) *
    /// captureSpeed * captureRate. A side holding neither ownership nor pointsOwnerShip pulls the
    /// value down, the pointsOwnerShip side pushes it up, and an owner without pointsOwnerShip
    /// leaves it unchanged. Example: three Axis attackers against one Allies owner give diff 2 and
    /// a drop of 3 per tick.
    /// </summary>
    void ComputeCaptureValue ()
    {
        superiorSide = GetSideWithMostChars();
        if(superiorSide == Side.None) 
        {
           return;
        }

        int max = GetNumberOfCharsFromSide(superiorSide);
        int min = charsInAreaList.Count - max;
        int diff = max - min;

        if(ownedBy != superiorSide && pointsOwnerShip != superiorSide) 
        {
            capturedValue -= Mathf.Abs(diff) * captureSpeed * captureRate;
            //reduce
        }
        else if(pointsOwnerShip == superiorSide)
        {
            //increase
            capturedValue += Mathf.Abs(diff) * captureSpeed * captureRate;
        }
    }

    /// <summary>
    /// Runs on every client. At or below 0 the zone turns neutral and the superior side gains
    /// pointsOwnerShip, so it counts upward next. At or above 100 the value is clamped, and if the
    /// superior side isn't already the owner, it takes ownership. With superiorSide None, only the
    /// raw value is stored, with no clamping.
    /// </summary>
    [RPC]
    void ChangeCaptureStatus (float newCaptureValue, int _superiorSide)
    {
        capturedValue = newCaptureValue;
        superiorSide = (FPS.Side)_superiorSide;

        if(superiorSide == Side.None) 
        {
            return;
        }

        if(capturedValue <= 0f)
        {
            capturedValue = 0f;
            pointsOwnerShip = superiorSide;
            ownedBy = Side.None;
            SetColor();    
        }
        else if(capturedValue >= 100f)
        {
            capturedValue = 100f;

            if(ownedBy != superiorSide)
            {
                ChangeOwner((FPS.Side)_superiorSide);
                // The update loop stops once the zone is captured with only the new owner inside.
                // It restarts only when a new character enters.
                if(charsInAreaList.All(c => c._mySide == ownedBy))
                    updateCaptureAreasJob.kill();
            }
        }
    }

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so indices 0 to Length-1 can come out; at
    /// least one child SpwanPoint is required.
    /// </summary>
    public Vector3 GetRandomSpwanPos ()
    {
        int randomSapwnIndex = Random.Range(0, _spwanPoints.Length);
        return _spwanPointsVecs[randomSapwnIndex];
    }

    /// <summary>
    /// Returns the live transform rather than the cached, raised position.
    /// </summary>
    public Transform GetRandomSpwanTr ()
    {
        int randomSapwnIndex = Random.Range(0, _spwanPoints.Length);
        return _spwanPoints[randomSapwnIndex].transform;
    }

    /// <summary>
    /// Records the previous owner, recolours, and raises the global AreaCapturedEvent, then a
    /// CharAreaCapturedEvent for each living character of the new owner still in the area.
    /// </summary>
    [RPC]
    public void ChangeOwner (Side newOwner)
    {
        Debug.Log(newOwner);
        lastOwner = ownedBy;
        ownedBy = newOwner;
        SetColor();

        GameMaster.inst.eventManager.Raise(new AreaCapturedEvent(this)); 

        for(int i = 0; i < charsInAreaList.Count; i++)
        {
            if(charsInAreaList[i]._mySide == ownedBy && charsInAreaList[i].isAlive)
            {
                charsInAreaList[i]._eventMgr.Raise(new CharAreaCapturedEvent());
            }
        }
    }

    /// <summary>
    /// Buffered via the server, so players who join later also receive the neutral reset.
    /// </summary>
    public void SetNeutralNet ()
    {
        photonView.RPC("SetNeutralRPC", PhotonTargets.AllBufferedViaServer);
    }

    [RPC]
    private void SetNeutralRPC ()
    {
        Debug.Log(this.name + ": NEUTRAL");
        lastOwner = Side.None;
        ownedBy = Side.None;
        superiorSide = Side.None;
        pointsOwnerShip = Side.None;
        capturedValue = 0;
        SetColor();

        // Raises the same AreaCapturedEvent as a real capture, now with owner None.
        GameMaster.inst.eventManager.Raise(new AreaCapturedEvent(this)); 
    }

    /// <summary>
    /// Counts only the living characters of the side.
    /// </summary>
    private int GetNumberOfCharsFromSide (Side side)
    {
        int chars = 0;
        foreach(var c in charsInAreaList)
        {
            if(c._mySide == side && c.isAlive)
            {
                chars += 1;
            }
        }
        return chars;
    }

    /// <summary>
    /// Counts every listed character per side without checking isAlive. A side takes the lead only
    /// with a strictly higher count, and an equal count resets the result to None, so a tie at the
    /// top or an empty list gives None. Example: 2 Allies and 2 Axis give None; 3 Axis and 2 Allies
    /// give Axis.
    /// </summary>
    private Side GetSideWithMostChars ()
    {
        Side _side = Side.None;
        int numberOfChars = 0;
        int charCount = 0;

        foreach(Side side in System.Enum.GetValues(typeof(Side)))
        {
            charCount = 0;
            for(int i = 0; i < charsInAreaList.Count; i++)
            {
                if(charsInAreaList[i]._mySide == side)
                {
                    charCount += 1;
                }
            }  

            if(charCount > numberOfChars)
            {
                numberOfChars = charCount;
                _side = side;
            }
            else if(charCount == numberOfChars)
            {
                _side = Side.None;
            }          
        }
        return _side;
    }

    /// <summary>
    /// The colour is relative to the local player's side: white when neutral, blue when the local
    /// player's side owns the zone, red otherwise. NetworkManager.inst.myPlayer must be set. Tints
    /// the flag and every child renderer, hidden ones included.
    /// </summary>
    public void SetColor ()
    {
        Color col = Color.white;
        col = HelperFPS.GetFriendlyOrEnemyColor(NetworkManager.inst.myPlayer._mySide, ownedBy);

        if(_flagMeshRenderer)
        {
            _flagMeshRenderer.material.color = col;
        }

        foreach(var r in render)
        {
            r.material.color = col;
        }
    }
}
