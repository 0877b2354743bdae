/// <summary>
/// 敵キャラのタイプ
/// </summary>
public enum EN_TEKI_TYPE
{
    /// <summary>
    /// S is 0, the type an unset field holds.
    /// </summary>
    S,
    M,
    L
}
