/*
 * Loadout list button for one weapon; a click records that weapon as the local player's choice for
 * their side, class and the slot LoadOut is showing, and makes it LoadOut's viewed weapon.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using FPS;



public class LoadOutButton_Weapon : MonoBehaviour, IPointerClickHandler
{

    public Texture texture;
    public Text textComp;
    Button button;

    public Weapon weapon;

    void Awake()
    {
        // Awake runs during Instantiate, so LoadOut's later assignment of weapon is not undone
        // here.
        weapon = null;
        textComp = GetComponentInChildren<Text>();
        button = GetComponentInChildren<Button>();
    }


    // Update is called once per frame
    void Update()
    {

    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {

        LoadOut lo = UIManager.inst._Loadout;
        Player.PlayerController pc = NetworkManager.inst.myPlayer;
        pc.equipMgr._equipChoice.AssignChoice(pc._mySide, pc._myClass, lo.slotTypeToShow, weapon);
        lo.activeViewdWeapon = weapon;
    }

}
