// Stand-in for Unity's RectTransform, Canvas and CanvasGroup (engine not available here): UI layout maths and group alpha.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [SerializeField] internal Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] internal Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] internal Vector2 pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set
            {
                List<KeyValuePair<RectTransform, Vector2>> kept = new List<KeyValuePair<RectTransform, Vector2>>();
                Keep(this, kept);
                m_SizeDelta = value;
                foreach (KeyValuePair<RectTransform, Vector2> k in kept) k.Key.anchoredPosition = k.Value;
            }
        }

        // Resizing keeps the anchored positions below, so children follow their anchors.
        static void Keep(Transform t, List<KeyValuePair<RectTransform, Vector2>> kept)
        {
            foreach (Transform child in t.children)
            {
                if (child is RectTransform r) kept.Add(new KeyValuePair<RectTransform, Vector2>(r, r.anchoredPosition));
                Keep(child, kept);
            }
        }

        // The pivot's position relative to the anchor reference point (the anchors' box at the pivot's fraction).
        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 a = AnchorPoint();
                Vector3 p = localPosition;
                return new Vector2(p.x - a.x, p.y - a.y);
            }
            set
            {
                Vector2 a = AnchorPoint();
                localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z);
            }
        }

        // Size: the anchors' share of the parent's rect plus sizeDelta; placed around the pivot.
        public Rect rect
        {
            get
            {
                Rect p = ParentRect();
                float w = p.width * (anchorMax.x - anchorMin.x) + m_SizeDelta.x;
                float h = p.height * (anchorMax.y - anchorMin.y) + m_SizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        Rect ParentRect()
        {
            RectTransform p = parent as RectTransform;
            return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
        }

        Vector2 AnchorPoint()
        {
            Rect p = ParentRect();
            return new Vector2(p.x + p.width * Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x),
                p.y + p.height * Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
        }
    }

    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Component
    {
        [SerializeField] float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }
    }
}
