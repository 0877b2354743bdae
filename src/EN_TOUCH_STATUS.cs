/// <summary>
/// Touch state: NON, the zero default, or PRESS while pressed.
/// </summary>
public enum EN_TOUCH_STATUS
{
    NON,
    PRESS
}
