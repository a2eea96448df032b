// Stand-in for Unity's Instantiate (engine not available here): deep copy of a GameObject tree with references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal sealed class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly StubAssembly = typeof(Object).Assembly;
        readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Cloner c = new Cloner();
            GameObject copy = c.CopyTree(src, null);
            copy.objName = src.objName + "(Clone)";
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(c.map))
                if (pair.Key is Component from) c.CopyFields(from, pair.Value, from.GetType());
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            copy.Refresh(true);
            return (Object)c.map[original];
        }

        GameObject CopyTree(GameObject src, Transform parent)
        {
            GameObject go = new GameObject(src.objName, src.transform.GetType());
            map[src] = go;
            go.tag = src.tag;
            go.layer = src.layer;
            go.isStatic = src.isStatic;
            go.activeSelf = src.activeSelf;
            Transform from = src.transform, to = go.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (parent != null) to.Attach(parent);
            foreach (Component comp in src.components)
            {
                if (comp is Transform) continue;
                Component made = go.Create(comp.GetType());
                if (comp is Behaviour b) ((Behaviour)made).isEnabled = b.isEnabled;
                map[comp] = made;
            }
            foreach (Transform child in from.children) CopyTree(child.gameObject, to);
            return go;
        }

        // Engine base classes keep their own state; fields below them are copied by Unity's rule
        // (game classes) or all of them (stand-in classes, which keep prefab data in ordinary fields).
        void CopyFields(object from, object to, Type type)
        {
            for (Type t = type; !IsCore(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (Copied(f)) f.SetValue(to, CopyValue(f.GetValue(from)));
            }
        }

        static bool IsCore(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(ValueType);
        }

        static bool Copied(FieldInfo f)
        {
            if ((f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
            if (f.DeclaringType.Assembly == StubAssembly) return true;
            return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Nested containers such as arrays of arrays or lists of lists pass this check and are
            // copied, unlike Unity, whose serializer skips them.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return FromStubs(t) || (t != typeof(object) && Marked(t) && !t.IsGenericType && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t));
        }

        static bool Marked(Type t) { return (t.Attributes & TypeAttributes.Serializable) != 0; }

        static bool FromStubs(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.Assembly == StubAssembly) return true;
            return false;
        }

        object CopyValue(object v)
        {
            // A null field stays null in the copy, whereas Unity's serializer fills a null field
            // of a serializable class with a new default instance.
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            object done;
            if (map.TryGetValue(v, out done)) return done;
            if (v is Object) return v;
            if (v is Delegate d) return Remap(d);
            if (v is Array a && a.Rank == 1)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i)), i);
                return na;
            }
            bool collection = v is IList || v is IDictionary;
            if (!collection && !t.IsValueType && !FromStubs(t) && !Marked(t)) return v;
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            object n = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
            // Recording the copy lets a plain object shared by several fields stay shared in the
            // clone, whereas Unity's serializer gives each field its own copy.
            if (!t.IsValueType) map[v] = n;
            if (v is IDictionary dict)
                foreach (DictionaryEntry e in dict) ((IDictionary)n)[CopyValue(e.Key)] = CopyValue(e.Value);
            else if (v is IList list)
                foreach (object item in list) ((IList)n).Add(CopyValue(item));
            else
                CopyFields(v, n, t);
            return n;
        }

        Delegate Remap(Delegate d)
        {
            Delegate result = null;
            foreach (Delegate one in d.GetInvocationList())
            {
                object target = null;
                bool moved = one.Target is Object && map.TryGetValue(one.Target, out target);
                result = Delegate.Combine(result, moved ? Delegate.CreateDelegate(one.GetType(), target, one.Method) : one);
            }
            return result;
        }
    }
}
