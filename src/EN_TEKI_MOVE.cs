/// <summary>
/// Movement patterns: none, three X yoyo sizes, three BasePos random sizes, and HATINOJI.
/// </summary>
public enum EN_TEKI_MOVE
{
    NOT_MOVE,//動かない

    //X座標ヨーヨー
    MOVE_X_Yoyo_S,
    MOVE_X_Yoyo_M,
    MOVE_X_Yoyo_L,

    //BasePosの最大最小見てRandom
    MOVE_BASEPOS_RANDOM_S,
    MOVE_BASEPOS_RANDOM_M,
    MOVE_BASEPOS_RANDOM_L,
    MOVE_HATINOJI, //演算値で動く

}
