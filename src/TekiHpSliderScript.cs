/*
 * Writes a given value straight into a UI Slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class TekiHpSliderScript :MonoBehaviour {

  public Slider HpSlider;

  public void SetHpSlider(float tf) {
    HpSlider.value = tf;
  }   //SetHpSlider
}
