/// <summary>
/// Fourteen attack kinds; NON is zero, so an unset ST_ATK_DATA.AtkKind means none.
/// </summary>
public enum EN_TEKI_ATK_KIND
{
    NON,
    BALL_NORMAL,
    BALL_PLAYER, //Playerに１体撃つ
    BALL_PLAYER_3WAY,
    BLOCK,
    BALL_UPDOWN,
    BALL_LR,
    BALL_3WAY,
    BALL_JYUUJI,
    BALL_NANAME,
    KABE1_WALL,
    KABE2_WALL,
    HANI_PLAYER,
    HANI_RANDOM
}
