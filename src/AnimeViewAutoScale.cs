/*
 * On screens narrower than 9:16, shrinks this object once at start so that content laid out at 640
 * by 1136 fits the screen height.
 */
using UnityEngine;

public class AnimeViewAutoScale : MonoBehaviour
{
    void Start()
    {
        // 端末の画面比率を算出
        float deviceScreenRatio = 1f * Screen.width / Screen.height;
        float displayRatio = 0.5625f; // 16/9 = 1.777777777777778

        if(deviceScreenRatio < displayRatio)
        {
            //横から広告が見切れてる。　
            float baseWidth = 1136; 
            float viewAreaHeight = Screen.height; 
            
            // This is the screen height in 640-wide units. A 1080x2340 screen gives about 1386.7,
            // so scale is about 0.82.
            float viewY = viewAreaHeight / (Screen.width / 640f);
            float scale = baseWidth / viewY;

            this.gameObject.transform.localScale *= scale;
        }
    }
}
