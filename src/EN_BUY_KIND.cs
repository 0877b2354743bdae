/// <summary>
/// Lists seven purchase kinds: ticket sizes, player sizes and removing ads.
/// </summary>
public enum EN_BUY_KIND
{
    ONE_TICKET_S,
    TICKET_S,
    TICKET_M,
    TICKET_L,
    PLAYER_S,
    PLAYER_L,
    DEL_ADS
}
