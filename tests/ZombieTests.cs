/*
 * Tests LittleZombieController and HoldSpawnZombie. It covers the rise from a hold spawn, the
 * creep-then-chase movement and attack timing, and walking to a fence in defense. It also covers
 * the hit reaction with slow and blood, the boss's health and its immunity to slow, the kill
 * sequence, and how a pooled zombie is reset when spawned again. Zombies come straight from the
 * spawner's prefabs through SmartPool.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ZombieTests : SceneTest
{
    /// <summary>
    /// Index 0 of listZombies is the plain zombie; the first test takes the hold spawn from index
    /// 1.
    /// </summary>
    GameObject ZombiePrefab => scene.spawner.listZombies[0].prefabZombie;

    [Fact]
    public void HoldSpawnRaisesAZombieFacingThePlayerAndReturnsToThePool()
    {
        Play();
        // With the spawner off, the only zombie is the one the hold spawn raises.
        scene.spawner.enabled = false;
        GameObject holdPrefab = scene.spawner.listZombies[1].prefabZombie;
        GameObject hold = SmartPool.Spawn(holdPrefab, new Vector3(-3f, 0.5f), Quaternion.identity);
        Assert.True(hold.GetComponent<HoldSpawnZombie>().fx_Shred.activeSelf);
        Assert.Equal(1, Sounds("zombie_rise"));
        LittleZombieController zombie = Assert.Single(Active<LittleZombieController>());
        Assert.Equal(new Vector3(-3f, 0.5f), zombie.transform.position);
        // Raised at x -3, left of the player, it gets x scale -1; the one raised at x 3 gets 1.
        Assert.Equal(-1f, zombie.transform.localScale.x);
        // For y 0.5 the body sorts at -5000 and its second renderer one above.
        Assert.Equal(new[] { -5000, -4999 }, zombie.GetComponentsInChildren<SpriteRenderer>().Select(s => s.sortingOrder));

        // The hold object is still active at 3.9 s and gone by 6.1 s, and the next spawn returns
        // the same instance.
        Host.Run(3.9f);
        Assert.True(hold.activeSelf);
        Host.Run(2.2f);
        Assert.False(hold.activeSelf);
        Assert.Same(hold, SmartPool.Spawn(holdPrefab, new Vector3(3f, 0f), Quaternion.identity));
        Assert.Equal(1f, Active<LittleZombieController>().Single(z => z.transform.position.x == 3f).transform.localScale.x);
    }

    [Fact]
    public void ZombieCreepsUpThenChasesThePlayerAndAttacksInReach()
    {
        Play();
        LittleZombieController zombie = Spawn(ZombiePrefab, 4f, 1f);
        // Without EnemyStartChase the zombie does not move.
        Host.Run(1f);
        Assert.Equal(new Vector3(4f, 1f), zombie.transform.position);

        zombie.EnemyStartChase();
        Host.Run(0.2f);
        Assert.InRange(zombie.transform.position.x, 3f, 3.9f);
        Assert.InRange(zombie.transform.position.y, 0.5f, 0.9f);
        Assert.Equal(1f, zombie.transform.localScale.x);

        Host.Run(3f);
        // After the chase it holds about 1 unit to the player's right, within reach, and attacks
        // repeatedly.
        Assert.InRange(zombie.transform.position.x, 0.9f, 1f);
        Assert.InRange(zombie.transform.position.y, 0f, 0.2f);
        int attacks = zombie.GetComponent<Animator>().triggers.Count(t => t == HashIDs.Instance.AttackTrigger);
        Assert.InRange(attacks, 16, 30);
        // The timer counts attack frames of 1/30 s and sounds once it passes 0.25 s: every 8th.
        Assert.Equal(attacks / 8, Sounds("zombie_attack"));
    }

    [Fact]
    public void ZombieWalksToADefenceFenceInDefense()
    {
        Play(MissionData.MISSION_TYPE.DEFENSE);
        // One frame runs before the spawn; from x 8 the zombie then stops between 3.9 and 4.
        Host.Frame(0.01f);
        LittleZombieController zombie = Spawn(ZombiePrefab, 8f, 0f);
        zombie.EnemyStartChase();
        Host.Run(4f);
        Assert.InRange(zombie.transform.position.x, 3.9f, 4f);
    }

    [Fact]
    public void HitZombieLosesHealthSlowsAndBleedsAwayFromTheHit()
    {
        Play();
        LittleZombieController zombie = Spawn(ZombiePrefab, 2f, 0.5f);
        zombie.GetDamage(10, new Vector3(1f, 0.8f));
        // 30 health less 10 leaves 20, and the life bar's x scale becomes 20 / 30.
        Assert.Equal(20, zombie.GetComponent<HealthController>().CurrentHealth);
        Assert.True(zombie.lifeBar.activeSelf);
        Assert.Equal(20f / 30f, zombie.lifeFull.transform.localScale.x, 4);
        Assert.Contains(HashIDs.Instance.GetHurtTrigger, zombie.GetComponent<Animator>().triggers);
        Assert.Equal((2.7f, 1.7f), (zombie.CurrentHorizontalSpeed, zombie.CurrentVerticalSpeed));

        GameObject big = Assert.Single(Active<FX_FollowDeactive>()).gameObject;
        GameObject small = Assert.Single(Active<FX_AutoDeactive>()).gameObject;
        Assert.Same(zombie.transform, big.transform.parent);
        Assert.Null(small.transform.parent);
        foreach (GameObject blood in new[] { big, small })
        {
            // The blood is placed at the hit point, yet it sorts at -5000 from the zombie's y of
            // 0.5 rather than the hit's 0.8.
            Assert.Equal(new Vector3(1f, 0.8f), blood.transform.position);
            Assert.Equal(1f, blood.transform.localScale.x);
            Assert.Equal(-5000, blood.GetComponent<ParticleSystemRenderer>().sortingOrder);
        }

        Host.Run(0.15f);
        // By 0.15 s the slow has passed and the zombie is back at 2 and 1.5.
        Assert.Equal((2f, 1.5f), (zombie.CurrentHorizontalSpeed, zombie.CurrentVerticalSpeed));
        zombie.GetDamage(5, new Vector3(3f, 0.5f));
        // A hit at x 3, right of the zombie at 2, flips the newest blood to -1.
        Assert.Equal(-1f, Active<FX_FollowDeactive>().Last().transform.localScale.x);
    }

    [Fact]
    public void BossHasMissionHealthNeverSlowsAndCountsForABossMission()
    {
        Play(MissionData.MISSION_TYPE.DESTROY_TARGET, "BOSS", 4);
        LittleZombieController boss = Spawn(scene.spawner.bossZombie, 5f, 0f);
        HealthController health = boss.GetComponent<HealthController>();
        // The boss spawned for mission index 4 starts with 320 health.
        Assert.Equal(320, health.CurrentHealth);
        boss.GetDamage(10, new Vector3(4f, 0f));
        Assert.Equal(310, health.CurrentHealth);
        // The boss keeps its normal speeds and gets no hurt trigger.
        Assert.Equal((2f, 1.5f), (boss.CurrentHorizontalSpeed, boss.CurrentVerticalSpeed));
        Assert.DoesNotContain(HashIDs.Instance.GetHurtTrigger, boss.GetComponent<Animator>().triggers);

        boss.GetDamage(310, new Vector3(4f, 0f));
        Assert.Equal(1, MissionManager.missionData.targetDestroyed);
    }

    [Fact]
    public void KillingHitTurnsTheZombieBlackAndItDiesStill()
    {
        Play();
        LittleZombieController zombie = Spawn(scene.spawner.gunZombie, 4f, 0f);
        Assert.True(zombie._gun.enabled);
        zombie.EnemyStartChase();
        Host.Run(0.2f);

        zombie.GetDamageByFrame(10, new Vector3(3f, 0f));
        Assert.All(zombie.GetComponentsInChildren<SpriteRenderer>(), s => Assert.Equal(Color.white, s.color));
        // 10 damage left the gun zombie alive and white, and 60 more kills it.
        zombie.GetDamageByFrame(60, new Vector3(3f, 0f));
        Assert.All(zombie.GetComponentsInChildren<SpriteRenderer>(), s => Assert.Equal(Color.black, s.color));
        Assert.Equal(1, Sounds("zombie_die"));
        Assert.False(zombie.healthCollider.enabled);
        Assert.False(zombie._gun.enabled);
        // The default ZOMBIES mission counts this kill as one destroyed target.
        Assert.Equal(1, MissionManager.missionData.targetDestroyed);
        Assert.Contains(HashIDs.Instance.DeadTrigger, zombie.GetComponent<Animator>().triggers);

        Vector3 deadAt = zombie.transform.position;
        int bloodCount = Active<FX_AutoDeactive>().Length;
        // A dead zombie ignores a new chase and a new hit: it neither moves, bleeds nor counts
        // again.
        zombie.EnemyStartChase();
        zombie.GetDamage(10, new Vector3(3f, 0f));
        Host.Run(0.1f);
        Assert.Equal(deadAt, zombie.transform.position);
        Assert.Equal(bloodCount, Active<FX_AutoDeactive>().Length);
        Assert.Equal(1, MissionManager.missionData.targetDestroyed);
    }

    [Fact]
    public void DeadZombieShowsItsEffectDropsACoinAndComesBackWhole()
    {
        Play();
        LittleZombieController zombie = Spawn(ZombiePrefab, 2f, 0f);
        // 30 damage empties the plain zombie's 30 health.
        zombie.GetDamageByFrame(30, new Vector3(1f, 0f));
        zombie.ActiveEffectDead(0);
        Assert.True(zombie.fx_Dead[0].activeSelf);
        Assert.True(zombie.fx_Dead[0].GetComponent<ParticleSystem>().isPlaying);
        Assert.False(zombie.lifeBar.activeSelf);

        // Despawning hides the death effect and leaves one coin at the zombie's position.
        SmartPool.Despawn(zombie.gameObject);
        Assert.False(zombie.fx_Dead[0].activeSelf);
        Transform coin = Assert.Single(Active<Transform>(), t => t.gameObject.name == "Coin");
        Assert.Equal(new Vector3(2f, 0f), coin.position);

        // The same instance comes back with full health, white sprites, its collider on, and the
        // ability to chase again.
        Assert.Same(zombie, Spawn(ZombiePrefab, 5f, 0f));
        Assert.Equal(30, zombie.GetComponent<HealthController>().CurrentHealth);
        Assert.All(zombie.GetComponentsInChildren<SpriteRenderer>(), s => Assert.Equal(Color.white, s.color));
        Assert.True(zombie.healthCollider.enabled);
        zombie.EnemyStartChase();
        Host.Run(0.2f);
        Assert.True(zombie.transform.position.x < 5f);
    }
}
