/*
 * Each frame shows the respawn time left from SpwanController with two integer and two decimal
 * digits, e.g. "05.30". Once the time reaches zero or below, it shows _rdyToSpwanTxt instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRespwanTimer : MonoBehaviour
{
    public Text timeLeftText;
    public Text descriptionText;
    public string      _rdyToSpwanTxt = "Ready to Spwan";

    void Awake()
    {

    }
    void OnEnable()
    {


    }
    void OnDisable()
    {

    }
    void Update()
    {
        UpdateText();
    }

    void UpdateText()
    {
        float timeLeft = SpwanController.inst.TimeToRespwan;
        if (timeLeft > 0)
            timeLeftText.text = SpwanController.inst.TimeToRespwan.ToString("00.00");
        else
            timeLeftText.text = _rdyToSpwanTxt;


    }
}
