/*
 * Shows a shrinking warning circle before an enemy attack and then tells the enemy where the
 * attack lands. StartAlarm can show a range marker, sets the circle to scale 3 and tweens it
 * linearly to zero over the enemy's AlarmTime. When the tween completes, it calls AlarmEnd with
 * this object's position, parks the object under the pool object and deactivates it. Update
 * cancels a running warning without calling AlarmEnd once the enemy's status reaches DIE or later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AlarmScript : MonoBehaviour {

    //テキトウの画像
    public SpriteRenderer CircleSpRenderer;       //テキトウの画像                                                 

    BaseTekiScript BaseTekiSc;

    Tweener ScalTweener;

    public GameObject AtkHaniObj;

    GameObject ObjectPoolObj;

    bool StartAlarmFlg;


    // Use this for initialization
    void Start()
    {
        ObjectPoolObj = GameObject.FindWithTag(Tag.ObjectPoolTag);
        // Start runs on first activation, so the object switches itself off a frame later and
        // stays idle until it is re-enabled and given StartAlarm.
        NextDisabele();
    }

    public void NextDisabele()
    {
        StartCoroutine(NextDisableCo());
    }

    IEnumerator NextDisableCo()
    {
        // Waits one frame before deactivating.
        yield return null;
        DisableFunc();
    }

    void DisableFunc()
    {
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Updateは、フレームごとに呼ばれます
    /// </summary>
    void Update()
    {
        // Once the enemy reaches DIE or a later status, the warning is cancelled without calling
        // AlarmEnd, so no attack lands.
        if (BaseTekiSc != null && StartAlarmFlg == true &&
            BaseTekiSc.MyTekiSc.Teki_Status >= EN_TEKI_STATUS.DIE)
        {
            // ScalTweener is set only in StartAlarm, and StartAlarmFlg being true means StartAlarm
            // has run.
            if (ScalTweener.IsPlaying() == true)
            {
                //イージングを終了
                ScalTweener.Kill();
                CircleSpRenderer.gameObject.transform.localScale = Vector3.zero;
                StartAlarmFlg = false;
                // Reparenting and deactivating here matches the completion path in StartAlarm.
                gameObject.transform.parent = ObjectPoolObj.transform;
                gameObject.SetActive(false);
            }
        }
    }


    public void StartAlarm(BaseTekiScript bteki_sc,bool hani_flg,float hani_range)
    {
        StartAlarmFlg = true;
        BaseTekiSc = bteki_sc;
        // Resets the root scale so that only the circle's own scale animates.
        gameObject.transform.localScale = Vector3.one;
        AtkHaniObj.SetActive(hani_flg);

        if ( hani_flg == true)
        {
            // For example, a hani_range of 2 gives the marker a scale of (2, 2, 2).
            AtkHaniObj.transform.localScale = new Vector3(hani_range,hani_range,hani_range);
        }

        //レンダラーを有効化
        CircleSpRenderer.gameObject.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
        // For example, with an AlarmTime of 1.5 the circle shrinks from 3 to 0 in 1.5 seconds, at
        // 2 units per second.
        ScalTweener=CircleSpRenderer.gameObject.transform.DOScale(
        new Vector3(0f, 0f, 0), BaseTekiSc.AlarmTime).SetEase(Ease.Linear).
        OnComplete(
            () =>
            {
                AtkHaniObj.SetActive(false);
                //死を知らせる
                BaseTekiSc.MyTekiSc.AlarmEnd(gameObject.transform.position);
                //イージングを終了
                ScalTweener.Kill();
                // Clearing the flag stops Update's cancel check for this finished warning.
                StartAlarmFlg = false;

                //本当はDestroyするつもりだったけど、Disableにすることで、ドロップアイテムが回収されるようになったので、それ
                gameObject.transform.parent = ObjectPoolObj.transform;
                gameObject.SetActive(false);

            });
        
    }

}
