/*
 * Awake records the starting sortingOrder of every sprite renderer on the object and its children,
 * inactive ones included; Initial then derives each order from a y value plus that start.
 */
using UnityEngine;

/// <summary>
/// Sorts a character's sprites by a y axis, as FXSortingLayerBaseOnYAxis sorts particles.
/// </summary>
public class SortingLayerBaseOnYAxis : MonoBehaviour
{
    private readonly int offset = 10000;
    SpriteRenderer[] spriteRenderers;
    int[] defaultSortingOrders;

    void Awake()
    {
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
        defaultSortingOrders = new int[spriteRenderers.Length];
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            defaultSortingOrders[i] = spriteRenderers[i].sortingOrder;
        }
    }

    public void Initial(float yAxis, TypeSorting typeSorting)
    {
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            // The int cast truncates: y 0.25 gives -2500, and a start of 1 makes -2499; a higher y
            // gives a lower order.
            spriteRenderers[i].sortingOrder = -(int)(yAxis * offset) + defaultSortingOrders[i];
        }
    }
}
