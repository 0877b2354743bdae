using UnityEngine;

public static class ToastUtil
{
    /// <summary>
    /// Shows a short message for the caller. There is no toast view here, so the message goes to
    /// the log.
    /// </summary>
    public static void Toast(MonoBehaviour caller, string message)
    {
        Debug.Log("Toast: " + message);
    }
}
