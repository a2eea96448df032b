/*
 * Lists kill messages from the top down. A new message is placed at y=0, every older one moves
 * down by its own height, and any that reach the bottom of this panel are destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIKillfeed : UISubManager {
    
    public static UIKillfeed inst;
    public GameObject uiKillfeedMessagePrefab;
    public RectTransform myRect;
    public List<UIKillfeedMessage> feedMessages = new List<UIKillfeedMessage>();

    protected override void Awake()
    {
        base.Awake();
        inst = this;
        myRect = this.GetComponent<RectTransform>();
    }

	public override void InitializeOnPlayerActive (Player.PlayerController player)
	{
		base.InitializeOnPlayerActive (player);
		Draw(true);
	}

	
	public void SpwanKillMessage(string killer, string victim, int killderSide, int victimSide){
		GameObject kmsg = Instantiate(uiKillfeedMessagePrefab);
		kmsg.transform.SetParent(this.transform);

		UIKillfeedMessage feedMessage = kmsg.GetComponent<UIKillfeedMessage>();
        // Killer and victim colours depend on whether their side matches the local player's side;
        // the sides arrive as ints and are cast to FPS.Side.
        var killerCol = FPS.HelperFPS.GetFriendlyOrEnemyColor(player._mySide,(FPS.Side)killderSide);
        var victimCol = FPS.HelperFPS.GetFriendlyOrEnemyColor(player._mySide,(FPS.Side)victimSide);
        feedMessage.SetMessage(killer,"killed",victim,killerCol,victimCol);

        RectTransform rect = feedMessage.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(0,0);
        rect.sizeDelta = new Vector3(0 ,rect.sizeDelta.y);
        rect.localScale = new Vector3(1,1,1);
        // The board is shifted before the new message is added, so the newest one stays at y=0.
        UpdateMessageBoard();
        feedMessages.Add(feedMessage);
	}

    private void UpdateMessageBoard(){
        // Runs backwards so removing entry i does not skip any entry. Example with a panel 100
        // high and messages 25 high: after a shift the old ones sit at -25, -50, -75 and -100, and
        // the one at -100 is removed.
        for(int i = (feedMessages.Count-1); i >= 0; --i){
            var kmsgRect = feedMessages[i].GetComponent<RectTransform>();
            kmsgRect.anchoredPosition = new Vector2(kmsgRect.anchoredPosition.x,kmsgRect.anchoredPosition.y - kmsgRect.rect.height);
            // Kick  messages off the killfeed if it reaches the end
            if(kmsgRect.anchoredPosition.y  <= -myRect.rect.height)
            {
                RemoveFeedMesseage(feedMessages[i]);
            }
        }
    }

    void RemoveFeedMesseage(UIKillfeedMessage msg){
        Debug.Log("RemoveFeedMesseage");
        if(feedMessages.Contains(msg)){
            feedMessages.Remove(msg);
        }
        Destroy(msg.gameObject);
    }
	
}
