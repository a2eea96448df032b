/*
 * One row of the server browser, holding its text fields and highlight; a pointer click makes this
 * row the browser's selection. The highlight starts off, and the browser is looked up under this
 * object's root in Start, so the row must sit under the same root as a UIServerBrowser.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIServerInfo : MonoBehaviour, IPointerClickHandler {

    public Text serverName;
    public Text mapName;
    public Text playerCount;
    public Text ping;
    public Image highlightImage;
    public float yPos;


    private UIServerBrowser serverBrowser;


    void Awake()
    {
        highlightImage.enabled = false;
    }

	// Use this for initialization
	void Start ()
    {
        serverBrowser = transform.root.GetComponentInChildren<UIServerBrowser>();
	}

    // Update is called once per frame
    void Update ()
    {
	
	}

    public void OnPointerClick(PointerEventData eventData)
    {
        serverBrowser.selectedServerInfo = this;
    }
}
