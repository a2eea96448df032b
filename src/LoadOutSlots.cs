/*
 * Keeps the loadout slot buttons in step with the player's choices: every physics step each slot
 * shows the name of the weapon chosen for the player's side, class and that slot, or "EMPTY" when
 * there is none.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;


using FPS;

public class LoadOutSlots : UISubManager {

    public UILoadOutSlot[] uiLoadOutSlots;
    
	public override void Draw(bool show)
    {
        base.Draw(show);
	}
    
	void Update () {
	
	}

    void FixedUpdate()
    {
        if (player)
        {
            foreach (UILoadOutSlot item in uiLoadOutSlots)
            {
                Weapon weaponInSlot = player.equipMgr._equipChoice.GetChoice(player._mySide, player._myClass, item.slotType);
                if (weaponInSlot)
                {
                    item.textComp.text = weaponInSlot.generalData.name;
                }
                else
                {
                    item.textComp.text = "EMPTY";
                }


                // The slot LoadOut is showing gets the button's normal colour and all others its
                // disabled colour, marking the selection.
                if (item.slotType == UIManager.inst._Loadout.slotTypeToShow)
                {
                    item.button.image.color = item.button.colors.normalColor;
                }
                else
                {
                    item.button.image.color = item.button.colors.disabledColor;
                }
            }
        }

    }
}
