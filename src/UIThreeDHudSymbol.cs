/*
 * Holds references for one 3D-HUD symbol; its RectTransform is cached in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIThreeDHudSymbol : MonoBehaviour {
    public RectTransform rectTr{get;set;}
    public Text textComp;
    public Image image;
    public CaptureArea captureArea{get;set;}
    // Use this for initialization
    void Awake () {
        rectTr = this.GetComponent<RectTransform>();
    }
}
