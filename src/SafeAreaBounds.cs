/*
 * Fits this RectTransform inside the device safe area once at start. On screens 9:16 or wider, an
 * element pinned to the left or right edge is first moved inward by half of the extra width. Then
 * both anchors are clamped into the safe area, expressed as fractions of the screen.
 */
using UnityEngine;

public class SafeAreaBounds : MonoBehaviour
{
    RectTransform target;

    void Start()
    {
        target = gameObject.GetComponent<RectTransform>();
        ApplySafeArea();
    }

    void ApplySafeArea()
    {
        // セーフエリアの矩形情報を画面解像度で正規化して取得
        var safeArea = Screen.safeArea;

        // ピクセル単位での指定にする場合はこっち
        var min = safeArea.position;
        var max = safeArea.position + safeArea.size;

        float deviceScreenRatio = 1f * Screen.width / Screen.height;
        float displayRatio = 0.5625f; // 16/9 = 1.777777777777778

        if (deviceScreenRatio < displayRatio)
        {
        }
        else
        {
            //ここで横に
            float baseHeight = 1136;
            float viewAreaHeight = Screen.height;
            float viewAreaWidth = Screen.width;

            // 現在の画面サイズに対する縮小率
            float scale = baseHeight / viewAreaHeight;
            // This is the screen width in units of a 1136-high layout. A 1080x1920 screen gives
            // 640 and a diffX of 0; 1536x2048 gives 852 and a diffX of 106.
            float viewX = viewAreaWidth * scale;
            float diffX = (viewX - 640f) * 0.5f;

            if (target.anchorMin.x == 0 && target.anchorMax.x == 0)
            {
                Vector3 PosTmp = target.localPosition;
                PosTmp.x += diffX;
                transform.localPosition = PosTmp;
            }
            if (target.anchorMin.x == 1 && target.anchorMax.x == 1)
            {
                Vector3 PosTmp = target.localPosition;
                PosTmp.x -= diffX;
                transform.localPosition = PosTmp;
            }
        }


        // min.y,max.y : 下の辺の座標,上の辺の座標

        min.y = min.y / Screen.height;
        max.y = max.y / Screen.height;
        min.x = min.x / Screen.width;
        max.x = max.x / Screen.width;

        target.anchorMin = new Vector2(
            Mathf.Clamp(target.anchorMin.x, min.x, max.x),
            Mathf.Clamp(target.anchorMin.y, min.y, max.y)
        );
        target.anchorMax = new Vector2(
            Mathf.Clamp(target.anchorMax.x, min.x, max.x),
            Mathf.Clamp(target.anchorMax.y, min.y, max.y)
        );
    }
}
