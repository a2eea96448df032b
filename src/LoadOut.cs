/*
 * Builds and shows the weapon-choice buttons of a loadout screen, grouped by slot. For each of
 * four slots it takes the slot's weapons from the player's equipment manager that allow both the
 * player's class and side, makes one hidden button per weapon and keeps them in buttonDict. Only
 * the group for slotTypeToShow is made visible, switched through ChangeWeaponOverView and Draw.
 * Update compares the player's class and side with the values cached after the last build, and on
 * a change destroys every button and rebuilds the groups for the new combination.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using FPS;

public class LoadOut : UISubManager {

	public SlotType slotTypeToShow;
	public SlotType lastSlotTypeToShow;
    /// <summary>
    /// Keys stay once added; deleting buttons only empties the lists, so Count here stays above
    /// zero after the first build.
    /// </summary>
    Dictionary<SlotType, List<GameObject>> buttonDict = new Dictionary<SlotType, List<GameObject>>();

    /// <summary>
    /// Class and side the current buttons were built for; DetectClassChange and DetectSideChange
    /// compare these with the player's values.
    /// </summary>
    Class _tempClass;
    Side _tempSide;

	public GameObject weaponButtonPrefab;
    public RectTransform weaponButtonParent;
    public Weapon activeViewdWeapon;

    protected override void Start()
    {
        base.Start();
    }

    void OnEnable()
    {
        
    }

    public override void InitializeOnPlayerActive(Player.PlayerController player)
    {
        base.InitializeOnPlayerActive(player);
        InitializeAllWeaponButtons();

        // The cached class and side match what the buttons were just built from, so Update starts
        // with no change to react to.
        _tempClass = player._myClass;
        _tempSide = player._mySide;
    }


    void InitializeAllWeaponButtons()
    {
        InitializeWeaponButton(SlotType.Main);
        InitializeWeaponButton(SlotType.Secondary);
        InitializeWeaponButton(SlotType.Extra);
        InitializeWeaponButton(SlotType.Extra2);
    }

    void InitializeWeaponButton(SlotType slotType)
    {

        // A weapon is kept when its allowed classes contain the player's class and its allowed
        // sides contain the player's side.
        List<Weapon> allowedWeaopons = new List<Weapon>();
        foreach (Weapon item in player.equipMgr._weaponsSlotDict[slotType])
        {
            foreach (Class _class in item.generalData.allowedClasses)
            {
                if (_class == player._myClass)
                {
                    foreach (Side _side in item.generalData.allowedSides)
                    {
                        if (_side == player._mySide)
                        {
                            allowedWeaopons.Add(item);
                        }
                    }
                }
            }
        }

        for (int i = 0; i < allowedWeaopons.Count; i++)
        {
            GameObject buttonView = Instantiate(weaponButtonPrefab);
            buttonView.transform.SetParent(weaponButtonParent, false);

            LoadOutButton_Weapon loBtn_W = buttonView.GetComponent<LoadOutButton_Weapon>();
            loBtn_W.weapon = allowedWeaopons[i];
            loBtn_W.textComp.text = allowedWeaopons[i].name;

            RectTransform buttonRect = buttonView.GetComponent<RectTransform>();
            // Stacks buttons downward with a 5 unit gap: with 30 unit high buttons, index 0 sits
            // at 0, index 1 at -35 and index 2 at -70.
            float yPos = i * -(buttonRect.rect.height + 5f);
            buttonRect.anchoredPosition = new Vector2(0, yPos);

            // Appends to an existing group, which after DeleteAllWeponButtons is an emptied list,
            // or creates the group on first use.
            if (buttonDict.ContainsKey(slotType))
            {
                buttonDict[slotType].Add(buttonView);
            }
            else
            {
                buttonDict.Add(slotType, new List<GameObject>());
                buttonDict[slotType].Add(buttonView);
            }

            // New buttons start hidden; DrawWeaponChoice decides which group becomes visible.
            buttonView.SetActive(false);
        }
    }

    void DeleteAllWeponButtons()
    {

        foreach (KeyValuePair<SlotType, List<GameObject>> buttonDictGroup in buttonDict)
        {
            foreach (GameObject buttonGo in buttonDictGroup.Value)
            {
                Destroy(buttonGo);
            }
            // Clears each list but keeps its key, so the next build appends into the same lists.
            buttonDictGroup.Value.Clear();
        }
    }

    void Update()
    {
        DetectClassChange();
        DetectSideChange();
	}

    void DetectClassChange()
    {
        if (player)
        {
            if (_tempClass != player._myClass)
            {
                _tempClass = player._myClass;
                // Rebuild order: hide, destroy, rebuild hidden, then show only the current slot's
                // group.
                DeactivateAllWeaponButtons();
                DeleteAllWeponButtons();
                InitializeAllWeaponButtons();
                DrawWeaponChoice(slotTypeToShow, true);
            }
        }
    }

    void DetectSideChange()
    {
        if (player)
        {
            if (_tempSide != player._mySide)
            {
                _tempSide = player._mySide;
                DeactivateAllWeaponButtons();
                DeleteAllWeponButtons();
                InitializeAllWeaponButtons();
                DrawWeaponChoice(slotTypeToShow, true);
            }
        }
    }


    public override void Draw(bool show)
    {
        base.Draw(show);
        Debug.Log("DRAWLOADOUT:" + show);
        // Before the first build there are no groups to switch.
        if(buttonDict.Count > 0) {
		    // Hides every group, then sets only the current slot's group to the requested
		    // visibility.
		    DeactivateAllWeaponButtons();
		    DrawWeaponChoice(slotTypeToShow,show);
        }
	}

	void DeactivateAllWeaponButtons()
	{
        if (buttonDict.Count <= 0)
        {
            return;
        }

		foreach(KeyValuePair<SlotType,List<GameObject>> buttonDictGroup in buttonDict) {
            if (buttonDictGroup.Value != null) {
                foreach (GameObject buttonGo in buttonDictGroup.Value)
                {
                    if (buttonGo)
                    {
                        buttonGo.SetActive(false);
                    }
                }
            }
		}
	}
    
	public void ChangeWeaponOverView(SlotType slotType)
    {
        DeactivateAllWeaponButtons();

        // The previous slot is remembered only when the slot actually changes; clicking the shown
        // slot again keeps the older value.
        if (slotType != slotTypeToShow)
        {
            lastSlotTypeToShow = slotTypeToShow;
        }

		slotTypeToShow = slotType;

         // The previous group is hidden before the new one is shown, so when both are the same
         // slot it ends up visible.
         if(buttonDict.ContainsKey(lastSlotTypeToShow))
        {
          DrawWeaponChoice(lastSlotTypeToShow, false);
        }

         if(buttonDict.ContainsKey(slotType))
        {
         DrawWeaponChoice(slotTypeToShow, true);
        }
    }


    void DrawWeaponChoice(SlotType slotType, bool set)
    {
         // Missing or empty groups are skipped.
         if(!buttonDict.ContainsKey(slotType)) {
            return;
        }
        
         if(buttonDict[slotType].Count == 0) {
             return;
        }

        foreach (GameObject buttonGo in buttonDict[slotType])
        {
            buttonGo.SetActive(set);
        }
    }

}
