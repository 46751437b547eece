using UnityEngine;

/// <summary>
/// Attack state of the zombie's animator; its weapon object is the zombie's hit collider.
/// </summary>
public class SMBAttack : StateMachineBehaviour
{
    public GameObject weaponObject;

    public void StopAttack()
    {
        weaponObject.SetActive(false);
    }
}
