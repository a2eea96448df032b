/*
 * Applies health changes on every client through a Photon RPC, clamps health to the range 0 to
 * maxHealth and raises kill, death and health-change events.
 */
using UnityEngine;

public class CharVitality : Photon.MonoBehaviour
{
	private Character myChar;
	public float maxHealth = 100;
	public float curHealth = 100;
	private float oldHelath = 100;

	private Events.Char.HealthChangedEvent healthChangedEvent = new Events.Char.HealthChangedEvent (0);
	private Events.Char.DeathEvent deathEvent = new Events.Char.DeathEvent ();

	void Awake ()
	{
		myChar = transform.root.GetComponent<Character> ();
	}

	public void AdjCurHealthNET (float adj, Vector3 DirToShooter)
	{
		photonView.RPC ("AddjustCurrentHealth", PhotonTargets.All, adj, DirToShooter);
	}

	[RPC]
	private void AddjustCurrentHealth (float adj, Vector3 DirToShooter)
	{
		curHealth += adj;

		//Set Healthboundries
		if (curHealth < 0)
			curHealth = 0;
		
		if (curHealth > maxHealth)
			curHealth = maxHealth;

		// Death events fire only on the step from above zero down to zero: at 10 health a -25 hit
		// clamps to 0 and raises them, and a further hit finds oldHelath at 0 and raises nothing.
		if (curHealth <= 0 && oldHelath > 0) {
			GameMaster.inst.eventManager.Raise (new Events.Game.CharKilledEvent (myChar));
			myChar._eventMgr.Raise (deathEvent);
		}
		
		// Health-change events reach only the owning client, and never once health has reached
		// zero.
		if (photonView.isMine && curHealth > 0 && oldHelath != curHealth) {	//Only notify Local Player
			healthChangedEvent.actHealth = curHealth;
			healthChangedEvent.delta = adj;
			healthChangedEvent.DirToShooter = DirToShooter;

			myChar._eventMgr.Raise (healthChangedEvent);
		}
		
		oldHelath = curHealth;
	}
}
