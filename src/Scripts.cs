/// <summary>
/// Scene-wide references, each set by its script in Awake.
/// </summary>
public class Scripts
{
    public static Tommy _tommy;
    public static InterfaceScript interfaceScript;
}
