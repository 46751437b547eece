using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Initial sorts only when Initial is called; OneTime sorts once from the position at enable.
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
    /// Sorting order is -y times 10000 plus each renderer's default, so lower objects draw in
    /// front; y 0.5 gives -5000 plus the default.
    /// </summary>
    private readonly int offset = 10000;
    ParticleSystemRenderer[] particleRenders;
    int[] defaultSortingLayers;
    Transform followTranform;

    float lastPosYAxist;

    IEnumerator coroutineUpdateFX;

    // Use this for initialization
    void Awake()
    {
        particleRenders = GetComponentsInChildren<ParticleSystemRenderer>();
        defaultSortingLayers = new int[particleRenders.Length];
        for (int i = 0; i < particleRenders.Length; i++)
        {
            defaultSortingLayers[i] = particleRenders[i].sortingOrder;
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
                    for (int i = 0; i < particleRenders.Length; i++)
                    {
                        particleRenders[i].sortingOrder = -(int)(transform.position.y * offset) + defaultSortingLayers[i];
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

    public void Initial(float yAxis, Transform followTranform = null)
    {
        // Initial can run before Awake on a freshly spawned object, so the defaults are read here
        // if still missing.
        if (particleRenders == null)
        {
            particleRenders = GetComponentsInChildren<ParticleSystemRenderer>();
            defaultSortingLayers = new int[particleRenders.Length];
            for (int i = 0; i < particleRenders.Length; i++)
            {
                defaultSortingLayers[i] = particleRenders[i].sortingOrder;
            }
        }

        for (int i = 0; i < particleRenders.Length; i++)
        {
            particleRenders[i].sortingOrder = -(int)(yAxis * offset) + defaultSortingLayers[i];
        }

        if (followTranform)
        {
            lastPosYAxist = transform.position.y;
            this.followTranform = followTranform;
            coroutineUpdateFX = UpdateFX();
            StartCoroutine(coroutineUpdateFX);
        }
    }

    IEnumerator UpdateFX()
    {
        while (true)
        {
            // Re-sorts only when the followed object has moved more than 0.01 in y.
            if (Mathf.Abs(lastPosYAxist - followTranform.position.y) > 0.01f)
            {
                for (int i = 0; i < particleRenders.Length; i++)
                {
                    particleRenders[i].sortingOrder = -(int)(followTranform.position.y * offset) + defaultSortingLayers[i];
                }
            }

            lastPosYAxist = followTranform.position.y;

            yield return null;
        }
    }
}
