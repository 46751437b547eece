/*
 * Tests EnemySpawnController through the built scene: when waves start and where zombies land, the
 * defense-mission changes, obstacle spawning by camera distance, the weighted prefab lists per
 * mission, boss placement and the gizmo outline of the spawn box. Private lists are read by
 * reflection through Pool. Positions are checked against EdgeX, about 14.889, and a box of x -9 to
 * 9 and y -2 to 2 around the camera at the origin.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SpawnerTests : SceneTest
{
    // The right screen edge plus 6, for the camera at x 0: orthographicSize 5 at 1920 x 1080.
    const float EdgeX = 5f * 1920 / 1080 + 6f;

    LittleZombieController[] FirstWave()
    {
        // Zombies only, so each spawned object is one pick of the wave.
        scene.spawner.listZombies.RemoveAt(1);
        // Steps up to 300 frames of 0.1 s and stops at the first frame with any zombie active, so
        // the result is the first wave alone.
        for (int frame = 0; frame < 300 && Active<LittleZombieController>().Length == 0; frame++)
            Host.Frame(0.1f);
        return Active<LittleZombieController>();
    }

    /// <summary>
    /// Reads a private List&lt;GameObject&gt; field by name; a renamed field makes GetField return
    /// null and the call fail.
    /// </summary>
    List<GameObject> Pool(string name) =>
        (List<GameObject>)typeof(EnemySpawnController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene.spawner);

    [Fact]
    public void WaveWaitsForThePlayerThenSpawnsAtTheEdgeAndInTheBox()
    {
        Play();
        scene.player.gameObject.SetActive(false);
        // Eight seconds with the player inactive spawn nothing.
        Host.Run(8f);
        Assert.Empty(Active<LittleZombieController>());

        scene.player.gameObject.SetActive(true);
        LittleZombieController[] wave = FirstWave();
        LittleZombieController[] atEdge = wave.Where(z => Mathf.Abs(z.transform.position.x - EdgeX) < 0.001f).ToArray();
        Assert.InRange(atEdge.Length, 1, 4);
        // Exactly half the wave appears at the edge; the rest must fall inside the box.
        Assert.Equal(2 * atEdge.Length, wave.Length);
        Assert.All(wave.Except(atEdge), z => Assert.InRange(z.transform.position.x, -9f, 9f));
        Assert.All(wave, z => Assert.InRange(z.transform.position.y, -2f, 2f));
    }

    [Fact]
    public void DefenseOpensTheLongFenceAndWavesComeOnlyFromTheEdge()
    {
        Play(MissionData.MISSION_TYPE.DEFENSE);
        // With MaxSpawn set to 2 the first wave has 3 zombies, all at EdgeX to 3 decimals.
        scene.spawner.MaxSpawn = 2;
        LittleZombieController[] wave = FirstWave();
        Assert.True(scene.spawner.longFence.activeSelf);
        Assert.Equal(3, wave.Length);
        Assert.All(wave, z => Assert.Equal(EdgeX, z.transform.position.x, 3));
    }

    [Fact]
    public void ObstacleSpawnsEachTimeTheSpawnerPassesTheDistance()
    {
        Play();
        // The first frame runs with the camera at the origin before any camera move.
        Host.Frame(0.01f);
        // The cases fit a 10-unit step counted from the last spawn: 10.5 spawns, 20 is only 9.5
        // past it, and 21 is 10.5 past it.
        foreach ((float x, int count) in new[] { (9.9f, 0), (10.5f, 1), (20f, 1), (21f, 2) })
        {
            scene.camera.transform.position = new Vector3(x, 0f);
            Host.Frame(0.01f);
            Assert.Equal(count, GameObject.FindGameObjectsWithTag("Obstacle").Length);
        }
        Assert.All(GameObject.FindGameObjectsWithTag("Obstacle"), o => Assert.InRange(o.transform.position.y, -2f, 2f));
        // EdgeX - 5 is the screen's half width plus 1, so the second obstacle sits at 21 + 9.889 =
        // 30.889.
        Assert.Equal(21f + EdgeX - 5f, GameObject.FindGameObjectsWithTag("Obstacle")[1].transform.position.x, 3);
    }

    [Theory]
    [InlineData("GAS_BOXES", 1, "GasBox", null)]
    [InlineData("RED_BOXES", 5, "RedBox", "BigZombie")]
    [InlineData("GREEN_COINS", 7, "GreenCoinMachine", "GunZombie")]
    [InlineData("ZOMBIES", 8, null, "GunZombie")]
    public void MissionBuildsTheWeightedPools(string target, int index, string box, string extraZombie)
    {
        Play(MissionData.MISSION_TYPE.DESTROY_TARGET, target, index);
        Host.Frame(0.01f);
        // The weights are three plain zombies, one hold spawn and two of the mission's extra
        // zombie; a null name drops that entry.
        string[] zombies = { "Zombie", "Zombie", "Zombie", "HoldSpawn", extraZombie, extraZombie };
        Assert.Equal(zombies.Where(name => name != null), Pool("validateListZombies").Select(z => z.name));
        Assert.Equal(new[] { "Barrel", box }.Where(name => name != null), Pool("validateListObstacles").Select(o => o?.name));
    }

    [Fact]
    public void BossMissionPlacesTheBossInTheBoxAndClosesTheRightFence()
    {
        Play(MissionData.MISSION_TYPE.DESTROY_TARGET, "BOSS", 3);
        Host.Frame(0.01f);
        LittleZombieController boss = Assert.Single(Active<LittleZombieController>());
        Assert.Equal(LittleZombieController.NameZombie.BOSS, boss.currentZombieType);
        Assert.InRange(boss.transform.position.x, -9f, 9f);
        Assert.InRange(boss.transform.position.y, -2f, 2f);
        Assert.True(scene.spawner.rightFence.activeSelf);
        Assert.Equal(new[] { "Barrel" }, Pool("validateListObstacles").Select(o => o?.name));
    }

    [Fact]
    public void GizmoDrawsTheFourSidesOfTheSpawnBox()
    {
        Play();
        scene.camera.transform.position = new Vector3(1f, 1f);
        // With the camera at (1, 1), the box spans x -8 to 10 and y -1 to 3, that is, 9 and 2
        // units either side.
        Host.DrawGizmos();
        Assert.Equal(new[]
        {
            "gizmo line (-8, -1) -> (-8, 3)",
            "gizmo line (-8, -1) -> (10, -1)",
            "gizmo line (10, 3) -> (10, -1)",
            "gizmo line (10, 3) -> (-8, 3)",
        }, Printed("gizmo"));
    }
}
