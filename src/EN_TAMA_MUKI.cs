/// <summary>
/// Eight directions, starting at DOWN and turning clockwise in 45 degree steps.
/// </summary>
public enum EN_TAMA_MUKI
{
    DOWN,
    DOWN_LEFT,
    LEFT,
    UP_LEFT,
    UP,
    UP_RIGHT,
    RIGHT,
    DOWN_RIGHT
}
