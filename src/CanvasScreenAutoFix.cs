/*
 * Once in Awake, sets the CanvasScaler on this object to match width on screens narrower than 9:16
 * and to match height otherwise.
 */
using UnityEngine;

public class CanvasScreenAutoFix : MonoBehaviour
{

    void Awake()
    {
        // 端末の画面比率を算出
        float deviceScreenRatio = 1f * Screen.width / Screen.height;
        float displayRatio = 0.5625f; // 16/9 = 1.777777777777778


        if (deviceScreenRatio < displayRatio)
        {
            GetComponent<UnityEngine.UI.CanvasScaler>().matchWidthOrHeight = 0;
        }
        else
        {
            GetComponent<UnityEngine.UI.CanvasScaler>().matchWidthOrHeight = 1;
        }

    }

}
