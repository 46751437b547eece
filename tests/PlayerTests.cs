/*
 * Exercises the player object Tommy. A hit costs health, plays a hurt sound and trigger, slows the
 * input controller and spawns two blood effects. The tests also cover death, the GenBomb volley,
 * the health refill and the arm's sprite swap. Sounds and pooled objects are counted with the
 * SceneTest helpers, and time advances in fixed steps so a speed can be checked against the
 * distance moved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
    [Fact]
    public void HitPlayerLosesHealthIsSlowedAndBleeds()
    {
        Play();
        Tommy tommy = scene.player;
        CharacterInputController input = tommy.GetComponent<CharacterInputController>();
        // Holding right before the hit gives the first frame a movement to measure at the speed
        // set before the hit.
        Host.SetAxis("Horizontal", 1f);
        tommy.transform.position = new Vector3(0f, -0.5f);
        tommy.GetDamage(10, new Vector3(2f, 0.25f));
        Assert.Equal(1, Sounds("male_hurt"));
        Assert.Equal(90, tommy.healthController.CurrentHealth);
        Assert.Contains(HashIDs.Instance.GetHurtTrigger, tommy.GetComponent<Animator>().triggers);
        // 2.7 and 1.7 are the slowed speeds; the end of this test shows the normal ones are 4 and
        // 2.5.
        Assert.Equal((2.7f, 1.7f), (input.CurrentHorizontalSpeed, input.CurrentVerticalSpeed));

        GameObject big = Assert.Single(Active<FX_FollowDeactive>()).gameObject;
        GameObject small = Assert.Single(Active<FX_AutoDeactive>()).gameObject;
        Assert.Same(tommy.transform, big.transform.parent);
        foreach (GameObject blood in new[] { big, small })
        {
            Assert.Equal(new Vector3(0f, 0.25f), blood.transform.position);
            // The hit at x 2 lies to the right of the player at x 0, and the blood gets x scale
            // -1; in ZombieTests a hit to the left gives 1.
            Assert.Equal(-1f, blood.transform.localScale.x);
            // 5000 matches the player's y of -0.5, not the hit's y of 0.25, so the order comes
            // from the body the blood belongs to.
            Assert.Equal(5000, blood.GetComponent<ParticleSystemRenderer>().sortingOrder);
        }

        // The first frame moves by the force set before the hit; the next two at the slow speed.
        Host.Frame(0.02f);
        float x = tommy.transform.position.x;
        Host.Run(0.04f, 0.02f);
        // Two frames of 0.02 s at 2.7 cover 0.108, checked to 4 decimals.
        Assert.Equal(2.7f * 0.04f, tommy.transform.position.x - x, 4);

        // A second hit restarts the wait.
        tommy.GetDamage(10, new Vector3(-2f, 0f));
        // The second hit comes 0.06 s after the first. 0.06 s after it the speed is still slowed,
        // and by 0.12 s it is back at 4 and 2.5, so the slow is timed from the latest hit.
        Host.Run(0.06f, 0.02f);
        Assert.Equal(2.7f, input.CurrentHorizontalSpeed);
        Host.Run(0.06f, 0.02f);
        Assert.Equal((4f, 2.5f), (input.CurrentHorizontalSpeed, input.CurrentVerticalSpeed));
    }

    [Fact]
    public void PlayerDeathHidesTheWeaponsStopsTheInputAndEndsTheGame()
    {
        Play();
        Tommy tommy = scene.player;
        // With isFemale set, the clip names checked below are female_die and female_hurt.
        tommy.isFemale = true;
        Host.SetAxis("Horizontal", 1f);
        Host.Run(0.1f);
        tommy.transform.position = new Vector3(1f, -0.2f);
        tommy.GetDamage(100, new Vector3(0f, 0f));
        Assert.Equal(1, Sounds("female_die"));
        Assert.True(tommy.fx_Dead.activeSelf);
        Assert.Equal(2000, tommy.fx_Dead.GetComponent<ParticleSystemRenderer>().sortingOrder);
        Assert.Contains(HashIDs.Instance.DeadTrigger, tommy.GetComponent<Animator>().triggers);
        // Skip(1) leaves out the arm's own renderer, which comes first, so only the weapon sprites
        // under it must be hidden.
        Assert.All(tommy.GetComponentsInChildren<TommyArmController>().Single().GetComponentsInChildren<SpriteRenderer>(true).Skip(1),
            weapon => Assert.False(weapon.gameObject.activeSelf));
        Assert.False(tommy.GetComponent<CharacterInputController>().enabled);
        Assert.True(Scripts.interfaceScript.endGamePanel.activeSelf);
        Host.Run(0.2f);
        // The axis is still held right, yet the position stays where the player died.
        Assert.Equal(new Vector3(1f, -0.2f), tommy.transform.position);

        // A dead player only hears the hit.
        int bloodCount = Active<FX_AutoDeactive>().Length;
        tommy.GetDamage(10, new Vector3(0f, 0f));
        // The count is 2 because the killing hit also printed female_hurt before female_die.
        Assert.Equal(2, Sounds("female_hurt"));
        Assert.Equal(0, tommy.healthController.CurrentHealth);
        Assert.Equal(bloodCount, Active<FX_AutoDeactive>().Length);
        Assert.Equal(1, Sounds("female_die"));
    }

    [Fact]
    public void GenBombDropsTenExplodingBombsAroundAndBelowThePlayer()
    {
        Play();
        scene.player.transform.position = new Vector3(5f, 1f);
        // With the player at (5, 1), the checks allow bombs within 8 units either side in x and
        // from y 1 down to 8 units below.
        scene.player.GenBomb();
        FX_AutoDeactive[] bombs = Active<FX_AutoDeactive>();
        Assert.Equal(10, bombs.Length);
        Assert.All(bombs, bomb =>
        {
            Assert.InRange(bomb.transform.position.x, -3f, 13f);
            Assert.InRange(bomb.transform.position.y, -7f, 1f);
            Assert.True(bomb.GetComponent<ParticleSystem>().isPlaying);
        });
        Assert.Equal(10, Sounds("explosion_bomb"));

        // After 1.1 s all ten bombs are back in the pool. A second volley reuses the same ten
        // instances, compared as sets by sorting both on hash code.
        Host.Run(1.1f);
        Assert.Empty(Active<FX_AutoDeactive>());
        scene.player.GenBomb();
        Assert.Equal(bombs.OrderBy(b => b.GetHashCode()), Active<FX_AutoDeactive>().OrderBy(b => b.GetHashCode()));
    }

    [Fact]
    public void ReLoadHealthRefillsThePlayer()
    {
        Play();
        scene.player.GetDamage(30, new Vector3(0f, 0f));
        scene.player.ReLoadHealth();
        Assert.Equal(100, scene.player.healthController.CurrentHealth);
    }

    [Fact]
    public void ArmShowsTheOneHandOrTwoHandWeaponSprite()
    {
        Play();
        // Single also asserts that the player has exactly one arm controller.
        TommyArmController arm = scene.player.GetComponentsInChildren<TommyArmController>().Single();
        SpriteRenderer hand = arm.GetComponent<SpriteRenderer>();
        arm.ChangeToTwoHand();
        Assert.Equal("TwoHandWeapon", hand.sprite.name);
        arm.ChangeToOneHand();
        Assert.Equal("OneHandWeapon", hand.sprite.name);
    }
}
