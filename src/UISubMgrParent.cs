/*
 * Panel that draws every UISubManager found beneath it with the same show value. Its Start skips
 * the base Start and hides everything one frame later through a coroutine.
 */
using UnityEngine;
using System.Collections;
using Player;

public class UISubMgrParent : UISubManager {


    public UISubManager[] childSubMgr;

    protected override void Awake()
    {
        base.Awake();
        childSubMgr = GetComponentsInChildren<UISubManager>(true);
    }

    public override void Draw(bool show)
    {
        base.Draw(show);
        foreach(var c in childSubMgr)
        {
            // GetComponentsInChildren also returns this object's own component, which must be
            // skipped to avoid endless recursion.
            if (c != this)
            {
                c.Draw(show);
                Debug.Log(c);
            }
           
        }
        
    }

    protected override void Start()
    {
        StartCoroutine(delayedDraw());
    }

    IEnumerator delayedDraw()
    {
        yield return null;
        Draw(false);

    }

  
}
