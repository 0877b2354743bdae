/// <summary>
/// Classifies a hit as NORMAL or WEAK; NORMAL is the zero default.
/// </summary>
public enum EN_HIT_TYPE
{
    NORMAL,
    WEAK
}
