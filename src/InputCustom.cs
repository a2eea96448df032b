/*
 * Manages key bindings per action and two keyboard-driven axes. Awake fills the defaults, copies
 * them into the live binding dictionary, then applies any values saved in PlayerPrefs. GetKey and
 * SetKey read and change live bindings, and SaveKeySettings writes them back under each action's
 * name. Update advances the vertical and horizontal Axis each frame, ramping their values toward
 * the pressed direction.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputCustom : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake.
    /// </summary>
    public static InputCustom inst;

    public enum KeyAction{forward = 0, left = 1, right = 2, back = 3, crouch = 4, lay = 5, chat = 6, reload = 7, sprint = 8}
    /// <summary>
    /// Live bindings; GetKey, SetKey and SaveKeySettings act only on actions present here.
    /// </summary>
    public Dictionary<KeyAction, KeyCode> _keyActionDict = new Dictionary<KeyAction, KeyCode>();
    /// <summary>
    /// Fallback bindings, restored for actions with no saved value.
    /// </summary>
    public Dictionary<KeyAction, KeyCode> _keyActionDictDefault = new Dictionary<KeyAction, KeyCode>(); 

    public KeyCode _forward 	= KeyCode.W;
    public KeyCode _left 		= KeyCode.A;
    public KeyCode _right 		= KeyCode.D;
    public KeyCode _back        = KeyCode.S;
    public KeyCode _crouch 		= KeyCode.C;
	public KeyCode _lay         = KeyCode.Y;
    public KeyCode _chat        = KeyCode.Z;
    public KeyCode _reload      = KeyCode.R;
    public KeyCode _sprint		= KeyCode.LeftShift;

    public Axis _vertical       = new Axis();	
    public Axis _horizontal     = new Axis();	

    void Awake ()
    {
        inst = this;
        InitDefKeyActionDict();
        InitKeyActionDict();
        LoadKeySettings();
    }

    /// <summary>
    /// Copies each default binding into the live dictionary in enum order; must run after
    /// InitDefKeyActionDict.
    /// </summary>
    void InitKeyActionDict ()
    {
        foreach(KeyAction action in System.Enum.GetValues(typeof(KeyAction)))
        {
            if(_keyActionDictDefault.ContainsKey(action))
            {
                _keyActionDict.Add(action, _keyActionDictDefault[action]);
            }
        }
    }

    void InitDefKeyActionDict ()
    {
        _keyActionDictDefault.Add(KeyAction.forward, KeyCode.W);
        _keyActionDictDefault.Add(KeyAction.back, KeyCode.S);
        _keyActionDictDefault.Add(KeyAction.left, KeyCode.A);
        _keyActionDictDefault.Add(KeyAction.right, KeyCode.D);
        _keyActionDictDefault.Add(KeyAction.crouch, KeyCode.C);
        _keyActionDictDefault.Add(KeyAction.lay, KeyCode.Y);
        _keyActionDict.Add(KeyAction.sprint, KeyCode.LeftShift);
        _keyActionDict.Add(KeyAction.chat, KeyCode.Z);
        _keyActionDict.Add(KeyAction.reload, KeyCode.R);
    }

    /// <summary>
    /// KeyCode.Help signals an action without a binding.
    /// </summary>
    public KeyCode GetKey(KeyAction _action)
    {
        if(_keyActionDict.ContainsKey(_action))
        {
            return _keyActionDict[_action];
        }
        else
            return KeyCode.Help;
    }

    /// <summary>
    /// Only rebinds actions that already exist; unknown actions are ignored, and nothing persists
    /// until SaveKeySettings.
    /// </summary>
    public void SetKey(KeyAction action, KeyCode keycode)
    {
        if(_keyActionDict.ContainsKey(action))
        {
            _keyActionDict[action] = keycode;
        }
    }

    /// <summary>
    /// Stores each bound key as an int under the action's enum name, the same key LoadKeySettings
    /// reads.
    /// </summary>
    public void SaveKeySettings ()
    {
        foreach(KeyAction action in System.Enum.GetValues(typeof(KeyAction)))
        {
            if(_keyActionDict.ContainsKey(action))
            {
                PlayerPrefs.SetInt(action.ToString(), (int)_keyActionDict[action]);
            }
        }
    }

    /// <summary>
    /// For each action, a saved value replaces the live binding if the action is bound. Without a
    /// saved value, the default is restored if there is one. Parsing the name back yields the same
    /// action, so keyAction and action agree.
    /// </summary>
    public void LoadKeySettings ()
    {
        string _action;
        foreach(KeyAction action in System.Enum.GetValues(typeof(KeyAction)))
        {
            _action = action.ToString();
            if(PlayerPrefs.HasKey(_action))
            {
                KeyAction keyAction = (KeyAction)System.Enum.Parse(typeof(KeyAction), _action, true);
                if(_keyActionDict.ContainsKey(keyAction))
                {
                    _keyActionDict[action] = (KeyCode)PlayerPrefs.GetInt(_action);
                }
            }
            else if(_keyActionDictDefault.ContainsKey(action))
            {
                _keyActionDict[action] = _keyActionDictDefault[action];
            }
        }
    }
    
    /// <summary>
    /// Both axes must update every frame for their time-based ramp to work.
    /// </summary>
    void Update ()
    {	
        _vertical.Update();
        _horizontal.Update();
    }

    /// <summary>
    /// Zeroes both axes at once, without the gradual return.
    /// </summary>
    public void ResetAxis ()
    {
        _horizontal.Reset();
        _vertical.Reset();
    }

    /// <summary>
    /// Builds an input axis from two keys. While one key is held, actValue moves toward -1 or 1 by
    /// _speed per second; when neither or both are held, it moves back toward 0. It is clamped to
    /// [-1, 1]. Example: speed 3 at 60 frames per second moves about 0.05 per frame and reaches 1
    /// in about a third of a second.
    /// </summary>
    [System.Serializable]
    public class Axis
    {
        public Axis ()
        {
            actValue = 0f;
        }

        public KeyCode _negativeButton 	= KeyCode.S;
        public KeyCode _positiveButton 	= KeyCode.W;
        public float _gravity	= 3f;
        public float _speed 	= 3f;
        public float _deadZone 	= 0.001f;
        public bool snap		= true;
        public float actValue 	{ get; private set; }
        private float desiredValue;

        public void Update ()
        {
            if(Input.GetKey(_negativeButton) && !Input.GetKey(_positiveButton) )
            {
                // With snap, reversing direction jumps to 0 first instead of sweeping back through
                // the old side.
                if(snap)
                {
                    if(actValue > 0f)
                    {
                        actValue = 0f;
                    }                   
                }
                actValue -= _speed * Time.deltaTime;
                desiredValue = -1f;

            }
            else if(Input.GetKey(_positiveButton) && !Input.GetKey(_negativeButton))
            {
                if(snap)
                {
                    if(actValue < 0f)
                    {
                        actValue = 0f;
                    }               
                }
                actValue += _speed * Time.deltaTime;
                desiredValue = 1f;
            }
            else
            {
                // Steps toward 0 without overshooting: the sign check stops it at exactly 0.
                if(actValue < 0f)
                {
                    actValue += _speed * Time.deltaTime;
                    if(actValue > 0f)
                    {
                        actValue = 0f;
                    }
                }
                else if(actValue > 0f)
                {
                    actValue -= _speed * Time.deltaTime;
                    if(actValue < 0f)
                    {
                        actValue = 0f;
                    }
                }
                desiredValue = 0f;
            }
                
            actValue = Mathf.Clamp(actValue, -1f, 1f);

            // Within _deadZone of the target, the value snaps to it, so it lands exactly on -1, 0
            // or 1.
            float dif = Mathf.Abs(desiredValue - actValue);
            if(dif < _deadZone)
            {	
                actValue = desiredValue;
            }
        }

        public void Reset ()
        {
            actValue = 0f;
        }
    }
}
