// Stand-in for Unity's GameObject (engine not available here): components, activation, tag, layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>
        /// This is a field that game code cannot read, unlike Unity's public read-only activeSelf
        /// property.
        /// </summary>
        internal bool activeSelf = true;
        internal bool keep;
        internal bool asset;
        internal Transform tf;
        string objTag = "Untagged";

        public GameObject(string name) : this(name, typeof(Transform)) { }

        internal GameObject(string name, Type transformType)
        {
            objName = name;
            tf = (Transform)Create(transformType);
            Engine.Register(this);
        }

        public Transform transform { get { return tf; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public bool isStatic { get; set; }
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when a tag is not defined in the
        /// tag manager.
        /// </summary>
        public string tag { get { return objTag; } set { objTag = value; } }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (tf.parentT == null || tf.parentT.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Refresh(true);
        }

        internal Component Create(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // Adding a Transform kind (RectTransform) replaces the object's Transform, keeping its place and children.
        internal Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(tf)) return tf;
                Transform old = tf;
                components.Remove(old);
                tf = (Transform)Create(componentType);
                components.Remove(tf);
                components.Insert(0, tf);
                tf.TakeOver(old);
                old.destroyed = true;
                return tf;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.type) == null) AddComponent(req.type);
            Component c = Create(componentType);
            Refresh(false);
            return c;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() { return Cast<T>(Collect(typeof(T), false, true, false)); }

        public T GetComponentInChildren<T>()
        {
            List<Component> found = Collect(typeof(T), true, false, true);
            return found.Count > 0 ? (T)(object)found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(Collect(typeof(T), true, includeInactive, false)); }

        internal List<Component> Collect(Type type, bool children, bool includeInactive, bool firstOnly)
        {
            List<Component> found = new List<Component>();
            Collect(type, children, includeInactive, firstOnly, found);
            return found;
        }

        void Collect(Type type, bool children, bool includeInactive, bool firstOnly, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
            {
                if (!type.IsInstanceOfType(c)) continue;
                found.Add(c);
                if (firstOnly) return;
            }
            if (!children) return;
            foreach (Transform child in tf.children)
            {
                child.gameObject.Collect(type, true, includeInactive, firstOnly, found);
                if (firstOnly && found.Count > 0) return;
            }
        }

        static T[] Cast<T>(List<Component> found)
        {
            T[] result = new T[found.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)(object)found[i];
            return result;
        }

        /// <summary>
        /// A tag with no match gives null even if it was never defined, unlike Unity, which throws
        /// for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.Objects())
                if (go.objTag == tag && go.activeInHierarchy) return go;
            return null;
        }

        // Brings every behaviour in line with the object's active state: Awake/OnEnable or OnDisable.
        internal void Refresh(bool recurse)
        {
            if (Engine.building != null || asset || destroyed) return;
            bool active = activeInHierarchy;
            foreach (Component c in components.ToArray())
                if (c is Behaviour b) b.Refresh(active);
            if (recurse)
                foreach (Transform child in tf.children.ToArray()) child.gameObject.Refresh(true);
        }
    }
}
