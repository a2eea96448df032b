using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Empty click handler; it has no behaviour.
/// </summary>
public class Test : MonoBehaviour, IPointerClickHandler{
    public UIKillfeed uikillfeed;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnPointerClick(PointerEventData eventData)
    {
    }
}
