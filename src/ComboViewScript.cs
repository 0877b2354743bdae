/*
 * Displays the current combo count and its multiplier, fading the panel out over ComboTime and
 * then hiding it and telling PlayerSc to clear the combo. Each ComboCtChange restarts the timer
 * and plays a short scale pop on the count. A count that arrives during the pop is only stored and
 * flagged, then shown when the pop completes.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class ComboViewScript : MonoBehaviour
{
    CanvasGroup MyCanvasGroup;

    public TextMeshProUGUI HitNumText;
    public TextMeshProUGUI BaiNumText;

    [HideInInspector]
    public bool ComboOKFlg; //コンボ表示するか

    float ComboTime;
    float ComboTimeCt;

    int SetComboNum;

    bool WaitChangeNumFlg;

    bool HitAnimeFlg;

    public PlayerScript PlayerSc;

    // Start is called before the first frame update
    void Start()
    {
        MyCanvasGroup = this.gameObject.GetComponent<CanvasGroup>();

        ComboOKFlg = false;
        SetComboNum = 0;
        HitAnimeFlg = false;
        WaitChangeNumFlg = false;

        this.gameObject.SetActive(false);
    }



    // Update is called once per frame
    void Update()
    {
        if (ComboOKFlg && !HitAnimeFlg)
        {
            // The countdown is frozen while the pop plays, so the full time only starts running
            // after it.
            ComboTimeCt -= Time.deltaTime;
            if (ComboTimeCt <= 0)
            {
                MyCanvasGroup.alpha = 0;
                this.gameObject.SetActive(false);
                ComboOKFlg = false;
                PlayerSc.ClearComboNum();
            }
            else
            {
                // Opacity tracks the remaining time but never drops below 0.2: with ComboTime 4
                // and 0.6 left, 0.15 becomes 0.2.
                float al = ComboTimeCt / ComboTime;

                if(al < 0.2f)
                {
                    al = 0.2f;
                }

                MyCanvasGroup.alpha = al;
            }
        }
    }

    public void SetComboTime(float passive)
    {
        // Three seconds base plus the passive bonus, so a passive of 1.5 gives 4.5 seconds.
        ComboTime = 3f + passive;
    }



    public void ComboCtChange(int hct)
    {
        // Counts of one or less show nothing.
        if(hct <= 1)
        {
            return;
        }

        SetComboNum = hct;
        if (!HitAnimeFlg)
        {
            if (!ComboOKFlg)
            {
                this.gameObject.SetActive(true);
            }
            ComboOKFlg = true;
            ComboTimeCt = ComboTime;
            MyCanvasGroup.alpha = 1;

            HitNumText.gameObject.transform.localScale = Vector3.one;
            HitAnimeFlg = true;

            SetTextView(SetComboNum);

            var seq = DOTween.Sequence();
            seq.Append(HitNumText.gameObject.transform.DOScale(1.4f, 0.1f));
            seq.Append(HitNumText.gameObject.transform.DOScale(1, 0.1f));

            // Replays the newest stored count once, which restarts the timer and plays the pop
            // again.
            seq.OnComplete(() =>
            {
                HitAnimeFlg = false;
                if(WaitChangeNumFlg)
                {
                    ComboCtChange(SetComboNum);
                    WaitChangeNumFlg = false;
                }
            });

        }
        else
        {
            WaitChangeNumFlg = true;
        }
    }

    public void SetTextView(int num)
    {
        HitNumText.text = num.ToString();

        float bai = PlayerSc.GetComboBai(num);

        // Below 1000 the value shows two decimals, so 12.5 shows as x 12.50; otherwise it is
        // truncated to an integer padded to three digits.
        if(bai < 1000)
        {
            BaiNumText.text = "x " + string.Format("{0:0.00}", bai);
        }
        else
        {
            BaiNumText.text = "x " + string.Format("{0:000}", (int)bai);
        }
    }


    public void ClearComboView()
    {
        ComboOKFlg = false;
        SetComboNum = 0;
        HitAnimeFlg = false;
        WaitChangeNumFlg = false;

        this.gameObject.SetActive(false);
    }
}
