/*
 * Fades the CanvasGroup found in Awake over half a second, either to transparent or from
 * transparent to opaque, then calls the optional callback with 0 after fading out or 1 after
 * fading to black.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class FadeCanvasScript: MonoBehaviour{
	private Action<int> ParentCallBack;
	private CanvasGroup CanvasGp;
	void Awake(){
		CanvasGp = GetComponent<CanvasGroup> ();
	}
	//フェードアウト
	public void FadeOut(Action<int> callBack = null){
		ParentCallBack = callBack;
		CanvasGp.DOFade (0, 0.5f)
			.OnComplete(()=>{
				if (ParentCallBack != null) {
					ParentCallBack(0);
				}
			});
	}
	//フェード黒
	public void FadeBlack(Action<int> callBack = null){
		CanvasGp.alpha = 0;
		ParentCallBack = callBack;
		CanvasGp.DOFade (1, 0.5f)
			.OnComplete(()=>{
				if (ParentCallBack != null) {
					ParentCallBack(1);
				}
			});
	}

}
