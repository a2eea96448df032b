/*
 * Keeps a pool of copies for each prefab in static maps that every caller shares. Spawn pops the
 * last pooled copy of that prefab, or instantiates a new one and records which prefab it came
 * from. Recycle deactivates a recorded copy and pushes it back onto its prefab's list; an object
 * that was never recorded is destroyed instead. Delayed recycles run as coroutines on a PoolRunner
 * object made on first use and kept across level loads. CreatePool prunes entries for destroyed
 * objects, then makes sure the prefab has a list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Object pool: Recycle deactivates a spawned copy and keeps it for the next Spawn of its prefab.
public static class ObjectPoolExtensions
{
    /// <summary>
    /// Free copies of each prefab, used as a stack; a prefab gets its list on the first CreatePool,
    /// Spawn or Recycle that reaches it.
    /// </summary>
    static readonly Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();
    /// <summary>
    /// Maps each copy that Spawn instantiated to its prefab, whether the copy is out or pooled;
    /// entries leave it only in Recycle of an orphan, DestroyAll or Prune.
    /// </summary>
    static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
    static ObjectPooling.PoolRunner runner;

    public static void CreatePool(this GameObject prefab)
    {
        // Prune is called only from here, so entries for destroyed objects stay in both maps until
        // the next CreatePool.
        Prune();
        PoolOf(prefab);
    }

    static List<GameObject> PoolOf(GameObject prefab)
    {
        List<GameObject> list;
        if (!pooled.TryGetValue(prefab, out list))
            pooled.Add(prefab, list = new List<GameObject>());
        return list;
    }

    public static GameObject Spawn(this GameObject prefab)
    {
        // Without a position, the copy takes the prefab's own pose.
        return Spawn(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    public static GameObject Spawn(this GameObject prefab, Vector3 position)
    {
        return Spawn(prefab, position, prefab.transform.rotation);
    }

    public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation)
    {
        List<GameObject> list = PoolOf(prefab);
        GameObject obj = null;
        // Pops from the end so RemoveAt moves nothing; pooled copies destroyed meanwhile compare
        // equal to null and are dropped until a live one turns up or the list is empty.
        while (obj == null && list.Count > 0)
        {
            obj = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
        }
        if (obj == null)
        {
            // A new copy is recorded against its prefab; without that entry Recycle would destroy
            // it rather than pool it.
            obj = Object.Instantiate(prefab, position, rotation) as GameObject;
            prefabOf.Add(obj, prefab);
            return obj;
        }
        // The pose is set while the copy is still inactive, so it is already in place when
        // SetActive turns it on.
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        obj.SetActive(true);
        return obj;
    }

    // An object the pool did not spawn is destroyed; one already recycled stays as it is.
    public static void Recycle(this GameObject obj)
    {
        GameObject prefab;
        // This branch also covers a copy whose prefab was destroyed: the copy is forgotten and
        // destroyed rather than pooled.
        if (!prefabOf.TryGetValue(obj, out prefab) || prefab == null)
        {
            prefabOf.Remove(obj);
            Object.Destroy(obj);
            return;
        }
        List<GameObject> list = PoolOf(prefab);
        // Recycling twice would put one copy in the list twice, and two later Spawn calls would
        // hand out the same object.
        if (list.Contains(obj))
            return;
        obj.SetActive(false);
        list.Add(obj);
    }

    public static void Recycle(this GameObject obj, float delay)
    {
        // The host is made once and survives scene loads, so pending delayed recycles keep
        // running; if it is destroyed, the null check makes a new one.
        if (runner == null)
        {
            GameObject go = new GameObject("ObjectPool");
            Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<ObjectPooling.PoolRunner>();
        }
        runner.StartCoroutine(RecycleLater(obj, delay));
    }

    static IEnumerator RecycleLater(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        // The copy may have been destroyed during the wait, for example by DestroyAll.
        if (obj != null)
            obj.Recycle();
    }

    // Destroys every copy of the prefab, spawned or pooled, and forgets its pool.
    public static void DestroyAll(this GameObject prefab)
    {
        List<GameObject> copies = new List<GameObject>();
        // Copies are collected first because removing from prefabOf while enumerating it would
        // throw.
        foreach (KeyValuePair<GameObject, GameObject> pair in prefabOf)
            if (pair.Value == prefab)
                copies.Add(pair.Key);
        foreach (GameObject copy in copies)
        {
            prefabOf.Remove(copy);
            if (copy != null)
                Object.Destroy(copy);
        }
        // Pooled copies were also in prefabOf, so they were destroyed above; only the prefab's
        // list is left to drop.
        pooled.Remove(prefab);
    }

    // Drops destroyed prefabs and copies (a level load or an engine reset destroys them).
    static void Prune()
    {
        // Keys are collected and removed afterwards because neither map may change while it is
        // enumerated; RemoveAll only edits a value list, which is allowed.
        List<GameObject> dead = new List<GameObject>();
        foreach (KeyValuePair<GameObject, GameObject> pair in prefabOf)
            if (pair.Key == null || pair.Value == null)
                dead.Add(pair.Key);
        foreach (KeyValuePair<GameObject, List<GameObject>> pair in pooled)
        {
            pair.Value.RemoveAll(o => o == null);
            if (pair.Key == null)
                dead.Add(pair.Key);
        }
        foreach (GameObject o in dead)
        {
            prefabOf.Remove(o);
            pooled.Remove(o);
        }
    }
}

namespace ObjectPooling
{
    // Hidden host for delayed recycles.
    public class PoolRunner : MonoBehaviour
    {
    }
}
