using UnityEngine;

/// <summary>
/// Sorts a character's sprites by a y axis, as FXSortingLayerBaseOnYAxis sorts particles.
/// </summary>
public class SortingLayerBaseOnYAxis : MonoBehaviour
{
    private readonly int offset = 10000;
    SpriteRenderer[] spriteRenders;
    int[] defaultSortingLayers;

    void Awake()
    {
        spriteRenders = GetComponentsInChildren<SpriteRenderer>(true);
        defaultSortingLayers = new int[spriteRenders.Length];
        for (int i = 0; i < spriteRenders.Length; i++)
        {
            defaultSortingLayers[i] = spriteRenders[i].sortingOrder;
        }
    }

    public void Initial(float yAxis, TypeSorting typeSorting)
    {
        for (int i = 0; i < spriteRenders.Length; i++)
        {
            spriteRenders[i].sortingOrder = -(int)(yAxis * offset) + defaultSortingLayers[i];
        }
    }
}
