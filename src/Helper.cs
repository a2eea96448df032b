/*
 * Static utilities for transform hierarchies, nearest-point searches, range checks and
 * screen-space boxes. Hierarchy helpers either climb toward the root (GetRootOfType,
 * GetRootFromTag) or search downward (MoveToLayer, GetChildGameObject,
 * GetAllChildrenWithoutParent). The distance helpers compare squared lengths to avoid square
 * roots.
 */
using UnityEngine;
using System.Collections.Generic;

public class Helper : MonoBehaviour 
{
    /// <summary>
    /// Recursive and depth-first: sets the root and every descendant, inactive ones included, to
    /// the layer.
    /// </summary>
    public static void MoveToLayer (Transform root, int layer)
    {
        root.gameObject.layer = layer;
        foreach (Transform child in root)
        {
            MoveToLayer(child, layer);
        }
    }

    /// <summary>
    /// Searches the object itself and all its descendants, inactive ones too, and returns the first
    /// name match in that order, or null.
    /// </summary>
    public static GameObject GetChildGameObject(GameObject fromGameObject, string withName)
    {
       Transform[] ts = fromGameObject.transform.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in ts)
        {
            if(t.gameObject.name == withName) 
                return t.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Starts at tr's parent, not tr itself, and climbs until a T is found; the root is checked
    /// last, and null comes back if it has no T either. tr must have a parent.
    /// </summary>
    public static Transform GetRootOfType<T> (Transform tr) where T :MonoBehaviour
    {
        T t = tr.parent.GetComponent<T>();
        if(t)
            return t.transform;

        if(tr.parent == tr.root)
        {        
            return null;
        }
        else
        {
            return Helper.GetRootOfType<T>(tr.parent);
        }
    }

    /// <summary>
    /// Unlike GetRootOfType, checks t itself first, then each ancestor up to and including the
    /// root; returns null if no tag matches.
    /// </summary>
    public static Transform GetRootFromTag (Transform t, string tag)
    {
        if(t.tag == tag)
        {
            return t;
        }
        else if(t == t.root)
        {
            return null;
        }
        else
        {
            return GetRootFromTag(t.parent, tag);
        }
    }

    /// <summary>
    /// The &lt;= comparison lets a later point at an equal distance replace an earlier one; an
    /// empty array gives Vector3.zero.
    /// </summary>
    public static Vector3 FindNearestPoint (Vector3[] points, Transform from)
    {
        float minDist = Mathf.Infinity;
        Vector3 minV = Vector3.zero;

        foreach(Vector3 p in points)
        {
            float d = (p - from.position ).sqrMagnitude;
            if(d <= minDist)
            {
                minDist = d;
                minV = p;
            }
        }
        return minV;
    }

    /// <summary>
    /// The same search over transforms; empty input gives null.
    /// </summary>
    public static Transform FindNearestTransform (Transform[] transforms, Transform from)
    {
        float minDist = Mathf.Infinity;
        Transform minT = null;
        
        foreach(Transform p in transforms)
        {
            float d = (p.position - from.position ).sqrMagnitude;
            if(d <= minDist)
            {
                minDist = d;
                minT = p;
            }
        }
        return minT;
    }
    
    /// <summary>
    /// Skips null entries; if from is null, nothing is compared and null is returned.
    /// </summary>
    public static Transform FindNearestTransform (List<Transform> transforms, Transform from)
    {
        float minDist = Mathf.Infinity;
        Transform minT = null;
        
        foreach(Transform p in transforms)
        {
            if(p != null && from != null)
            {
                float d = (p.position - from.position ).sqrMagnitude;
                if(d <= minDist)
                {
                    minDist = d;
                    minT = p;
                }
            }
        }
        return minT;
    }

    /// <summary>
    /// Compares squared lengths: for example, maxDist 2 accepts squared distances below 4. A point
    /// exactly at maxDist counts as out of range.
    /// </summary>
    public static bool InRangeCheck (Vector3 from, Vector3 to, float maxDist)
    {
        float dist = (to - from).sqrMagnitude;
        if(dist < maxDist*maxDist)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Projects the eight corners of the bounds, scaled about the centre by ScaleFactor (1.1
    /// enlarges each extent by 10%), and returns the smallest screen rectangle holding them.
    /// Unity's screen y grows upward, so _top holds the lowest y of the box.
    /// </summary>
    public static Rect CalculateSelectionBox (Bounds bound, Camera cam, float ScaleFactor = 1) 
    { 
        float _x = bound.center.x;
        float _y = bound.center.y;
        float _z = bound.center.z;
        
        float _ex = bound.extents.x * ScaleFactor;
        float _ey = bound.extents.y * ScaleFactor;
        float _ez = bound.extents.z * ScaleFactor;
      
        List<Vector3> screenPoints = new List<Vector3>(); 
        // add bounding box corners
        screenPoints.Add(cam.WorldToScreenPoint(new Vector3(_x + _ex, _y + _ey, _z + _ez))); 
        screenPoints.Add(cam.WorldToScreenPoint(new Vector3(_x + _ex, _y + _ey, _z - _ez))); 
        screenPoints.Add(cam.WorldToScreenPoint(new Vector3(_x + _ex, _y - _ey, _z + _ez))); 
        screenPoints.Add(cam.WorldToScreenPoint(new Vector3(_x - _ex, _y + _ey, _z + _ez))); 
        screenPoints.Add(cam.WorldToScreenPoint(new Vector3(_x + _ex, _y - _ey, _z - _ez))); 
        screenPoints.Add(cam.WorldToScreenPoint(new Vector3(_x - _ex, _y - _ey, _z + _ez)));
        screenPoints.Add(cam.WorldToScreenPoint(new Vector3(_x - _ex, _y + _ey, _z - _ez)));
        screenPoints.Add(cam.WorldToScreenPoint(new Vector3(_x - _ex, _y - _ey, _z - _ez)));

        // init new vectors
        Bounds screenBounds = new Bounds(screenPoints[0], Vector3.zero);
        // Starting from the first point with zero size and encapsulating the rest gives the exact
        // minimum and maximum; the depth lands in z and is ignored.
        for (int i = 1; i < screenPoints.Count; i++)
        {
            screenBounds.Encapsulate(screenPoints[i]);
        }

        float _top = screenBounds.center.y - screenBounds.extents.y;
        float _left = screenBounds.center.x - screenBounds.extents.x;
        float _width = 2 * screenBounds.extents.x;
        float _height = 2 * screenBounds.extents.y;
        return new Rect(_left, _top, _width, _height);
    }

    /// <summary>
    /// Returns every descendant at any depth, not only direct children, excluding from itself.
    /// </summary>
    public static List<Transform> GetAllChildrenWithoutParent(Transform from, bool includeInvisible = true)
    {
        Transform[] ts = from.GetComponentsInChildren<Transform>(includeInvisible);

        List<Transform> _children = new List<Transform>();
        foreach(Transform t in ts)
        {
            if(t != from)
            {
                _children.Add(t);
            }
        }
        return _children;
    }

    /// <summary>
    /// Parents myTr under target's parent with its world position kept, and zeroes its local
    /// position so it sits at that parent's origin. It then returns myTr to its old parent and
    /// reads the local position there. The result is the origin of target's parent, expressed in
    /// myTr's original parent space; myTr's world position is restored afterwards.
    /// </summary>
    public static Vector3 GetLocalTargetPos(Transform myTr, Transform target)
    {
        Transform oldParent = myTr.parent;
        Vector3 oldPosition = myTr.position;

        myTr.parent = target.parent;
        myTr.localPosition = Vector3.zero;
        myTr.parent = oldParent;
        Vector3 local = myTr.localPosition;

        myTr.position = oldPosition;
        return local;
    }
}
