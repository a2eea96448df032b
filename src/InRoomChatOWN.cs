/*
 * Keeps an in-room chat log. ChatNet sends a line by RPC to every client, including the sender.
 * Each client's Chat handler prefixes the sender's name, or "player" plus the ID when the name is
 * empty, appends the line to messages and notifies MessagesUpdatedEvent subscribers.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class InRoomChatOWN : Photon.MonoBehaviour
{
	public Rect GuiRect = new Rect(0,0, 250,300);
	public bool IsVisible = true;
	public bool AlignBottom = false;
	public static InRoomChatOWN Inst;
	public List<string> messages = new List<string>();

	private string inputLine = "";
	private Vector2 scrollPos = Vector2.zero;

	public static readonly string ChatRPC = "Chat";


	public event System.Action MessagesUpdatedEvent;

	void Awake ()
	{
		// Inst points at whichever instance woke most recently.
		Inst = this;
	}

	public void Start ()
	{
	}

	public void ChatNet (string newLine)
	{
		this.photonView.RPC("Chat", PhotonTargets.All, newLine);
	}

	[RPC]
	protected void Chat (string newLine, PhotonMessageInfo mi)
	{
		string author = "anonymous";
		if (mi != null && mi.sender != null)
		{
			if (!string.IsNullOrEmpty(mi.sender.name))
			{
				 
				author = mi.sender.name;
			}
			else
			{
				
				author = "player " + mi.sender.ID;
			}
		}

		this.messages.Add(author+": "+newLine);

		if (this.MessagesUpdatedEvent != null) {
			this.MessagesUpdatedEvent.Invoke();
		}
	}
}
