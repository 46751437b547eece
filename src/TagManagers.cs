/// <summary>
/// Tag names shared by code that creates or searches tagged objects.
/// </summary>
public class TagManagers
{
    public const string PlayerTag = "Player";
    public const string DefenceFenceTag = "DefenceFence";
}
