/*
 * Hashes the three trigger names once into one shared instance, so callers pass ints to
 * SetTrigger.
 */
using UnityEngine;

/// <summary>
/// Animator trigger ids, hashed once.
/// </summary>
public class HashIDs
{
    public static readonly HashIDs Instance = new HashIDs();

    public readonly int AttackTrigger = Animator.StringToHash("Attack");
    public readonly int GetHurtTrigger = Animator.StringToHash("GetHurt");
    public readonly int DeadTrigger = Animator.StringToHash("Dead");
}
