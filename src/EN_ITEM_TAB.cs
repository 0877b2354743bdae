/// <summary>
/// Six item tabs: OSUSUME first with value zero, then S1 to S5.
/// </summary>
public enum EN_ITEM_TAB
{
    OSUSUME,
    S1,
    S2,
    S3,
    S4,
    S5
}
