/*
 * Plays a treasure-chest reveal. Awake shrinks the chest to 0.6 and hides its image. TakaraStart
 * plays a sound effect, shows the chest at the given x and y with the enum's Z, and starts the
 * coroutine. The coroutine waits, plays the particle, shows the image and shakes the chest. It
 * then slides the chest to a slot picked by TakaraNo while halving its scale.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class TakaraScript : MonoBehaviour {

    //宝箱の開くパーティクル.Inspectorで設定.
    public ParticleSystem TakaraParticle;
    //出現させた宝箱の順番(送ってもらいます).
    public int TakaraNo;
    //出現させた宝箱の順番に応じた移動先のx座標.
    float[] TakaraPos = { -294, -252, -209 };

    /// <summary>
    /// Image hidden by Awake and shown only once the chest opens.
    /// </summary>
    [SerializeField]
    GameObject ImageObj;

    void Awake() {

        transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        transform.localPosition = new Vector3(10, 0, 0);
        ImageObj.SetActive(false);
    }   // Function : Awake

    //出現させた宝箱の移動関数.
    public void TakaraStart(Vector3 pos) {
        // SE発生.
        SoundManager.Instance.PlaySE(EN_SE_SYSTEM.SE_TAKARA, false);
        //宝箱を有効にする.
        gameObject.SetActive(true);
        //宝箱を出現.
        transform.position = new Vector3(pos.x, pos.y ,(float)EN_OBJ_Z.TAKARA);
        //次に進む処理を記述したコルーチンを開始.
        StartCoroutine(TakaraStartCoroutine());
    }   // Function : TakaraStart

    //宝箱の移動を記述したコルーチン.
    IEnumerator TakaraStartCoroutine() {
        //開くまでの時間調整.
        yield return new WaitForSeconds(0.5f);
        //宝箱を開くパーティクルの再生.
        TakaraParticle.Play();
        // Image有効にする.
        ImageObj.SetActive(true);
        // Gives the particle 0.2 s before the shake starts.
        yield return new WaitForSeconds(0.2f);
        //Dotweenのシーケンスで作成.
        Sequence seq = DOTween.Sequence();
        //激しく震えさせるDotween演出.
        seq.Append(
            gameObject.transform.DOLocalRotate(new Vector3(0.0f, 0, 20), 0.1f));
        // The swings alternate between +20 and -20 degrees on Z, and the six steps add up to 0.8 s
        // before the move.
        seq.Append(
            gameObject.transform.DOLocalRotate(new Vector3(0.0f, 0, -20), 0.15f));
        seq.Append(
            gameObject.transform.DOLocalRotate(new Vector3(0.0f, 0, 20), 0.15f));
        seq.Append(
            gameObject.transform.DOLocalRotate(new Vector3(0.0f, 0, -20), 0.15f));
        seq.Append(
            gameObject.transform.DOLocalRotate(new Vector3(0.0f, 0, 20), 0.15f));
        // After the shake returns to 0, the chest moves to TakaraPos[TakaraNo], so TakaraNo must
        // be 0, 1 or 2. Join runs the 0.5 s scale to 0.3 alongside the move.
        seq.Append(
            gameObject.transform.DOLocalRotate(new Vector3(0.0f, 0, 0.0f), 0.1f));
        // 左にTween移動できたら.
        seq.Append(
            // 座標に移動.
            gameObject.transform.DOLocalMove(new Vector3(TakaraPos[TakaraNo], 478, 0), 0.5f))
                // 補間指数を調整.
                .SetEase(Ease.Linear)
                    .Join(gameObject.transform.DOScale(new Vector3(0.3f, 0.3f, 0.3f), 0.5f))
                        .OnComplete(() => {
                            // パーティクル破壊.
                            Destroy(TakaraParticle.gameObject, 0.1f);
                        });
        seq.Play();
    }
}
