/// <summary>
/// Enemy states: creeping up, chasing, attacking and dead.
/// </summary>
public enum StateEnemy
{
    CREEP_UP,
    CHASE,
    ATTACK,
    DEAD,
}
