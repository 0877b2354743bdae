public enum EN_TAMASII_PREFAB
{
    TAMASII_1,  //小
    TAMASII_2,  //中
    TAMASII_3,  //大
    TAMASII_4,
    /// <summary>
    /// Its value is 4, not 6; the number in the name is not the enum value.
    /// </summary>
    TAMASII_6
}
