/// <summary>
/// Eighteen pooled effect kinds; POOL_MAX_COUNT equals 18, their count, for sizing.
/// </summary>
public enum EN_POOL_OBJ
{
    KABE_EFFECT,
    WEAK,
    KIRU,
    CRI_KIRU,
    DAMAGE_EFFECT_S,
    DAMAGE_EFFECT_L,
    DAMAGE_JIMEN_1,
    DAMAGE_JIMEN_2,
    DAMAGE_JIMEN_3,
    DIE_EFFECT_S,
    DIE_EFFECT_L,
    DIE_JIMEN_1,
    DIE_JIMEN_2,
    DIE_JIMEN_3,
    ATK_ALARM,
    TAMASII_S,
    TAMASII_M,
    TAMASII_L,
    POOL_MAX_COUNT

}
