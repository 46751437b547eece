/*
 * Swaps the arm sprite between the one-handed and two-handed weapon art, and on death hides every
 * child of the arm.
 */
using UnityEngine;

public class TommyArmController : MonoBehaviour
{
    public Sprite spriteOnHandWp;
    public Sprite spriteTwoHandWp;

    private SpriteRenderer sprHand;

    // Use this for initialization
    void Awake()
    {

        sprHand = GetComponent<SpriteRenderer>();
    }

    public void ChangeToOneHand()
    {
        sprHand.sprite = spriteOnHandWp;
    }

    public void ChangeToTwoHand()
    {
        sprHand.sprite = spriteTwoHandWp;
    }

    public void HandDead()
    {
        // Only direct children are deactivated; their descendants are hidden with them.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
