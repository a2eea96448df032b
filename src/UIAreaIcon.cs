/*
 * Holds one area icon's text and background image, and caches its own RectTransform on Awake.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIAreaIcon : MonoBehaviour
{
    public RectTransform _rectTr { get; set; }
    public Text _txt;
    public Image _backgroundImg;

    void Awake()
    {
        _rectTr = GetComponent<RectTransform>();
    }
}
