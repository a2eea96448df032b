/*
 * Mirrors the room chat kept by InRoomChatOWN.Inst as a stack of message widgets, and lets the
 * player type and send messages. While enabled it listens to MessagesUpdatedEvent. Each event
 * starts UpdateRoutine, which adds or removes widgets until their count matches the message count,
 * writes each message's text, reads each widget's height a frame later, stacks them upward from
 * the bottom and resizes the parent. Pressing Z opens the input field, and Enter sends any
 * non-empty text through ChatNet and closes it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using Photon;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HUDChat : UnityEngine.MonoBehaviour {

	public InputField _ChatInputField;
	public Scrollbar _scrollBar;
	/// <summary>
	/// True only while the input field is open for typing; Update checks for Enter only in this
	/// state.
	/// </summary>
	bool _isReadyToWrite = false;
	public GameObject _ChatMsgPrefab;
	public RectTransform _chatMsgParent;
	public static HUDChat inst;
	public float _paddingY = 2;

	/// <summary>
	/// Holds one widget per entry in InRoomChatOWN.Inst.messages, matched by index; when there are
	/// too many, widgets are removed from index 0 first.
	/// </summary>
	List<HUDChatMessage> _chatMsgList = new List<HUDChatMessage>();

	public bool IsReadyToWrite{
		get{return _isReadyToWrite;}
	}


	/// <summary>
	/// The singleton is initializzed on awake.
	/// </summary>
	void Awake(){
		inst = this;
	}

    /// <summary>
    /// The subscription happens only if the chat instance already exists when this component is
    /// enabled; the field always starts closed.
    /// </summary>
    void OnEnable(){
        if(InRoomChatOWN.Inst){
            InRoomChatOWN.Inst.MessagesUpdatedEvent += OnUpdateMessages;
        }
        SetReadyToWrite(false);
    }

    /// <summary>
    /// Mirrors OnEnable so the handler is not left attached while hidden, and closes the field.
    /// </summary>
    void OnDisable(){
        if(InRoomChatOWN.Inst){
            InRoomChatOWN.Inst.MessagesUpdatedEvent -= OnUpdateMessages;
        }
        SetReadyToWrite(false);
    }

	void Update(){
        CheckForPlayerInput();
        if(_isReadyToWrite){
            /// Send message when pressing the Enter key.
            if(Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return)){
                // Empty text is not sent, but the field is still cleared and closed.
                if (_ChatInputField.text != string.Empty) {
                    InRoomChatOWN.Inst.ChatNet(_ChatInputField.text);
                }
                _ChatInputField.text = string.Empty;
                SetReadyToWrite(false);
            }
        }
	}

    void OnUpdateMessages(){
        StartCoroutine(UpdateRoutine());
    }

    /// <summary>
    /// Positions run from the last message index down to 0, so the highest index sits at the
    /// bottom. Example with padding 2 and two widgets 20 and 30 high: index 1 goes to y=2, index 0
    /// to y=22, heightSum ends at 50 and the parent becomes 52 high.
    /// </summary>
    IEnumerator UpdateRoutine(){
        if(InRoomChatOWN.Inst){

            // if there are new messages
             int diff = InRoomChatOWN.Inst.messages.Count - _chatMsgList.Count; // count the diff of the new messages length to the chat lenngth
            // One widget is created per new message; their texts are filled in by the loop below.
            if(diff > 0){ // if diff > 0 thhan there are new messages
                for(int i = 0; i < diff; ++i){
                    AddChatMsg();
                }
                yield return null;
            }
            else if(diff < 0){ // if diff < 0 then there are messages that need to get deleted
                for(int i = 0; i < -diff; ++i){
                    RemoveChatMsg(_chatMsgList[0]);
                }
                yield return null;
            }

            float heightSum = 0;
            Debug.Log(InRoomChatOWN.Inst.messages.Count);
            Debug.Log(_chatMsgList.Count);
            for(int i = InRoomChatOWN.Inst.messages.Count -1; i >= 0; --i){ // Iterate from top to bottom

                if(_chatMsgList[i] == null){
                    RemoveChatMsg(_chatMsgList[i]);
                    print("CHATMSG == NULL");
                }
                else{
                    string msg = InRoomChatOWN.Inst.messages[i];
                    _chatMsgList[i].GetComponent<HUDChatMessage>().SetText(msg); // update each messagetext per frmae

                    // Yielding after SetText lets the widget take its new size before rect.height
                    // is read for stacking.
                    yield return null;
                    RectTransform _rect = _chatMsgList[i].GetComponent<RectTransform>();
                    _rect.anchoredPosition = new Vector2(0,heightSum + _paddingY);
                    heightSum += _rect.rect.height;
                    Debug.Log(heightSum);
                }
            }
            yield return null;
            // The parent's height covers all stacked widgets plus one padding, so the scrollable
            // area matches the content.
            _chatMsgParent.sizeDelta = new Vector2(_chatMsgParent.sizeDelta.x,heightSum + _paddingY);
        }
        yield return null;
    }

    void AddChatMsg(){
        GameObject _newMsg = Instantiate(_ChatMsgPrefab);
        _newMsg.transform.SetParent(_chatMsgParent);
        // SetParent keeps world scale by default, so local scale is set back to one for the widget
        // to match the prefab under the canvas.
        _newMsg.GetComponent<RectTransform>().localScale = Vector3.one;
        _chatMsgList.Add(_newMsg.GetComponent<HUDChatMessage>());
    }

    /// <summary>
    /// Destroys the widget's object and drops it from the list; the Contains check leaves the list
    /// alone if the widget is not in it.
    /// </summary>
    void RemoveChatMsg(HUDChatMessage msg){
        if(msg.gameObject){
            Destroy(msg.gameObject);
        }
        if(_chatMsgList.Contains(msg)){
            _chatMsgList.Remove(msg);
        }
    }

    /// <summary>
    /// Z only opens the field; closing happens on Enter or when the component is enabled or
    /// disabled.
    /// </summary>
    void CheckForPlayerInput(){
        if(Input.GetKeyDown(KeyCode.Z)){
            if(!_isReadyToWrite){
                SetReadyToWrite(true);
            }
        }
    }

	/// <summary>
	/// Opening both activates the field and makes it the EventSystem's selection so typed keys go
	/// to it. Closing clears that selection when an EventSystem exists and resets both custom and
	/// Unity input axes, so axis values from the keys used while typing are not carried into the
	/// next frame.
	/// </summary>
	void SetReadyToWrite(bool set){
		_isReadyToWrite = set;
		if(_isReadyToWrite){
			_ChatInputField.ActivateInputField();
			_ChatInputField.interactable = true;
			_scrollBar.interactable = true;
			_ChatInputField.Select();
            EventSystem.current.SetSelectedGameObject(_ChatInputField.gameObject);
		}
		else{
			_ChatInputField.DeactivateInputField();
			_scrollBar.interactable = false;
			_ChatInputField.interactable = false;
            if(EventSystem.current){
                EventSystem.current.SetSelectedGameObject(null);
            }
			InputCustom.inst.ResetAxis();
			Input.ResetInputAxes();
		}
	}
}
