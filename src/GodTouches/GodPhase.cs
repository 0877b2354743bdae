/*
 * Touch phases with explicit values; default(GodPhase) is Began, since None is -1.
 */
namespace GodTouches
{
    public enum GodPhase
    {
        None = -1,
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }
}
