using UnityEngine;

/// <summary>
/// Anything that a hit can damage: the player and the zombies.
/// </summary>
public interface ITakeDamage
{
    void GetDamage(int damage, Vector3 positionGetDamage);
}
