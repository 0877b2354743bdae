/// <summary>
/// Identifies two animations, ATK and DIE, with values 0 and 1.
/// </summary>
public enum EN_ANIMA_ID
{
    ATK,
    DIE
}
