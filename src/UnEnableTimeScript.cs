/*
 * Effect objects that restart their particles, animators and sprite alpha each time they are
 * enabled, then deactivate themselves after UnEnableTime seconds of unscaled time, so the
 * countdown keeps running during a pause. Blood-splash sprites also fade out through a tween that
 * is killed when the object deactivates.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class UnEnableTimeScript : MonoBehaviour
{
	public ParticleSystem ParticleSys;			//パーティクルシステム
	public Animator PlayAnimator1;					//プレイヤー攻撃アニメータ/発生エフェクトが同時に再生させるため
	public Animator PlayAnimator2;					//プレイヤー攻撃アニメータ/発生エフェクトが同時に再生させるため
	public SpriteRenderer SpRenderer;			//プレイヤー攻撃発生エフェクト血飛沫Tween用
	public bool BloodFlg;							//血飛沫ならtrueに
	

	private Tweener FadeTween;					//プレイヤー攻撃発生エフェクト血飛沫Tween
	private float DisableTimeCt;					//番目で非アクティブにしたい時間が0超えたら非アクティブに
	public float UnEnableTime = 1.0f;			//何秒で非アクティブにしたい秒数

	//出現
	private void OnEnable()
	{
		// Reset on every enable because the previous deactivation left the counter at 0, which
		// would stop the Update countdown.
		DisableTimeCt = UnEnableTime;	//再出現したらディアクティブに失敗しないように、毎回出現ならセット
		//エフェクト見せたい時はPlayしてください
		if (ParticleSys != null) {
			ParticleSys.Play ();
		}
		if (PlayAnimator1 != null) {
			PlayAnimator1.Play ("PlayerSwordAtk");
		}
		if (PlayAnimator2 != null) {
			PlayAnimator2.Play ("PlayerSwordAtk");
		}
		//プレイヤー攻撃エフェクトの場合の透明度操作用
		if(SpRenderer != null){
			Color col = SpRenderer.color;
			col.a = 1;
			SpRenderer.color = col;
			if (BloodFlg) {
				// Stays opaque for 1 s, then fades linearly over 0.9 s, ignoring time scale.
				FadeTween = SpRenderer.DOFade (0, 0.9f).SetDelay (1).SetEase (Ease.Linear).SetUpdate (true);
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		//残り時間がゼロ以上なら
		if (DisableTimeCt > 0) {
			//残り時間減らす
			DisableTimeCt -= Time.unscaledDeltaTime;
			//残り時間がゼロ以下？
			if (DisableTimeCt <= 0) 
			{
				// The object is deactivated at most once per enable, because DisableFunc zeroes
				// the counter.
				DisableFunc ();
			}
		}
	}
	//非アクティブにするやつ
	private void DisableFunc()
	{
		DisableTimeCt = 0;
		gameObject.SetActive (false);
		if (FadeTween != null) {	//父親にはTweenがなくてもゲームオブジェクトの非アクティブ処理するようにここで判断
			if (FadeTween.IsPlaying ()) {
				FadeTween.Kill();			//透明度操作Tween止める
			}
		}
	}

	//ポーズ時に消えないように一フレーム待ってもう一回非アクティブにする
	public void NextDisabele(){
		// Runs the deactivation again one frame later through a coroutine.
		StartCoroutine (NextDisableCo ());
	}
	//一フレーム待って非アクティブにしなおす
	IEnumerator NextDisableCo(){
		yield return null;
		DisableFunc ();
	}

}
