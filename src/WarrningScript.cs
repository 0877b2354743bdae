/*
 * Shows the top and bottom warning animators from their first frame with a looping warning sound,
 * then after one second hides both and stops the loop.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class WarrningScript : MonoBehaviour
{
	public Animator BottomAnimator;
	public Animator TopAnimator;

	//ワーニング始まり
	public void WarnningStart(){
		BottomAnimator.gameObject.SetActive (true);
		TopAnimator.gameObject.SetActive (true);
		//Animator初期化
		BottomAnimator.Play ("Init",0, 0);
		TopAnimator.Play ("Init_bottom",0, 0);
		//音再生
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE_Loop (EN_SE_SYSTEM.SE_WARRNING);
		StartCoroutine (WarrningEndCoro ());
	}
	//ワーニング終わりコルーチン
	private IEnumerator WarrningEndCoro(){
		// WaitForSeconds follows Time.timeScale, so a slowed or paused game lengthens the warning.
		yield return new WaitForSeconds (1.0f);
		BottomAnimator.gameObject.SetActive (false);
		TopAnimator.gameObject.SetActive (false);
		//音止める
		SingletonMonoBehaviour<SoundManager>.Instance.StopSE_Loop ();
	}

}
