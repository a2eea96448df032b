/*
 * Base component for items: holds editor-serialized descriptive data and empty virtual enable and
 * disable hooks, which derived items extend and call through base.
 */
using UnityEngine;

public class BaseItem : MonoBehaviour
{
    public GeneralData generalData = new GeneralData();

    [System.Serializable]
    public class GeneralData
    {
        public string id;
        public string name;
        public string description;
        public FPS.SlotType[] allowedSlotTypes = new FPS.SlotType[1];
        public FPS.Class[] allowedClasses = new FPS.Class[1];
        public FPS.Side[] allowedSides = new FPS.Side[] { FPS.Side.Axis };
    }
    protected virtual void OnEnable() { }

    protected virtual void OnDisable() { }
}
