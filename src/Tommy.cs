/*
 * Handles the player character's reactions to harm. Awake caches its components and registers the
 * character as Scripts._tommy, and enabling hooks the HealthController events and turns input back
 * on. GetDamage plays a hurt voice, briefly slows the input speeds, lowers health and spawns
 * blood. The death event hides the arms' children, shows the death effect, stops input and
 * movement and ends the game. GenBomb scatters ten pooled bombs around the player.
 */
using System.Collections;
using UnityEngine;

public class Tommy : MonoBehaviour, ITakeDamage
{

    public GameObject fx_BigBlood;
    public GameObject fx_SmallBlood;
    public GameObject fx_Dead;
    public GameObject bomb;

    private Animator animator;
    private CharacterPhysicController physicController;
    private CharacterWeaponController weaponController;
    private CharacterInputController inputController;

    public HealthController healthController;

    IEnumerator slowSpeedCoroutine;

    [Header("Player hurting")]
    public float speedSlowVertical = 1.7f;
    public float speedSlowHorizontal = 2.7f;
    public float timeSlow = 0.1f;

    public bool magnetCoin;
    public bool isFemale;

    void Awake()
    {
        healthController = GetComponent<HealthController>();
        physicController = GetComponent<CharacterPhysicController>();
        inputController = GetComponent<CharacterInputController>();
        weaponController = GetComponent<CharacterWeaponController>();
        animator = GetComponent<Animator>();
        // EnemySpawnController reads this reference and spawns batches only while its object is
        // active.
        Scripts._tommy = this;
    }

    void OnEnable()
    {
        // Re-enables the input that ActionDead turned off.
        inputController.enabled = true;
        magnetCoin = false;
        healthController.OnStateDamage += ActionDamage;
        healthController.OnStateDead += ActionDead;
    }

    void OnDisable()
    {
        healthController.OnStateDamage -= ActionDamage;
        healthController.OnStateDead -= ActionDead;
        // Hides the death effect so a reused player starts without it.
        fx_Dead.SetActive(false);
    }

    void ActionDamage()
    {
        animator.SetTrigger(HashIDs.Instance.GetHurtTrigger);
    }

    void ActionDead()
    {
        // isFemale selects voice index 1; otherwise index 0 is used.
        if(!isFemale)
        {
            AudioManager.Instance.PlayPlayerDie(0);
        } 
        else
        {
            AudioManager.Instance.PlayPlayerDie(1);
        }

        fx_Dead.SetActive(true);
        // The death effect sorts by the player's y and keeps following it.
        fx_Dead.GetComponent<FXSortingLayerBaseOnYAxis>().Initial(transform.position.y, transform);
        animator.SetTrigger(HashIDs.Instance.DeadTrigger);
        foreach (TommyArmController tommyArm in GetComponentsInChildren<TommyArmController>())
        {
            tommyArm.HandDead();
        }
        // Input is turned off and forces are zeroed before EndGame is called, so the body stays
        // still.
        inputController.enabled = false;
        physicController.SetHorizontalForce(0);
        physicController.SetVerticalForce(0);
        Scripts.interfaceScript.EndGame();
    }

    public void GetDamage(int damage, Vector3 positionGetDamage)
    {
        // The hurt sound plays before the health check, so it sounds even at 0 health.
        if (!isFemale)
        {
            AudioManager.Instance.PlayPlayerHurt(0);
        }
        else
        {
            AudioManager.Instance.PlayPlayerHurt(1);
        }

        if (healthController.CurrentHealth == 0)
            return;

        // Each hit restarts the slow, stopping the previous coroutine before it restores speed.
        if (slowSpeedCoroutine != null)
            StopCoroutine(slowSpeedCoroutine);

        slowSpeedCoroutine = SlowSpeed();
        StartCoroutine(slowSpeedCoroutine);
        healthController.CurrentHealth -= damage;

        // Blood is placed at the player's x and the hit's y.
        GameObject fx_Big = SmartPool.Spawn(fx_BigBlood, new Vector3(transform.position.x, positionGetDamage.y), fx_BigBlood.transform.rotation);
        GameObject fx_Small = SmartPool.Spawn(fx_SmallBlood, new Vector3(transform.position.x, positionGetDamage.y), fx_SmallBlood.transform.rotation);

        if (positionGetDamage.x < transform.position.x)
        {
            fx_Big.transform.localScale = new Vector3(1, 1, 1);
            fx_Small.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            fx_Big.transform.localScale = new Vector3(-1, 1, 1);
            fx_Small.transform.localScale = new Vector3(-1, 1, 1);
        }

        fx_Big.GetComponent<FXSortingLayerBaseOnYAxis>().Initial(transform.position.y, transform);
        fx_Small.GetComponent<FXSortingLayerBaseOnYAxis>().Initial(transform.position.y, transform);

        // Only the big effect is parented to the player.
        fx_Big.transform.SetParent(transform);
    }

    IEnumerator SlowSpeed()
    {
        inputController.CurrentHorizontalSpeed = speedSlowHorizontal;
        inputController.CurrentVerticalSpeed = speedSlowVertical;
        yield return new WaitForSeconds(timeSlow);
        // Speeds return to the input controller's maxima, not to the values held before the hit.
        inputController.CurrentHorizontalSpeed = inputController.maxHorizontalSpeed;
        inputController.CurrentVerticalSpeed = inputController.maxVerticalSpeed;
    }
    public void GenBomb()
    {
        // Ten bombs land in a box from 8 left to 8 right of the player, and from the player's y
        // down to 8 below it. A roll of 3 and 5 puts one at x + 3, y - 5.
        int count = 10;
        for (int i = 0; i < count; i++)
        {
            float posX = Random.Range(-8f, 8f) +transform.position.x ;
            float posY = -Random.Range(0f, 8f) + transform.position.y;

            SmartPool.Spawn(bomb, new Vector2(posX, posY), bomb.transform.rotation);
        }
    }

    public void ReLoadHealth()
    {
        // Hands the health refill to HealthController.
        healthController.ResetHealth();
    }
}
