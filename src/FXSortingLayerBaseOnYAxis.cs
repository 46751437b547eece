/*
 * Sets the sorting order of every child particle renderer from a y position, so that lower effects
 * draw in front, while keeping each renderer's authored order as an offset. Awake caches the
 * renderers and their original orders. For OneTime, OnEnable applies this object's own y once.
 * Initial applies a given y and can start a coroutine that keeps following another transform until
 * the object is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// With Initial, sorting is left to calls of Initial; with OneTime, the order is set from this
/// object's y on every enable.
/// </summary>
public enum TypeSorting
{
    Initial,
    OneTime,
}

public class FXSortingLayerBaseOnYAxis : MonoBehaviour
{
    public TypeSorting typeSorting;

    /// <summary>
    /// y is multiplied by this before truncation, so y = -1.5 adds 15000 to the default order and y
    /// = 1.5 adds -15000.
    /// </summary>
    private readonly int offset = 10000;
    ParticleSystemRenderer[] particleRenderers;
    /// <summary>
    /// Cached authored orders, so each recalculation starts from them rather than from an already
    /// shifted value.
    /// </summary>
    int[] defaultSortingOrders;
    Transform followTransform;

    float lastPosYAxis;

    IEnumerator coroutineUpdateFX;

    // Use this for initialization
    void Awake()
    {
        particleRenderers = GetComponentsInChildren<ParticleSystemRenderer>();
        defaultSortingOrders = new int[particleRenderers.Length];
        for (int i = 0; i < particleRenderers.Length; i++)
        {
            defaultSortingOrders[i] = particleRenderers[i].sortingOrder;
        }
    }

    void OnEnable()
    {
        switch (typeSorting)
        {
            case TypeSorting.Initial:
                {
                    break;
                }
            case TypeSorting.OneTime:
                {
                    for (int i = 0; i < particleRenderers.Length; i++)
                    {
                        particleRenderers[i].sortingOrder = -(int)(transform.position.y * offset) + defaultSortingOrders[i];
                    }
                    break;
                }
        }
    }

    void OnDisable()
    {
        if (coroutineUpdateFX != null)
            StopCoroutine(coroutineUpdateFX);
    }

    public void Initial(float yAxis, Transform followTransform = null)
    {
        // Rebuilds the cache when Initial runs before Awake has filled it.
        if (particleRenderers == null)
        {
            particleRenderers = GetComponentsInChildren<ParticleSystemRenderer>();
            defaultSortingOrders = new int[particleRenderers.Length];
            for (int i = 0; i < particleRenderers.Length; i++)
            {
                defaultSortingOrders[i] = particleRenderers[i].sortingOrder;
            }
        }

        for (int i = 0; i < particleRenderers.Length; i++)
        {
            particleRenderers[i].sortingOrder = -(int)(yAxis * offset) + defaultSortingOrders[i];
        }

        // Without a follow transform the order is set once and not updated again.
        if (followTransform)
        {
            lastPosYAxis = transform.position.y;
            this.followTransform = followTransform;
            // Kept so that OnDisable can stop it.
            coroutineUpdateFX = UpdateFX();
            StartCoroutine(coroutineUpdateFX);
        }
    }

    IEnumerator UpdateFX()
    {
        while (true)
        {
            // Orders are rewritten only when the followed y has moved more than 0.01 since the
            // previous frame.
            if (Mathf.Abs(lastPosYAxis - followTransform.position.y) > 0.01f)
            {
                for (int i = 0; i < particleRenderers.Length; i++)
                {
                    particleRenderers[i].sortingOrder = -(int)(followTransform.position.y * offset) + defaultSortingOrders[i];
                }
            }

            lastPosYAxis = followTransform.position.y;

            yield return null;
        }
    }
}
