// Stand-in for Unity's Transform (engine not available here): hierarchy and world/local maths.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// lossyScale multiplies local scales axis by axis up the parent chain and ignores rotation,
    /// whereas Unity derives it from the full world matrix, so the two can differ under a rotated
    /// parent with uneven scale; SetParent divides by it the same way.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp = Vector3.zero;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentT == null ? lp : parentT.TransformPoint(lp); }
            set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? lr : parentT.rotation * lr; }
            set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        internal Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentT != null) t = t.parentT;
                return t;
            }
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Detach();
            if (parent != null) Attach(parent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                ls = parentT == null ? scale : Divide(scale, parentT.lossyScale);
            }
            go.Refresh(true);
        }

        internal void Attach(Transform parent)
        {
            parentT = parent;
            parent.children.Add(this);
        }

        internal void Detach()
        {
            if (parentT != null) parentT.children.Remove(this);
            parentT = null;
        }

        // A RectTransform added to an object takes the old Transform's place, values and children.
        internal void TakeOver(Transform old)
        {
            lp = old.lp;
            lr = old.lr;
            ls = old.ls;
            parentT = old.parentT;
            if (parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform child in children) child.parentT = this;
            old.children.Clear();
            old.parentT = null;
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = lp + lr * Vector3.Scale(ls, position);
            return parentT == null ? p : parentT.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = parentT == null ? position : parentT.InverseTransformPoint(position);
            return Divide(Quaternion.Inverse(lr) * (p - lp), ls);
        }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        public void Rotate(Vector3 eulerAngles) { lr = lr * Quaternion.Euler(eulerAngles); }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }
}
