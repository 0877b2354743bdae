/// <summary>
/// This is a struct, so copies do not share pa_back_flg or pa_ct.
/// </summary>
public struct ST_PA_PBACK
{
    /// <summary>
    /// ptn１回の流れ終わったので戻る
    /// </summary>
    public bool pa_back_flg;
    /// <summary>
    /// ptn毎の開始時刻
    /// </summary>
    public float pa_ct;
}
