/*
 * Drives one pooled enemy through a small state machine run from Update. Each life starts in
 * CREEP_UP and does nothing until EnemyStartChase switches it to CHASE. It then steers toward its
 * target, either the player or a random defence fence, and flips to ATTACK for one frame whenever
 * it is close on both axes. Hits arrive through GetDamage, which lowers health, slows non-boss
 * zombies and spawns blood. HealthController events call ActionGetHurt and ActionDead; ActionDead
 * stops movement and reports the kill to MissionManager, and disabling unhooks those events and
 * drops a coin.
 */
using System;
using System.Collections;
using UnityEngine;

public class LittleZombieController : MonoBehaviour, ITakeDamage
{
    public NameZombie currentZombieType;
    public enum NameZombie
    {
        HAND_ATTACK,
        BOSS,
        GUN_ATTACK
    }
    public ZombieGun _gun;

    public GameObject weaponCollider;

    public GameObject fx_BigBlood;
    public GameObject fx_SmallBlood;
    public GameObject[] fx_Dead;
    public GameObject coinPrefab;

    SMBAttack smbAttack;
    /// <summary>
    /// Overwritten with CREEP_UP on each enable.
    /// </summary>
    StateEnemy currentState = StateEnemy.CHASE;
    /// <summary>
    /// Set by ActiveEffectDead and hidden again in OnDisable.
    /// </summary>
    GameObject m_fxDead;
    HealthController healthController;
    Animator animator;
    CharacterPhysicController controller;
    Transform targetTransform;

    IEnumerator slowSpeedCoroutine;

    /// <summary>
    /// Set when either axis still needs movement, and cleared in the same ChaseState call.
    /// </summary>
    bool followTarget;

    SpriteRenderer[] elementSprites;

    [Header("Player hurting")]
    public float speedSlowVertical = 1.7f;
    public float speedSlowHorizontal = 2.7f;
    public float timeSlow = 0.1f;

    public BoxCollider2D healthCollider;
    public GameObject lifeBar;
    public GameObject lifeFull;

    public float maxVerticalSpeed = 1.5f;
    public float maxHorizontalSpeed = 2f;

    public bool IsHurting { get; set; }
    public float CurrentVerticalSpeed { get; set; }
    public float CurrentHorizontalSpeed { get; set; }

    /// <summary>
    /// Sums deltaTime over attack frames only, to pace the attack sound.
    /// </summary>
    float timerAttack;

    void Awake()
    {
        healthController = GetComponent<HealthController>();
        animator = GetComponent<Animator>();
        controller = GetComponent<CharacterPhysicController>();

        // The target is chosen once in Awake, so a pooled zombie keeps it across reuses.
        if (MissionManager.missionData.currentMissionType != MissionData.MISSION_TYPE.DEFENSE)
        {
            targetTransform = GameObject.FindGameObjectWithTag(TagManagers.PlayerTag).transform;
        }
        else
        {
            targetTransform = GetDefenceFence();
        }

        elementSprites = GetComponentsInChildren<SpriteRenderer>(true);

        weaponCollider.SetActive(false);

    }

    public Transform GetDefenceFence()
    {
        GameObject[] fences = GameObject.FindGameObjectsWithTag(TagManagers.DefenceFenceTag);
        // Picks uniformly among the tagged fences; the upper bound of the int Range is exclusive.
        return fences[UnityEngine.Random.Range(0, fences.Length)].transform;
    }


