/*
 * Options panel for mouse sensitivity and volume. Start loads both sliders from PlayerPrefs, and
 * Update writes them back every frame and shows each as a percentage. Hiding the panel through
 * Draw saves the key bindings, and disabling it raises SettingsChangedEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;


public class UIOptions : UISubManager {


    [SerializeField]
    OptionSlider mouseSensivityOptSlider = new OptionSlider();

    [SerializeField]
    OptionSlider volumeOptSlider = new OptionSlider();

	public WindoButton[] windowButtons;

    [SerializeField]
    OptionSettings _optionSettings = new OptionSettings();

    List<OptionSlider> optionSliders = new List<OptionSlider>();

	protected override void Awake()
	{
        base.Awake();
        // The list only drives the percentage labels in Update.
        optionSliders.Add(mouseSensivityOptSlider);
        optionSliders.Add(volumeOptSlider);

	}

	protected override void Start()
    {
        base.Start();
        // The input options section starts hidden.
        _optionSettings.OptionInput.gameObject.SetActive(false);
        // When the keys have never been saved, the sliders start at full volume and at 0.1, the
        // mouse look's own sensitivity of 15.
        volumeOptSlider.slider.value = PlayerPrefs.GetFloat("Volume", 1f);
        mouseSensivityOptSlider.slider.value = PlayerPrefs.GetFloat("MouseSensivty", 0.1f);
    }

	void OnDisable()
	{
        GameMaster.inst.eventManager.Raise(new Events.General.SettingsChangedEvent());
	}
    public override void Draw(bool show)

    {
        base.Draw(show);

        if(!show) {
            InputCustom.inst.SaveKeySettings();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Written each frame, so the stored values follow the sliders without a separate save
        // while the panel is enabled.
        PlayerPrefs.SetFloat("Volume", volumeOptSlider.slider.value);
        PlayerPrefs.SetFloat("MouseSensivty", mouseSensivityOptSlider.slider.value);
        foreach (OptionSlider item in optionSliders)
        {
            // Format "00" pads to two digits: 0.05 shows "05", 0.1 shows "10" and 1 shows "100".
            item.valueTxt.text = (item.slider.value*100).ToString("00");
        }
    }

    [System.Serializable]
    public class OptionSlider
    {
        public Text valueTxt;
        public Slider slider;
    }


    public class  WindoButton
    {
        public Button _buton;
        public GamemodeObj _window;
        public bool clicked;


    }

    [System.Serializable]
	public class OptionSettings
	{
        public RectTransform OptionInput;
        public RectTransform OptionSound;

	}
}
