/// <summary>
/// Item level patterns R1 to R5, with EN_ITEM_NON as the zero default.
/// </summary>
public enum EN_ITEM_LVP
{
    EN_ITEM_NON,
    EN_ITEM_R1,
    EN_ITEM_R2,
    EN_ITEM_R3,
    EN_ITEM_R4,
    EN_ITEM_R5,
}
