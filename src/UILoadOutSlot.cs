/*
 * Slot button of the loadout screen: a click tells the LoadOut found under the same root to show
 * that slot's weapon buttons, while LoadOutSlots writes its label and colour.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using FPS;



public class UILoadOutSlot : MonoBehaviour, IPointerClickHandler 
{
    public Button button {get;set;}
    public SlotType slotType;
    public Text textComp;
    LoadOut loadout;


    void Awake()
    {
        textComp = GetComponentInChildren<Text>();
        loadout = transform.root.GetComponentInChildren<LoadOut>();
        button = GetComponentInChildren<Button>();
    }

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnPointerClick(PointerEventData eventData)
    {
        loadout.ChangeWeaponOverView(slotType);
    }
}
