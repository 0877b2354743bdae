/*
 * Writes a given string into the assigned UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomMissionText : MonoBehaviour
{
    public Text customMissionText;

    public void showCustomMission(string text)
    {
        this.customMissionText.text = text;
    }
}
