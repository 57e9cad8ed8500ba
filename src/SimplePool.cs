/*
 * Recycles instances per prefab. Spawn hands back a despawned copy from that prefab's stack when
 * one is left; otherwise it instantiates a copy and records which prefab it came from. Despawn
 * hides a recorded copy and pushes it onto its prefab's stack.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses despawned copies of a prefab instead of instantiating new ones.
/// </summary>
public static class SimplePool
{
    static Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
    static Dictionary<GameObject, GameObject> prefabs = new Dictionary<GameObject, GameObject>();

    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        GameObject obj = null;
        Stack<GameObject> pool;
        // Copies destroyed with their scene are skipped
        if (pools.TryGetValue(prefab, out pool))
            while (obj == null && pool.Count > 0)
                obj = pool.Pop();

        if (obj == null)
        {
            // Only fresh copies are recorded in prefabs; reused ones are already there.
            obj = Object.Instantiate(prefab, position, rotation);
            prefabs[obj] = prefab;
            return obj;
        }

        obj.transform.position = position;
        obj.transform.rotation = rotation;
        // A reused copy keeps whatever state it had when despawned. Only its position, rotation
        // and active flag are reset.
        obj.SetActive(true);
        return obj;
    }

    public static void Despawn(GameObject obj)
    {
        obj.SetActive(false);
        GameObject prefab;
        if (!prefabs.TryGetValue(obj, out prefab))
        {
            // Objects that did not come from Spawn are destroyed instead of pooled.
            Object.Destroy(obj);
            return;
        }
        if (!pools.ContainsKey(prefab))
            pools[prefab] = new Stack<GameObject>();
        pools[prefab].Push(obj);
    }
}
