/*
 * Builds the key binding list and lets only one row listen at a time. Start creates one
 * UIKeySetting row per KeyAction value, labelled with the value's name and stacked downward. Each
 * frame, if any row is listening, every other row's button is disabled; otherwise all buttons are
 * enabled. The back button saves the bindings through InputCustom.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIOptionsKey : MonoBehaviour {
    public GameObject _keySettingPrefab;
    public RectTransform _KeySettingParent;

    List<UIKeySetting> _uisKeySettings = new List<UIKeySetting>();

    protected void Awake()
    {
    }

	protected void Start () {
        InitKeySettings();
	}
	
    void InitKeySettings()
    {
        float yPos = 0;
        foreach (var keyNnumber in System.Enum.GetValues(typeof(InputCustom.KeyAction)))
        {
            GameObject go =  GameObject.Instantiate(_keySettingPrefab);
            // SetParent here keeps the world transform, so the scale is reset to one below.
            go.transform.SetParent(_KeySettingParent);

            UIKeySetting ketSetting = go.GetComponent<UIKeySetting>();
            ketSetting._keyAction = (InputCustom.KeyAction)keyNnumber;
            ketSetting._text.text = keyNnumber.ToString();

            RectTransform rt = go.GetComponent<RectTransform>();
            rt.localScale = Vector3.one;
            rt.anchoredPosition = new Vector2(10,yPos);

            _uisKeySettings.Add(ketSetting);
            // Each row sits one row height below the last: with 30 unit rows they land at 0, -30
            // and -60.
            yPos -= rt.rect.height;
        }
    }

	// Update is called once per frame
	void Update () {

        bool anyListening = false;

        foreach (UIKeySetting item in _uisKeySettings)
        {
            if(item.isListeningforKey) {
                anyListening = true;
                break;
            }
        }

        if (anyListening)
        {
            foreach (UIKeySetting item in _uisKeySettings)
            {
                if (!item.isListeningforKey)
                {
                    item._button.interactable = false;
                }
            }
        }
        else
        {
            foreach (var item in _uisKeySettings)
            {
                item._button.interactable = true;
            }
        }
	}

    public void OnBackButton()
    {
        InputCustom.inst.SaveKeySettings();

    }
}
