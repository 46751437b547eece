/// <summary>
/// Holds the current mission and counts the targets destroyed in it.
/// </summary>
public class MissionManager
{
    public static MissionData missionData = new MissionData();

    public static void ProcessTarget(string name)
    {
        if (name == missionData.targetName)
        {
            missionData.targetDestroyed++;
        }
    }
}
