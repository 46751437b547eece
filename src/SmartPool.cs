/*
 * Keeps a list of inactive instances for each prefab. Spawn takes the most recently despawned one,
 * or instantiates a fresh copy, and activates it. Despawn deactivates an instance and puts it back
 * on its prefab's list. prefabOf records the prefab behind each instantiated copy, and only such
 * copies are pooled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses despawned instances of a prefab before instantiating new ones.
/// </summary>
public class SmartPool
{
    static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
    static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (!pools.TryGetValue(prefab, out List<GameObject> pool))
        {
            pool = pools[prefab] = new List<GameObject>();
        }

        GameObject instance;
        if (pool.Count > 0)
        {
            instance = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
            instance.transform.position = position;
            instance.transform.rotation = rotation;
        }
        else
        {
            instance = Object.Instantiate(prefab, position, rotation);
            prefabOf[instance] = prefab;
        }
        // The position is set first, so OnEnable already sees it.
        instance.SetActive(true);
        return instance;
    }

    public static void Despawn(GameObject instance)
    {
        instance.SetActive(false);
        // An object not made by Spawn is only deactivated. Contains keeps a repeated Despawn from
        // listing one instance twice, which would let two Spawns hand it out.
        if (prefabOf.TryGetValue(instance, out GameObject prefab) && !pools[prefab].Contains(instance))
        {
            pools[prefab].Add(instance);
        }
    }
}
