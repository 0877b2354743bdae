/// <summary>
/// チュートリアルのタップの種類
/// </summary>
public enum EN_RESULT_TUTORIAL_KIND
{
    /// <summary>
    /// Zero value, so an unset field of this type means no tap.
    /// </summary>
    TAP_NON,
    TAP_NEXT,
    TAP_TUTO_START,
    TAP_ITEMBUTTON,
    TAP_TAB1,
    TAP_KAKERA_MASK,
    TAP_KAKERA_UP,
    TAP_KYOUKA,
    TAP_BUY,
    TAP_MODORU,
}
