using System;
using UnityEngine;

/// <summary>
/// Health of a character: never below 0, full again on each enable. A loss raises OnStateDamage,
/// or OnStateDead when it reaches 0.
/// </summary>
public class HealthController : MonoBehaviour
{
    public int MaxHealth = 100;

    public event Action OnStateDamage;
    public event Action OnStateDead;

    int currentHealth;

    public int CurrentHealth
    {
        get { return currentHealth; }
        set
        {
            int lastHealth = currentHealth;
            currentHealth = value < 0 ? 0 : value;
            if (currentHealth < lastHealth)
            {
                if (currentHealth > 0)
                    OnStateDamage?.Invoke();
                else
                    OnStateDead?.Invoke();
            }
        }
    }

    void OnEnable()
    {
        ResetHealth();
    }

    public void ResetHealth()
    {
        CurrentHealth = MaxHealth;
    }
}
