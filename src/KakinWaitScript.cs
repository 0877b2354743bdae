/*
 * Animates a waiting label through four states, the base text followed by zero to three dots,
 * advancing one step every 0.5 s. Start sets the first state, and Update counts down and moves
 * Kind through 0, 1, 2, 3 and back to 0.
 */
using UnityEngine;
using TMPro;

public class KakinWaitScript : MonoBehaviour
{
    public TextMeshProUGUI WaitLabel;
    private int Kind;

    private float ChTimeCt;
    void Start()
    {
        ChTimeCt = 0.5f;
        Kind = 0;
        WaitLabel.text = "通信中です";
    }

    // Update is called once per frame
    void Update()
    {
        ChTimeCt = ChTimeCt - Time.deltaTime;
        if (ChTimeCt <= 0){

            if(Kind == 0)
            {
                WaitLabel.text = "通信中です・";
                Kind = 1;
            }
            else if (Kind == 1)
            {
                WaitLabel.text = "通信中です・・";
                Kind = 2;
            }
            else if (Kind == 2)
            {
                WaitLabel.text = "通信中です・・・";
                Kind = 3;
            }
            else if (Kind == 3)
            {
                WaitLabel.text = "通信中です";
                Kind = 0;
            }
            // The timer is reset rather than added to, so time left over after a long frame is
            // dropped and at most one step happens per frame.
            ChTimeCt = 0.5f;
        }


    }
}
