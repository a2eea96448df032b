// Stand-in for Unity's Object (engine not available here): names, destroyed == null, Destroy, Find and Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// DontDestroyOnLoad here marks the root of a child's hierarchy to be kept, where Unity keeps
    /// only root objects and just warns when given a child.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        internal string objName = "";

        public string name
        {
            get { return this is Component c ? c.gameObject.objName : objName; }
            set { if (this is Component c) c.gameObject.objName = value; else objName = value; }
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null) && !exists.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !x, yNull = !y;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj) Engine.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keep = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            List<Component> found = Engine.FindAll(type, true);
            return found.Count > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll(typeof(T), false).ConvertAll(c => (T)(Object)c).ToArray(); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, Quaternion.identity); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
    }
}
