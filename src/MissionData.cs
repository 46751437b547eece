/// <summary>
/// Mission settings: its type, target name, index and count of targets destroyed.
/// </summary>
public class MissionData
{
    public enum MISSION_TYPE
    {
        DESTROY_TARGET,
        DEFENSE,
    }

    public MISSION_TYPE currentMissionType;
    public string targetName;
    public int missionIndex;
    public int targetDestroyed;
}
