using UnityEngine;

/// <summary>
/// Moves the character each frame by the speeds last set.
/// </summary>
public class CharacterPhysicController : MonoBehaviour
{
    float horizontalForce;
    float verticalForce;

    public void SetHorizontalForce(float force)
    {
        horizontalForce = force;
    }

    public void SetVerticalForce(float force)
    {
        verticalForce = force;
    }

    void Update()
    {
        transform.position += new Vector3(horizontalForce, verticalForce) * Time.deltaTime;
    }
}
