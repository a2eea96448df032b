using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// HUD for the local player: ammo, health, time left, fire mode, hit flash and name tags over
/// living teammates.
/// </summary>
public class HUD_UI : UISubManager
{
    public UIKillfeed killfeed {get;set;}
	/// <summary>
	/// The quick info prefab.
	/// </summary>
	public GameObject quickInfoPrefab;
	/// <summary>
	/// The ammo text.
	/// </summary>
	public Text ammoText;
	/// <summary>
	/// The health text.
	/// </summary>
	public Text healthText;
	/// <summary>
	/// The time text.
	/// </summary>
	public Text timeText;
    /// <summary>
    /// Displays the actual firemode of the char.
    /// </summary>
    public Text fireModeTxt;

	[SerializeField]
	TeamMember3DHud _teamMember3dHud = new TeamMember3DHud();
    
    public Image hitIndicatorImage;
    RectTransform canvasRect;

    Job HitIndicatiorJob;

    protected override void Awake()
    {
        base.Awake();
        killfeed = GetComponentInChildren<UIKillfeed>();
        ObjectPoolExtensions.CreatePool(quickInfoPrefab);
        // Overlay positions are scaled by this canvas size, so it must be the canvas that holds
        // the overlays.
        canvasRect = this.transform.root.GetComponentInChildren<Canvas>().GetComponent<RectTransform>();
    }

    protected override void Start(){
        base.Start();
        Draw(false);
        // Drops all name tags whenever a bot is removed; they are rebuilt on the next FixedUpdate.
        AIMgr.aiRemovedEvent += ClearOverlayObjects;
    }

	public override void InitializeOnPlayerActive (Player.PlayerController player)
	{
		base.InitializeOnPlayerActive (player);
        // Removes the previous player's name tags before listening to the new player's events.
        ClearOverlayObjects();
        player._eventMgr.AddListener<Events.Char.AmmoChangedEvent>(OnAmmoChanged);
        player._eventMgr.AddListener<Events.Char.HealthChangedEvent>(OnHealthChanged);
	}

    void OnEnable(){
        ClearOverlayObjects();
    }

    void OnDisable(){
        StopAllCoroutines();
    }

    void OnDestroy(){
        AIMgr.aiRemovedEvent -= ClearOverlayObjects;
    }

    void Update(){
        // update position of 3d hud        
            if(player){
                Update3DHudPos();
            }
    }

    void FixedUpdate(){
        if(player){
            UpdateTeamMember3dHUDData();            
        }
    }

	#region Add - Remove Component Callbacks

    private void OnAmmoChanged(Events.Char.AmmoChangedEvent e){
        AdjustAmmoDisplayActWeapon();
    }

    private void OnHealthChanged(Events.Char.HealthChangedEvent e){
        healthText.text = e.actHealth.ToString();
    }
	#endregion

    /// <summary>
    /// Destroys every name tag and empties the dictionary, so the next data update creates them
    /// again.
    /// </summary>
    void ClearOverlayObjects(){
        foreach (var element in _teamMember3dHud._overlayDict)
        {
            Destroy(element.Value._root.gameObject);
        }
        Debug.Log("OnAiRemoved");
        _teamMember3dHud._overlayDict.Clear();
    }
	/// <summary>
	/// Draw the specified b.
	/// </summary>
	/// <param name="b">If set to <c>true</c> b.</param>
	public override void Draw(bool show){
		base.Draw(show);
		if(show){
			StartCoroutine(CountTimeLeft());
            // Hides the hit flash at once with zero duration, so it only shows after a hit.
            hitIndicatorImage.CrossFadeAlpha(0.0f,0.0f,true);
		}
		else{
			// Stops the clock along with any other coroutine on this object.
			StopAllCoroutines();
		}
	}

	/// <summary>
	/// Little example function to show how a more effecitient pool works.
	/// </summary>
	/// <param name="msg">Message.</param>
	public void SpwanQuickInfo(string msg){
		GameObject quickInfo = quickInfoPrefab.Spawn();
		quickInfo.transform.parent = this.transform;
	}

