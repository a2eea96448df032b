// Stand-in for Behavior Designer's shared variables: named values a tree and its tasks share.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public abstract class SharedVariable
    {
        [SerializeField] string mName;

        internal string Name { get { return mName; } set { mName = value; } }

        public abstract object GetValue();
        public abstract void SetValue(object value);
    }

    [Serializable]
    public abstract class SharedVariable<T> : SharedVariable
    {
        [SerializeField] internal T mValue;

        public T Value { get { return mValue; } set { mValue = value; } }

        public override object GetValue() { return mValue; }
        public override void SetValue(object value) { mValue = (T)value; }
        public override string ToString() { return mValue == null ? "null" : mValue.ToString(); }
    }

    [Serializable]
    public class SharedFloat : SharedVariable<float>
    {
        public static implicit operator SharedFloat(float value) { return new SharedFloat { mValue = value }; }
    }

    /// <summary>
    /// Unlike Behavior Designer's, SharedInt and SharedTransform here lack an implicit conversion
    /// from int or Transform, so a plain value can't be assigned.
    /// </summary>
    [Serializable]
    public class SharedInt : SharedVariable<int> { }

    [Serializable]
    public class SharedTransform : SharedVariable<Transform> { }

    [Serializable]
    public class SharedString : SharedVariable<string>
    {
        public static implicit operator SharedString(string value) { return new SharedString { mValue = value }; }
    }

    [Serializable]
    public class SharedVector3 : SharedVariable<Vector3>
    {
        public static implicit operator SharedVector3(Vector3 value) { return new SharedVector3 { mValue = value }; }
    }
}
