/// <summary>
/// Fourteen sound effect IDs, from SE_PIKO_OK at 0 to SE_CLEAR at 13.
/// </summary>
public enum EN_SE_SYSTEM
{
    SE_PIKO_OK,
    SE_PIRON,
    SE_GRADE_UP,
    SE_JUMP,
    SE_BOUND,
    SE_AREA_BOSS_ATK,
    SE_MONS_DAMAGE,
    SE_WEAK,
    SE_PLAYER_DAMAGE,
    SE_COMBO,
    SE_TAKARA,
    SE_LEVELUP,
    SE_WARRNING,
    SE_CLEAR
}
