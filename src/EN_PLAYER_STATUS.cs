/// <summary>
/// INIT is 0, so it is the default for an unset status.
/// </summary>
public enum EN_PLAYER_STATUS
{
    INIT,
    START_WAIT,
    JIMEN,
    JUMP,
    DAMAGE,
    DIE,
    GAMEOVER
}
