/*
 * Shows or hides a canvas that carries a mission message. The canvas starts hidden and survives
 * scene loads, and calls do nothing when no canvas is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomNotification : MonoBehaviour
{
    public Canvas customNotificationCanvas;
    public Text customMissionText;

    void Start()
    {
        DontDestroyOnLoad(this);
        if (customNotificationCanvas != null)
        {
            customNotificationCanvas.enabled = false;
        }
    }

    public void ShowCustomNotification(string text)
    {
        if (customNotificationCanvas != null)
        {
            customNotificationCanvas.enabled = true;
            // Only the canvas is null-checked, so the text field must be assigned whenever a
            // canvas is.
            customMissionText.text = text;
        }
    }

    public void HideCustomNotification()
    {
        if (customNotificationCanvas != null)
        {
            customNotificationCanvas.enabled = false;
        }
    }
}
