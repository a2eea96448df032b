/*
 * One row of the key binding screen for a single KeyAction. Clicking its button starts listening;
 * OnGUI then takes the next key event and stores that key through InputCustom, which ends
 * listening. Every frame the button label shows the key currently bound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIKeySetting : MonoBehaviour {

    public InputCustom.KeyAction _keyAction;
    public Text _text;
    public Button _button;

    public bool isListeningforKey { get; private set; }

    [SerializeField]
    Text _buttonTxt;

    void Awake()
    {
        isListeningforKey = false;
    }

    void Start()
    {
        _button.onClick.AddListener(OnButtonClicked);
        _button.interactable = false;
    }

    void Update()
    {
        _buttonTxt.text = InputCustom.inst.GetKey(_keyAction).ToString();

        if (isListeningforKey)
        {
            // Reselects the button each frame while waiting for a key.
            EventSystem.current.SetSelectedGameObject(_button.gameObject);
        }
    }

    void OnButtonClicked()
    {
        isListeningforKey = true;
        _button.interactable = true;
    }

    void OnGUI()
    {
        if (isListeningforKey)
        {
            ListenToKeyPress();
        }
    }

    void ListenToKeyPress()
    {
        KeyCode newKey = Event.current.keyCode;

        // Shift gives a modifier flag rather than its own key code, so the held shift key is read
        // through Input; if a key code also arrives, the second KeyPressed call overrides the
        // shift binding.
        if (Event.current.shift)
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                KeyPressed(KeyCode.LeftShift);
            }
            else if (Input.GetKey(KeyCode.RightShift))
            {
                KeyPressed(KeyCode.RightShift);
            }
        }

        // Non-key events such as mouse or repaint carry KeyCode.None and are ignored.
        if(newKey != KeyCode.None)
        {
            KeyPressed(newKey);
        }

    }

    void KeyPressed(KeyCode code)
    {
        InputCustom.inst.SetKey(_keyAction, code);
        isListeningforKey = false;
    _button.interactable = false;
    }
}
