/// <summary>
/// Explicit Z depth values from -19 to 19, so order comes from each value, not declaration order.
/// </summary>
public enum EN_OBJ_Z
{
    FRONT_CANVAS=-19,
    DIALOG_CANVAS = -18,
    UICANVAS = -17,
    TEKI_TAMA = -16,
    TEKI_ALARM = -15,
    TAKARA = -14,
    PLAYER_EFFECT = -13,
    PLAYER = -10,
    TAMASII=-5,
    CUT_EFFECT = 0,
    BLOOD_EFFECT = 5,
    TEKI = 10,
    JUMP_EFFECT = 13,
    JIMEN = 14,
    BLOOD_JIMEN = 15,
    HAIKEI_CANVAS = 19
}
