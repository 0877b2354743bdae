/*
 * Polls the session status every frame and writes it into a label.
 */
using UnityEngine;
using UnityEngine.UI;

public class SessionStatusText : MonoBehaviour
{
    public Text sessionStatusText;

    void Update()
    {
        sessionStatusText.text = "Session Status: " + RakutenReward.GetInstance().GetStatus();
    }
}
