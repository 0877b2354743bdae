/*
 * Passes a fill amount straight to one UI Image, and Unity clamps it to the range 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyImageFillScript : MonoBehaviour
{
    public Image MyImage;
    public void SetMyFillImage(float tf)
    {
        MyImage.fillAmount = tf;
    }
}
