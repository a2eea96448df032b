/*
 * Base panel that switches its GameObject and itself on or off and, when a GamemodeManager exists,
 * lets only the UIGamemodeSpecific children of the selected mode follow that state while all
 * others are forced off. Children are gathered in Awake, inactive included, deactivated in Start,
 * and receive the player passed to InitializeOnPlayerActive.
 */
using Player;
using UnityEngine;



public class UISubManager : MonoBehaviour
{

    public UIGamemodeSpecific[] uiChildren;
    public PlayerController player { get; set; }
    protected virtual void Awake()
    {
        uiChildren = GetComponentsInChildren<UIGamemodeSpecific>(true); 
    }

    protected virtual void Start()
    {
        foreach(var c in uiChildren)
        {
            c.OnDeactivated();
        }
        Draw(false);
    }



    public virtual void Draw(bool show)
    {
        gameObject.SetActive(show);
        enabled = show;

        // Without a GamemodeManager, only this panel's own state changes and the children keep
        // theirs.
        if (GamemodeManager.inst == null)
            return;



        foreach (var child in uiChildren)
        {
            if (uiChildren.Length == 0)
            {
                Debug.Log("NO UISPECIFIC CHILDREN");
                return;
            }

            if (child.GetGamemodeBelonging() == GamemodeManager.inst.SelectedGameMode)
            {
                // Only children of the selected mode follow show. All other children are forced off.
                child.enabled = show;
                if (show)
                    child.OnActivated();
                else
                    child.OnDeactivated();
            }
            else
            {
                child.enabled = false;
                child.OnDeactivated();
            }

        }
    }

    public virtual void InitializeOnPlayerActive(PlayerController player)
    {
        this.player = player;
        foreach (var c in uiChildren)
        {
            c.InitializeOnPlayerActive(player);
        }

    }
}