    void OnEnable()
    {
        // CREEP_UP does nothing in ProcessState, so the zombie stays put until EnemyStartChase is
        // called.
        currentState = StateEnemy.CREEP_UP;
        // The attack behaviour is given the weapon collider, which Awake turned off.
        smbAttack = animator.GetBehaviour<SMBAttack>();
        smbAttack.weaponObject = weaponCollider;

        // These subscriptions pair with the removals in OnDisable, so reuse from the pool does not
        // stack handlers.
        healthController.OnStateDamage += ActionGetHurt;
        healthController.OnStateDead += ActionDead;

        CurrentHorizontalSpeed = maxHorizontalSpeed;
        CurrentVerticalSpeed = maxVerticalSpeed;

        // Undoes the black that BlinkColor set in a previous life.
        RevertColor();

        healthCollider.enabled = true;
        lifeBar.SetActive(false);

        timerAttack = 0;

        if (currentZombieType == NameZombie.GUN_ATTACK)
        {
            _gun.enabled = true;
        }
        if(currentZombieType == NameZombie.BOSS)
        {
            // Bosses start above MaxHealth by five per mission index: MaxHealth 100 at index 3
            // gives 115.
            healthController.CurrentHealth = healthController.MaxHealth + MissionManager.missionData.missionIndex * 5;
        }
    }

    void OnDisable()
    {
        healthController.OnStateDamage -= ActionGetHurt;
        healthController.OnStateDead -= ActionDead;

		if (m_fxDead)
		{
			m_fxDead.SetActive(false);
		}
		// A coin is spawned each time the zombie is disabled, including when it is despawned.
		SmartPool.Spawn(coinPrefab, transform.position, Quaternion.identity);
	}


    void Update()
    {
        ProcessState(currentState);
    }

    void ProcessState(StateEnemy currentState)
    {
        switch (currentState)
        {
            case StateEnemy.CREEP_UP:
                {
                    break;
                }
            case StateEnemy.ATTACK:
                {
                    AttackState();
                    break;
                }
            case StateEnemy.CHASE:
                {
                    ChaseState();
                    break;
                }
            case StateEnemy.DEAD:
                {
                    break;
                }
        }
    }

    void ChaseState()
    {
        // Horizontal Movement
        if (Mathf.Abs(transform.position.x - targetTransform.position.x) > 1)
        {
            controller.SetHorizontalForce(transform.position.x < targetTransform.position.x ? CurrentHorizontalSpeed : -CurrentHorizontalSpeed);
            followTarget = true;
        }
        else
        {
            controller.SetHorizontalForce(0);
        }

        if (Mathf.Abs(transform.position.y - targetTransform.position.y) > 0.2f)
        {
            controller.SetVerticalForce(transform.position.y < targetTransform.position.y ? CurrentVerticalSpeed : -CurrentVerticalSpeed);
            followTarget = true;
        }
        else
        {
            controller.SetVerticalForce(0);
        }

        // Facing changes only when the two are more than 0.3 apart on x.
        if (Mathf.Abs(transform.position.x - targetTransform.position.x) > 0.3f)
        {
            FacingTarget();
        }

        // When neither axis needed movement, the zombie is in range and attacks on the next frame.
        if (followTarget)
        {
            followTarget = false;
        }
        else
        {
            currentState = StateEnemy.ATTACK;
        }
    }

    void AttackState()
    {           
        // ATTACK lasts a single frame before returning to CHASE, so a zombie in range alternates
        // states and sets the trigger every other frame. At 60 fps about 16 attack frames, roughly
        // half a second of play, pass before the sound plays.
        animator.SetTrigger(HashIDs.Instance.AttackTrigger);
        currentState = StateEnemy.CHASE;
        timerAttack += Time.deltaTime;

        if(timerAttack > 0.25f)
        {
            timerAttack = 0;
            AudioManager.Instance.PlayZombieAttack();
        }        
    }

    public void EnemyStartChase()
    {
        // A dead zombie is not brought back to chasing.
        if (currentState != StateEnemy.DEAD)
        {
            currentState = StateEnemy.CHASE;
        }
    }

