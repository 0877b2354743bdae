/// <summary>
/// 動画の種類
/// </summary>
public enum EN_DOUGAKOUKOKU_KIND
{
    /// <summary>
    /// NON is 0, so an unset field takes this value by default.
    /// </summary>
    NON, //動画注目しない 見放題
    NORMAL, //通常の動画
    TOKUSHU // 特殊な動画
}
