/// <summary>
/// Three sizes, 0 to 2; EN_TAMASII_PREFAB uses the same first three values.
/// </summary>
public enum EN_TAMASII_KIND
{
    TAMASII_1,  //小
    TAMASII_2,  //中
    TAMASII_3,  //大
}
