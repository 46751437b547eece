/*
 * Each Update multiplies the two axes by the current speeds and hands the results to the
 * CharacterPhysicController on the same object, which does the moving; Awake starts both speeds at
 * their maxima.
 */
using UnityEngine;

/// <summary>
/// Moves the player from the "Horizontal" and "Vertical" axes at the current speeds.
/// </summary>
public class CharacterInputController : MonoBehaviour
{
    public float maxHorizontalSpeed = 4f;
    public float maxVerticalSpeed = 2.5f;

    public float CurrentHorizontalSpeed { get; set; }
    public float CurrentVerticalSpeed { get; set; }

    CharacterPhysicController controller;

    void Awake()
    {
        controller = GetComponent<CharacterPhysicController>();
        CurrentHorizontalSpeed = maxHorizontalSpeed;
        CurrentVerticalSpeed = maxVerticalSpeed;
    }

    void Update()
    {
        // Holding right (axis 1) gives a force of 4 units a second.
        controller.SetHorizontalForce(Input.GetAxis("Horizontal") * CurrentHorizontalSpeed);
        controller.SetVerticalForce(Input.GetAxis("Vertical") * CurrentVerticalSpeed);
    }
}
