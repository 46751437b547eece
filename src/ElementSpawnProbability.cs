using System;
using UnityEngine;

/// <summary>
/// A prefab and its weight in a spawn pool.
/// </summary>
[Serializable]
public class ElementSpawnProbability
{
    public GameObject prefabZombie;
    public int probability;
}