    public void GetDamage(int damage, Vector3 positionGetDamage)
    {
        // Any hit interrupts the current attack, even when the zombie is already at 0 health.
        smbAttack.StopAttack();

        if (healthController.CurrentHealth == 0)
            return;

        healthController.CurrentHealth -= damage;
        lifeBar.SetActive(true);
        // The bar shrinks to current over max health; the float cast avoids integer division, so
        // 30 of 50 gives 0.6.
        lifeFull.transform.localScale = new Vector3((float)healthController.CurrentHealth / healthController.MaxHealth, 1f, 1f);
        if (currentZombieType != NameZombie.BOSS)
        {
            // A new hit restarts the slow, so the previous coroutine is stopped before it can
            // restore speed early.
            if (slowSpeedCoroutine != null)
                StopCoroutine(slowSpeedCoroutine);

            slowSpeedCoroutine = SlowSpeed();
            StartCoroutine(slowSpeedCoroutine);
        }

        GameObject fx_Big = SmartPool.Spawn(fx_BigBlood, new Vector3(positionGetDamage.x, positionGetDamage.y), fx_BigBlood.transform.rotation);
        GameObject fx_Small = SmartPool.Spawn(fx_SmallBlood, new Vector3(positionGetDamage.x, positionGetDamage.y), fx_SmallBlood.transform.rotation);

        // Blood faces away from the hit: a hit from the left leaves scale 1.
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

        // Both effects sort by this zombie's y and follow it, but only the big one is parented, so
        // only it moves with the zombie.
        fx_Big.GetComponent<FXSortingLayerBaseOnYAxis>().Initial(transform.position.y, transform);
        fx_Small.GetComponent<FXSortingLayerBaseOnYAxis>().Initial(transform.position.y, transform);

        fx_Big.transform.SetParent(transform);
    }

    public void GetDamageByFrame(int damage, Vector3 positionGetDamage)
    {
        GetDamage(damage, positionGetDamage);
        // Once health is gone, the sprites turn black.
        if(healthController.CurrentHealth <= 0)
        {
            BlinkColor();
        }
    }
    private void FacingTarget()
    {
        // Scale is 1 when the target is to the left and -1 when it is to the right or level; the
        // life bar takes the same sign.
        transform.localScale = (transform.position.x > targetTransform.position.x) ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
        lifeBar.transform.localScale = new Vector3(Math.Sign(transform.localScale.x), 1, 1);
    }

    void ActionGetHurt()
    {
        // Bosses never play the hurt animation.
        if (currentZombieType != NameZombie.BOSS)
        {
            animator.SetTrigger(HashIDs.Instance.GetHurtTrigger);
        }
    }

    void ActionDead()
    {
        AudioManager.Instance.PlayZombieDie();
        currentState = StateEnemy.DEAD;

        healthCollider.enabled = false;

        if (currentZombieType== NameZombie.GUN_ATTACK)
        {
            _gun.enabled = false;
        }
        // Kills are reported to MissionManager as BOSS or ZOMBIES.
        if (currentZombieType == NameZombie.BOSS)
        {
            MissionManager.ProcessTarget("BOSS");
        }
        else
        {
            MissionManager.ProcessTarget("ZOMBIES");
        }
        animator.SetTrigger(HashIDs.Instance.DeadTrigger);
        controller.SetHorizontalForce(0);
        controller.SetVerticalForce(0);
    }

    public void ActiveEffectDead(int index)
    {
        // index selects which death effect to show; OnDisable hides it again.
        m_fxDead = fx_Dead[index];
        m_fxDead.SetActive(true);
        lifeBar.SetActive(false);
        if (m_fxDead.GetComponent<ParticleSystem>() != null)
        {
            m_fxDead.GetComponent<ParticleSystem>().Play();
        }

    }

    /// <summary>
    /// Speeds drop for timeSlow seconds and then return to the maxima.
    /// </summary>
    IEnumerator SlowSpeed()
    {
        CurrentHorizontalSpeed = speedSlowHorizontal;
        CurrentVerticalSpeed = speedSlowVertical;
        yield return new WaitForSeconds(timeSlow);
        CurrentHorizontalSpeed = maxHorizontalSpeed;
        CurrentVerticalSpeed = maxVerticalSpeed;
    }

    public void BlinkColor()
    {
        // Includes inactive sprites, since Awake collected them with includeInactive.
        foreach (SpriteRenderer sprite in elementSprites)
        {
            sprite.color = Color.black;
        }
    }

    public void RevertColor()
    {
        foreach (SpriteRenderer sprite in elementSprites)
        {
            sprite.color = Color.white;
        }
    }
}
