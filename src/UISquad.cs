/*
 * One squad column of slot buttons. Awake gives each button a slot id of (_idX, its index), finds
 * its label and background, and adds a click handler that asks SquadManager to place the local
 * player in that slot. Each FixedUpdate relabels every button with the name of a character on the
 * local player's side holding that slot, or EMPTY. GetSquadButton finds a button by that slot id.
 */
using UnityEngine;
using FPS;
using UnityEngine.UI;
using System;

public class UISquad : MonoBehaviour {

    public int _idX;



    public SquadType _squadType;


    void Awake()
    {
        InitButtons();
    } 

	// Use this for initialization
	void Start ()
    {
        
    }

    public void Initialize(int id)
    {
    }

    public SquadButton[] _buttons; 

    private void InitButtons()
    {
        int nr = 0;
        foreach (SquadButton btn in _buttons)
        {
            // Clears old listeners first, so rerunning InitButtons does not stack duplicate click
            // handlers.
            btn._button.onClick.RemoveAllListeners();
        }

        foreach (var btn in _buttons)
        {
            int i = nr;
            btn._slotID = new Vector2(_idX, i);
            btn._playerTxt = btn._button.GetComponentInChildren<Text>();
            btn._imageBackground = btn._button.transform.parent.GetComponent<Image>();
            btn._backgroundStandardColor = btn._imageBackground.color;
            // Copies the slot and class into fresh locals so each lambda captures this button's
            // values, not variables shared across iterations.
            var tempSlotid = btn._slotID;
            var tempClass = btn._class;
            btn._button.onClick.AddListener(() => { OnButtonClicked(tempClass, tempSlotid); });
            nr++;
        }
    }

    private void OnButtonClicked(FPS.Class cl, Vector2 slotID)
    {
        SquadManager.inst.AssignCharNET(slotID, NetworkManager.inst.myPlayer._name, NetworkManager.inst.myPlayer._mySide);
    }

    void FixedUpdate()
    {
        foreach (var btn in _buttons)
        {
            string playerName = String.Empty;
            foreach (var c in CharacterManager.charsInGame)
            {
                // If several characters match, the last one in charsInGame supplies the name.
                if (c._squdID == btn._slotID && c._mySide == NetworkManager.inst.myPlayer._mySide)
                {
                    playerName = c._name;
                }
            }

            // A character whose name is empty also shows as EMPTY.
            if (playerName != String.Empty)
            {
                btn._playerTxt.text = playerName;
            }
            else
            {
                btn._playerTxt.text = "EMPTY";
            }
        }
    }

    public SquadButton GetSquadButton(Vector2 id)
    {
        foreach (var btn in _buttons)
        {
            if (btn._slotID == id)
            {
                return btn;
            }
        }
        return null;
    }



    [Serializable] public class SquadButton
    {
        public Button _button;
        public FPS.Class _class;
        public Text _playerTxt;
        public Vector2 _slotID;
        public Image _imageBackground { get; set; }
        public Color _backgroundStandardColor { get; set; }
    }
}
