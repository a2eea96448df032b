/*
 * Base for a UI piece tied to one game mode: activating and deactivating toggle its GameObject,
 * and player initialization stores the controller, each step virtual for subclasses to extend.
 */
using Player;
using UnityEngine;
using Random = UnityEngine.Random;


public class UIGamemodeSpecific : MonoBehaviour
{

    public Player.PlayerController player;
    public GamemodeType gameModeBelonging;
 
 	public virtual GamemodeType GetGamemodeBelonging(){return gameModeBelonging;}

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    public virtual void OnActivated()
    {
        gameObject.SetActive(true);
    }

    public virtual void OnDeactivated()
    {
        gameObject.SetActive(false);
    }

    public virtual void InitializeOnPlayerActive(Player.PlayerController player)
    {
        this.player = player;
    }
}
