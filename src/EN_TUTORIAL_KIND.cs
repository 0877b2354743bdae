/// <summary>
/// Tutorial steps: two auto-start, manual and end sequences, then TUTO_3.
/// </summary>
public enum EN_TUTORIAL_KIND
{
    TUTO_NON,
    TUTO_AUTO1_START,
    TUTO_MANUAL1,
    TUTO_END1,
    TUTO_AUTO2_START,
    TUTO_MANUAL2,
    TUTO_END2,
    TUTO_3
}