	/// <summary>
	/// Counts the time left.
	/// </summary>
	/// <returns>The time left.</returns>
	IEnumerator CountTimeLeft(){
		while(true){
            var timeLeft = (float)GamemodeManager.CurrentGamemode.GetTimeLeft();
            var minutes = Mathf.FloorToInt(timeLeft / 60F);
            var seconds = Mathf.FloorToInt(timeLeft - minutes * 60);
            string niceTime = string.Format("{0:0}:{1:00}", minutes, seconds);
			timeText.text = niceTime;
			yield return new WaitForSeconds(1);
		}
	}

	private void AdjustAmmoDisplayActWeapon(){
        var actWeapon = player.equipMgr.activeWeapon;
        if(!actWeapon){
            // -1 means no weapon; AdjustAmmoDisplay shows "-" for it.
            AdjustAmmoDisplay(-1,0);
        }
        var firearm_p = actWeapon as FireArmPlayer;
        if(firearm_p){
            // Shows the magazine count together with the reserve for this ammo type, taken from
            // the equipment's ammo dictionary.
            AdjustAmmoDisplay(firearm_p._actMagAmmo, player.equipMgr._ammoDict[firearm_p._ammoType]);
            return;
        }
        var grenade = actWeapon as IHandGrenade;
        if(grenade){
            // A reserve of 0 makes grenades show only the count in hand.
            AdjustAmmoDisplay(grenade._actMagAmmo, 0);
            return;
        }
	}

	private void AdjustAmmoDisplay(int actMag, int maxAmmo){
        if(actMag < 0){ // equals -1 if no weapon is equipped
            ammoText.text = "-";
            return;
        }
	    if(maxAmmo > 0){ // if there is a amx ammo for this weapon display its amount and the actmag ammo
            ammoText.text = actMag + " / " + maxAmmo;
        }
        else{ // the maxAmmo equals zero when it is infinite or only the actmag ammo should be displayed
            ammoText.text = actMag.ToString();
        }
	}

    public void ShowHitIndicator(){
        // Stops the running flash first so a fast series of hits starts it again instead of piling
        // up fades.
        if(HitIndicatiorJob != null){
            HitIndicatiorJob.kill();
        }
        HitIndicatiorJob = Job.make(HitIndicatior());
    }

    IEnumerator HitIndicatior(){
        var timeToshow = 0.3f;
        Debug.Log("HITINDICATOR");
        // Fades in over 0.15 s, holds for 0.3 s, then fades out over 0.8 s.
        hitIndicatorImage.CrossFadeAlpha(1.0f,0.15f,true);
        yield return new WaitForSeconds(timeToshow);
        hitIndicatorImage.CrossFadeAlpha(0.0f,0.8f,true);
    }

    public void ChangeFireModeTxt(FPS.FireMode newfiremode){
        fireModeTxt.text = System.Enum.GetName(typeof(FPS.FireMode),newfiremode);
    }

    /// <summary>
    /// Runs in FixedUpdate: adds tags for living teammates, refreshes their names and removes tags
    /// for the dead, for players on the other side, and for characters that were destroyed.
    /// </summary>
    void UpdateTeamMember3dHUDData(){
		if(!player){
			return;
		}
		/// Check all this characters in this room.
		foreach (var this_c in CharacterManager.charsInGame)
		{
			/// if one has changed its side remove his overlay.
			if(this_c._mySide == player._mySide && this_c.isAlive){
                // dont show overlay for own char
                if(this_c == player){
                    continue; 
                }

				/// if this char isn't in overlays already add him.
				if(!_teamMember3dHud._overlayDict.ContainsKey(this_c)){
					_teamMember3dHud.AddNewOverlay(this_c);
				}
				else{
					/// update if this char is in our overlay dictionary.
					_teamMember3dHud.UpdateTxt(this_c);
				}
			}
            /// remove overlay if the char is dead or the char changed his side
            else{
                if(_teamMember3dHud._overlayDict.ContainsKey(this_c)){
                    _teamMember3dHud.RemoveOverlay(this_c);
                }
            }
		}

		///  Check in our overlay dictionary wether there is any overlay wihtout an available encapsulated character.
        /// Since the dictionary has no update method we have to iterate this way.
        for (int i = 0; i < _teamMember3dHud._overlayDict.Count; i++)
        {
            var c = _teamMember3dHud._overlayDict.Keys.ElementAt(i); // this char could be null since it is set to null when it leaves
            if(!c || !c.gameObject)
            {
                Destroy(_teamMember3dHud._overlayDict[c]._root.gameObject);
                _teamMember3dHud._overlayDict.Remove(c);
                i--;
            }
        }
	}

