/*
 * Pulses the TextMeshPro text's alpha down to zero and back forever, ignoring time scale.
 */
using UnityEngine;
using DG.Tweening;

public class FadeLoopScript: MonoBehaviour{

	private void Start(){
		GetComponent<TMPro.TextMeshProUGUI> ().DOFade (0, 1f).SetLoops (-1, LoopType.Yoyo).SetUpdate(true).Play ();
	}
}
