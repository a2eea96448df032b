/*
 * On-screen feed of short three-part messages. SpwanMsg starts a coroutine that first prunes the
 * list, then creates a message from the prefab, fills its three texts and colours and shifts every
 * listed message down. All of that runs before the coroutine's only yield, so it completes within
 * the SpwanMsg call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPersonalInfo : UISubManager {

	public UnityEngine.RectTransform _myRect { get; set; }
    public static UIPersonalInfo inst;
    
	[SerializeField]
	GameObject _uiPersonalinfoPrefab;

	[SerializeField]
	RectTransform _msgParent;

    [SerializeField]
    int maxMsg = 5;

    [SerializeField]
    float yPadding = 2;

	List<UIPersonalInfoMsg> _inofList = new List<UIPersonalInfoMsg>();
    
	protected override void Awake()
	{
		base.Awake();
        inst = this;
		_myRect = GetComponent<RectTransform>();
	}

    public override void InitializeOnPlayerActive(Player.PlayerController player)
    {
        base.InitializeOnPlayerActive(player);
    }

    public void SpwanMsg(string[] txt,Color[]col)
    {
        StartCoroutine(SpwnaMsgEnum(txt,col));
    }

    IEnumerator SpwnaMsgEnum(string[] txt,Color[] col)
    {
        // Adding one more would pass maxMsg, so the oldest, at index 0, is destroyed first; with
        // maxMsg 5 at most five remain.
        if(_inofList.Count+1 > maxMsg) {
            Destroy(_inofList[0].gameObject);
            _inofList.RemoveAt(0);
        }

        if (_inofList.Count > 0)
        {
            // A faded-out oldest message is removed early.
            if (_inofList[0]._canvasGroup.alpha < 0.01f)
            {
                Destroy(_inofList[0].gameObject);
                _inofList.RemoveAt(0);
            }

            foreach (UIPersonalInfoMsg msg in _inofList.ToArray())
            {
                // Destroyed Unity objects compare equal to null, so messages destroyed elsewhere
                // are dropped; iterating a copy allows removal.
                if (msg == null || msg.gameObject == null)
                {
                    _inofList.Remove(msg);
                }
            }
        }

        GameObject msgGo = Instantiate(_uiPersonalinfoPrefab);

        msgGo.transform.SetParent(_msgParent);
        UIPersonalInfoMsg newMsg = msgGo.GetComponent<UIPersonalInfoMsg>();
        _inofList.Add(newMsg);

        RectTransform rectTr = newMsg._rectTr;
        rectTr.anchoredPosition = Vector2.zero;
        rectTr.localScale = new Vector3(1,1,1);

        // Both arrays need at least three entries.
        newMsg.SetMsg(txt[0], txt[1], txt[2], col[0], col[1], col[2]);

        UpdateMessageBoard();

        yield return null;
    }

    public void testMsg()
    {
        string[] txt = { "SDFDSF", "sdfsdf", "sdfsdf" };
        Color[] cols = { Color.red, Color.green, Color.magenta };
        SpwanMsg(txt,cols);
    }

    void UpdateMessageBoard()
    {
        for (int i = _inofList.Count-1; i >= 0; i--)
        {
            RectTransform indexRt = _inofList[i].GetComponent<RectTransform>();
            // Every message, including the new one placed at zero, moves down by its own height:
            // with 20 unit messages, after three calls they sit at -60, -40 and -20, newest on
            // top.
            indexRt.anchoredPosition = new Vector2(0,indexRt.anchoredPosition.y - indexRt.rect.height);
        }
    }


    void RemoveOldestMsg()
	{
		
	}
}
