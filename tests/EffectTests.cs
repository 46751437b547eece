/*
 * Checks pooled particle effects spawned through SmartPool. It verifies that they play, that they
 * deactivate after their lifetime, and that they drop any parent on the way back so the same
 * instance is handed out again. It also checks that an effect's sorting order comes from a y
 * position. Each test calls Play for a fresh scene, then advances time with Host.Run or Host.Frame
 * before reading state.
 */
using UnityEngine;
using Xunit;

public class EffectTests : SceneTest
{
    [Fact]
    public void EffectsPlayAndReturnToThePool()
    {
        Play();
        GameObject small = SmartPool.Spawn(scene.player.fx_SmallBlood, new Vector3(0f, 0f), Quaternion.identity);
        GameObject big = SmartPool.Spawn(scene.player.fx_BigBlood, new Vector3(1f, 0f), Quaternion.identity);
        Assert.True(big.GetComponent<ParticleSystem>().isPlaying);
        big.transform.SetParent(scene.player.transform);
        // After 0.1 s both effects are still active, and after 0.25 s in total both are inactive,
        // so their lifetime lies between the two times. The big one was parented to the player,
        // yet it comes back with no parent.
        Host.Run(0.1f);
        Assert.True(small.activeSelf && big.activeSelf);
        Host.Run(0.15f);
        Assert.False(small.activeSelf || big.activeSelf);
        Assert.Null(big.transform.parent);
        // No "explosion_bomb" line is printed, so blood effects make no bomb sound, unlike the
        // bomb volley in PlayerTests.
        Assert.Equal(0, Sounds("explosion_bomb"));

        // Its parent is disabled mid-run: the next enable unparents and despawns it.
        Assert.Same(big, SmartPool.Spawn(scene.player.fx_BigBlood, new Vector3(1f, 0f), Quaternion.identity));
        big.transform.SetParent(scene.player.transform);
        scene.player.gameObject.SetActive(false);
        Host.Run(0.3f);
        scene.player.gameObject.SetActive(true);
        Assert.False(big.activeSelf);
        Assert.Null(big.transform.parent);
        Assert.Same(big, SmartPool.Spawn(scene.player.fx_BigBlood, new Vector3(1f, 0f), Quaternion.identity));
    }

    [Fact]
    public void EffectsSortByTheYTheyAreGivenOrFollow()
    {
        Play();
        GameObject bomb = SmartPool.Spawn(scene.player.bomb, new Vector3(0f, 0.25f), Quaternion.identity);
        // A bomb at y 0.25 gets -2500. The blood checks below fit the same scale: y 0.5 gives
        // -5000, y 0 gives 0 and y -0.5 gives 5000.
        Assert.Equal(-2500, bomb.GetComponent<ParticleSystemRenderer>().sortingOrder);

        // The small blood stays at the hit's y, sorted at the zombie's, and follows the zombie's y.
        LittleZombieController zombie = Spawn(scene.spawner.listZombies[0].prefabZombie, 2f, 0.5f);
        zombie.GetDamage(1, new Vector3(1f, 0f));
        // The bomb spawned above is still active, so the blood is taken at index 1 of the found
        // objects.
        ParticleSystemRenderer blood = Active<FX_AutoDeactive>()[1].GetComponent<ParticleSystemRenderer>();
        Assert.Equal(-5000, blood.sortingOrder);
        zombie.transform.position = new Vector3(2f, 0f);
        Host.Frame(0.02f);
        Assert.Equal(0, blood.sortingOrder);
        zombie.transform.position = new Vector3(2f, -0.005f);
        Host.Frame(0.02f);
        // Moving down by only 0.005 leaves the order at 0.
        Assert.Equal(0, blood.sortingOrder);
        zombie.transform.position = new Vector3(2f, -0.5f);
        Host.Frame(0.02f);
        Assert.Equal(5000, blood.sortingOrder);
    }
}