    /// <summary>
    /// Updates the 3d hud position.
    /// </summary>
	void Update3DHudPos(){
        foreach (var entry in _teamMember3dHud._overlayDict)
        {
            if(entry.Key == null || entry.Key.gameObject == null){
                continue;
            }

            if(entry.Key.isAlive && entry.Key._mySide == NetworkManager.inst.myPlayer._mySide){
                entry.Value._root.gameObject.SetActive(true);
                // Puts the anchor 1.85 units above the character's position, roughly over the
                // head.
                var worldPos = entry.Key.transform.position + 1.85f * Vector3.up;
                var viewPos = player.mainCam.WorldToViewportPoint(worldPos);
                // Viewport z is negative for points behind the camera; those would otherwise
                // project mirrored onto the screen.
                if(viewPos.z < 0){ /// if view pos z is negative this 3d hud element is behind the player and shouldnt get displayed. therefore i set  its position into infinity
                    viewPos = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
                }

                 /// if the overlay element is to near infinity it should be visible. Otherwise it wouldnt get recognized as off screen and such. 

                Vector2 anchorPos = new Vector2(float.PositiveInfinity, float.PositiveInfinity); 
					// Only points within the viewport get a canvas position. The rest are pushed
					// to infinity, which keeps them off screen. Example: viewport (0.5, 0.5) on a
					// 1920x1080 canvas gives (960, 540).
					if(viewPos.x > 0 && viewPos.y > 0 && viewPos.x <= 1 && viewPos.y <= 1){
						anchorPos = new Vector2(viewPos.x * canvasRect.sizeDelta.x, viewPos.y * canvasRect.sizeDelta.y);
					}
				
				entry.Value._root.anchoredPosition = anchorPos;
			}
            else{ /// set for not seeing 3dhudelement when char is dead
                entry.Value._root.gameObject.SetActive(false);
            }
        }
	}

	[System.Serializable]
	public class TeamMember3DHud{
		public GameObject HudOverlayTextPrefab;
		public RectTransform _overlaysParent;
		/// <summary>
		/// Maps each teammate to their name tag; at most one tag per character.
		/// </summary>
		public Dictionary<Character,OverlayTxt> _overlayDict = new Dictionary<Character, OverlayTxt>();
		
		public void AddNewOverlay(Character c){
			GameObject _newOverlay = Instantiate(HudOverlayTextPrefab);
			_newOverlay.transform.SetParent(_overlaysParent);
			_newOverlay.GetComponent<RectTransform>().localScale = Vector3.one;
			OverlayTxt newOverlayTxt = new OverlayTxt(_newOverlay.GetComponent<RectTransform>());
			newOverlayTxt._text.text = c._name;
			if(!_overlayDict.ContainsKey(c)){
				_overlayDict.Add(c,newOverlayTxt);
			}
		}
		
		public void UpdateTxt(Character c){
			if(_overlayDict.ContainsKey(c)){
				_overlayDict[c]._text.text = c._name;
			}
		}
		
		public void RemoveOverlay(Character c){
			if(_overlayDict.ContainsKey(c)){
                var txt = _overlayDict[c];
                // destroy 3d hud element
                Destroy(txt._root.gameObject);
				_overlayDict.Remove(c);
			}
		}
		
		public class OverlayTxt{
			public Text _text;
			public RectTransform _root;
			public OverlayTxt(RectTransform root){
				_text = root.GetComponentInChildren<Text>();
				_root = root;
			}
		}
	}
}
