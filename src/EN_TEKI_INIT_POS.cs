/// <summary>
/// Thirteen start positions: seven along the top, three each on left and right.
/// </summary>
public enum EN_TEKI_INIT_POS
{
    POS_TOP_LL,
    POS_TOP_LR,
    POS_TOP_CL,
    POS_TOP_CC,
    POS_TOP_CR,
    POS_TOP_RL,
    POS_TOP_RR,
    POS_LEFT_T,
    POS_LEFT_C,
    POS_LEFT_B,
    POS_RIGHT_T,
    POS_RIGHT_C,
    POS_RIGHT_B
}
