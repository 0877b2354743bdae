/// <summary>
/// Lifecycle states in order, from INIT through IDLE, ATK and DIE_ANIME to DESTROY.
/// </summary>
public enum EN_TEKI_STATUS
{
    INIT,
    TOUJYOU,
    IDLE,
    ATK,
    DIE,
    DIE_ANIME,
    DESTROY,
}
