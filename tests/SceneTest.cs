/*
 * Base class for every test class. It sends Console output to a per-instance StringWriter, so
 * sound and gizmo lines printed during a test can be counted by prefix. Play sets the static
 * mission data first and then builds a new scene. Console redirection and static state are shared,
 * so the assembly attribute runs the tests one at a time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a mission in the example's scene, built anew, and reads what the stand-in prints.
/// </summary>
public abstract class SceneTest
{
    readonly StringWriter output = new StringWriter();
    protected Scene scene;

    protected SceneTest()
    {
        Console.SetOut(output);
    }

    protected void Play(MissionData.MISSION_TYPE type = MissionData.MISSION_TYPE.DESTROY_TARGET, string target = "ZOMBIES", int index = 1)
    {
        MissionManager.missionData = new MissionData { currentMissionType = type, targetName = target, missionIndex = index };
        scene = Scene.Build();
    }

    /// <summary>
    /// Only the start of each line is matched, so a trailing carriage return left by splitting on
    /// '\n' does no harm.
    /// </summary>
    protected string[] Printed(string prefix) => output.ToString().Split('\n').Where(line => line.StartsWith(prefix)).ToArray();

    protected int Sounds(string clip) => Printed("sound " + clip).Length;

    /// <summary>
    /// FindObjectsOfType returns active objects only, so despawned instances sitting in a pool are
    /// not counted.
    /// </summary>
    protected static T[] Active<T>() => UnityEngine.Object.FindObjectsOfType<T>();

    protected static LittleZombieController Spawn(GameObject prefab, float x, float y) =>
        SmartPool.Spawn(prefab, new Vector3(x, y), Quaternion.identity).GetComponent<LittleZombieController>();
}
