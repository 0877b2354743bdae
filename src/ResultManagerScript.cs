/*
 * Drives the result screen after a run: Start draws score, high score, rank and tickets, may start
 * a stage-clear story and ads, and queues pending dialogs as flags. ShowDialog opens at most one
 * queued dialog per call in a fixed priority, and most dialog callbacks clear ButtonLock and call
 * ShowDialog again, so the dialogs chain one after another. Update polls PlayerDataManagerScript
 * for the end of a reward video and for ranking refreshes. While ButtonLock is true, the screen
 * buttons ignore taps through CheckButton. The buttons open the shop or item views inside this
 * scene, or load another scene asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;
using TMPro;

public class ResultManagerScript : MonoBehaviour {
    /// <summary>
    /// Kept so ChangeGameGamen can release scene activation once loading reaches 0.9.
    /// </summary>
    private AsyncOperation Async;                              //ロードしたシーンを格納

    public FadeCanvasScript FadeSc;

    /// <summary>
    /// Set in Start and whenever a dialog or scene change begins; cleared by FadeOutEnd and by the
    /// dialog callbacks.
    /// </summary>
    private bool ButtonLock;
    //データ管理クラス
    private PlayerDataManagerScript PDataMSc;
    private AdManager AdMSc;

    public TextMeshProUGUI TicketText;

    public GameObject RankingObj;
    public TextMeshProUGUI RankingText;
    public GameObject NewHiScoreObj;
    public TextMeshProUGUI HiScoreText;
    public TextMeshProUGUI NowScoreText;
    public GameObject PrezentObj;

    [SerializeField] private GameObject RetryButtonObj;
    [SerializeField] private GameObject AreaNextButtonObj;

    [SerializeField] private GameObject NewItemImageObj;

    [SerializeField] private GameObject PreMini1ButtonDialog;
    [SerializeField] private GameObject PreReviewDialogObj;
    [SerializeField] private GameObject PreDougaDialogObj;
    [SerializeField] private GameObject PreSpDougaDialogObj;
    [SerializeField] private GameObject PreHowToDialog;
    [SerializeField] private GameObject PrePointUpParticle;
    [SerializeField] private GameObject PreDropItemDialogObj;

    [SerializeField] private GameObject PreStoryObj;

    /// <summary>
    /// Set only when this screen muted sound for a reward video, so Update restores the saved mute
    /// setting only after such a video.
    /// </summary>
    private bool DougaOn_Flg;

    /// <summary>
    /// Story range computed in StageClearTextView; both are reset to 0 in Start before it runs.
    /// </summary>
    [HideInInspector] public int StageClearStartNo = 0;
    [HideInInspector] public int StageClearEndNo = 0;

    //ダイアログキャンバス
    [SerializeField] private GameObject DialogCanvasObj;
    /// <summary>
    /// Queued-dialog flags set in Start; ShowDialog opens the first one set, in its priority order,
    /// and clears it.
    /// </summary>
    bool PresentDialogFlg;
    bool ReviewDialogFlg;
    bool NewAreaDialogFlg;
    bool DropItemDialogFlg;
    bool LastStoryDialogFlg;
    bool LastStageDialogFlg;
    [SerializeField] private GameObject MainUIObj;
    public ItemViewScript ItemVSc;
    public ShopManagerScript ShopMSc;
    public GameObject PresentPlusObj;

    void Awake ()
    {
        // The singletons are cached here in Awake so that Start and every callback can use them.
        Application.targetFrameRate = 30;
        PDataMSc = SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;
        AdMSc = SingletonMonoBehaviour<AdManager>.Instance;
    }

	void Start ()
    {
        //最初に非表示に
        ItemVSc.gameObject.SetActive(false);
        ShopMSc.gameObject.SetActive(false);

        // Buttons stay locked until the fade-out completes and FadeOutEnd clears the lock.
        ButtonLock = true;
        PresentDialogFlg = false;
        ReviewDialogFlg = false;
        NewAreaDialogFlg = false;
        DropItemDialogFlg = false;
        LastStoryDialogFlg = false;
        LastStageDialogFlg = false;
        SingletonMonoBehaviour<Purchaser>.Instance.PurchaserInit();

        DrawTicket();

        StageClearStartNo = 0;
        StageClearEndNo = 0;

        FadeSc.gameObject.SetActive(true);
        FadeSc.FadeOut(FadeOutEnd);

        NowScoreText.text = string.Format("{0:#,##0}", PDataMSc.KonkaiPoint);
        HiScoreText.text = string.Format("{0:#,##0}", PDataMSc.GameData.MaxPoint);
        RankingView();

        // The request runs only while InitAdmobZenmenFlg is false, and the flag is set right
        // after, so later result screens skip it while AdManager keeps that value.
        if (AdMSc.InitAdmobZenmenFlg == false)
        {
            //リザルトで最初に全面広告
            AdMSc.RequestInterstitial();


            AdMSc.InitAdmobZenmenFlg = true;
        }

        bool StoryClearFlg = false;
        bool EndFlg = false;
        // Must run before the BGM, present, interstitial, review and save decisions below, since a
        // story being shown changes each of them.
        StoryClearFlg = StageClearTextView();
        //Bgm最初再生
        if (StoryClearFlg == false)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(EN_BGM_KIND.BGM_MAIN);
        }

        //プレゼントボタン表示
        if (PDataMSc.GameData.PlayCt % 3 == 0 && PDataMSc.GameData.PlayCt != 0 && PDataMSc.GameData.PlayCt != 3 || PDataMSc.GameData.PlayCt == 2)
        {
            //動画準備チェック
            if (AdMSc.CheckMoviewJyunbi())
            {
                // Reached when PlayCt is 2 or a multiple of 3 other than 0 and 3 (2, 6, 9, 12, …),
                // because && binds tighter than ||; e.g. PlayCt 3 hides the button, while PlayCt 6
                // queues the dialog only if a reward video is ready and otherwise leaves the
                // button as it is.
                PresentDialogFlg = true;
            }
        }
        else
        {
            PrezentObj.SetActive(false);
        }
        //全面
        if (StoryClearFlg == false && PDataMSc.GameData.ZenmenAdCt == 0)
        {
            // The interstitial is skipped while a story plays; showing it resets ZenmenAdCt to 4.
            PDataMSc.GameData.ZenmenAdCt = 4;
            AdMSc.ShowInterstitial();
        }

        // The flag is consumed here so the area dialog and button swap happen on this visit only.
        if (PDataMSc.ResultNextAreaFlg == true)
        {
            NewAreaDialogFlg = true;
            AreaNextButtonObj.SetActive(true);
            RetryButtonObj.SetActive(false);
            PDataMSc.ResultNextAreaFlg = false;
        }
        else
        {
            AreaNextButtonObj.SetActive(false);
            RetryButtonObj.SetActive(true);
        }

        //ストーリーエンド
        if (PDataMSc.ResultStoryEndFlg == true)
        {
            // Consumed like the area flag so the story-clear dialog shows once.
            LastStoryDialogFlg = true;
            PDataMSc.ResultStoryEndFlg = false;
        }
        //ゲームクリア
        if (PDataMSc.ResultStageEndFlg == true && PDataMSc.GameData.SaveStageEndFlg == false)
        {
            // SaveStageEndFlg is saved state, so the all-clear dialog appears once per save;
            // EndFlg forces the save below even when a story is playing.
            LastStageDialogFlg = true;
            PDataMSc.ResultStageEndFlg = false;
            PDataMSc.GameData.SaveStageEndFlg = true;
            EndFlg = true;
        }
        //スキンドロップNEWマーク
        if(PDataMSc.DropSkinData[0] != EN_ITEM_KIND.EN_NON_ITEM)
        {
            // Only the first DropSkinData slot decides whether the drop dialog is queued.
            DropItemDialogFlg = true;
        }
        //レビュー
        if (PDataMSc.GameData.ReviewCt == 0 && StoryClearFlg == false)
        {
            // ReviewCt 0 requests a review; ReviewCallBack later stores -1 or 10.
            AdMSc.HideCustomBanner();

            Debug.Log("レビュー依頼");
            ReviewDialogFlg = true;
        }

        // With a story playing, queued dialogs wait until StoryEnd calls ShowDialog; otherwise the
        // first one opens now.
        if (StoryClearFlg == true)
        {
            AdMSc.HideCustomBanner();
        }
        else
        {
            ShowDialog();
        }

        // While a story plays, saving is left to StoryEnd unless the all-clear flag just changed
        // and must be stored now.
        if(StoryClearFlg == false || EndFlg == true)
        {
            PDataMSc.SaveData();
        }
        //ハイスコア！対応
        if(PDataMSc.KonkaiPoint == PDataMSc.GameData.MaxPoint)
        {
            // Shown whenever this run's KonkaiPoint equals the stored MaxPoint.
            NewHiScoreObj.SetActive(true);
        }
        else
        {
            NewHiScoreObj.SetActive(false);
        }
        PDataMSc.CheckNewBadge(NewItemImageObj);

        AdMSc.ShowBanner();

        // Sends this run's score, not the stored high score.
        SingletonMonoBehaviour<GameManagerScript>.Instance.SendRank(PDataMSc.KonkaiPoint);
    }

    void Update()
    {
        // Flags set by the reward-video flow; both are cleared in each branch so one video is
        // handled once.
        if (PDataMSc.DougaClose == true)
        {
            // Restores the saved mute setting only if DougaDialogCallBack muted sound for this
            // video.
            if (DougaOn_Flg == true)
            {
                DougaOn_Flg = false;
                SingletonMonoBehaviour<SoundManager>.Instance.SoundMute(SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.SoundMute);
            }
            //動画成功
            if (PDataMSc.DougaOK == true)
            {
                //MovieMita 5回ごとに特殊ボーナス
                if (PDataMSc.GameData.MovieMitaCt % 5 == 0 && PDataMSc.GameData.MovieMitaCt != 0)
                {
                    // Every fifth counted video gives 2 tickets and TOKUSHU for the next battle,
                    // others give 1 and NORMAL. The count is tested before the increment below:
                    // e.g. MovieMitaCt 5 earns the special bonus and then becomes 6.
                    PDataMSc.SetChTicket(2, false);


                    PDataMSc.GameData.NextBattleKoukokuKind = EN_DOUGAKOUKOKU_KIND.TOKUSHU;
                }
                else
                {
                    PDataMSc.SetChTicket(1, false);


                    PDataMSc.GameData.NextBattleKoukokuKind = EN_DOUGAKOUKOKU_KIND.NORMAL;
                }

                //レビューまで見ていたら
                if (PDataMSc.GameData.MovieMitaCt == 5 && PDataMSc.GameData.ReviewCt != -1)
                {
                    // The fifth video reopens the review request, unless ReviewCt is -1, the value
                    // ReviewCallBack stores once the player has answered.
                    PDataMSc.GameData.ReviewCt = 0;
                }

                // Tickets are redrawn and saved, and buttons unlocked, before ShowDialog opens any
                // dialog still queued.
                PDataMSc.GameData.ZenmenAdCt = 4;
                PDataMSc.GameData.MovieMitaCt++;
                DrawTicket();
                PDataMSc.SaveData();
                PresentPlusObj.SetActive(true);
                Instantiate(PrePointUpParticle, DialogCanvasObj.transform);
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIRON, false);
                PDataMSc.DougaOK = false;
                PDataMSc.DougaClose = false;
                ButtonLock = false;
                ShowDialog();
            }
            else
            {
                // Without DougaOK the network error dialog shows, and its callback resumes the
                // dialog chain.
                PDataMSc.DougaOK = false;
                PDataMSc.DougaClose = false;
                DougaNGDialog();
            }
        }

        // Redraws the rank when RankingKousin is raised and lowers it so the redraw happens once.
        if(PDataMSc.RankingKousin == true)
        {
            RankingView();
            PDataMSc.RankingKousin = false;
        }
    }
    bool CheckButton()
    {
        // True means the caller must ignore the tap.
        return ButtonLock;
    }
    //ストーリー用コールバック関数
    public void StoryEnd()
    {
        // Called when the story opened in StageClearTextView ends: unlocks, resumes BGM at half
        // volume, saves the data Start deferred, then opens queued dialogs.
        Debug.Log("StoryEnd()");
        ButtonLock = false;
        //bgm再生
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(EN_BGM_KIND.BGM_MAIN);
        //bgmボリュームチェンジ
        SingletonMonoBehaviour<SoundManager>.Instance.BGMVolumeChange(0.5f);

        PDataMSc.SaveData();
        ShowDialog();
    }

    /// <summary>
    /// Priority is drop item, new area, review, present, story clear, all clear. Each branch locks
    /// buttons, clears its flag and hides the custom banner; the opened dialog's callback unlocks
    /// and calls back here for the next one. With nothing queued, the custom banner is shown again.
    /// </summary>
    void ShowDialog ()
    {
        //可変
        if (DropItemDialogFlg == true)
        {
            ButtonLock = true;
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIRON, false);

            var obj = Instantiate(PreDropItemDialogObj, DialogCanvasObj.transform);
           
            var script = obj.GetComponent<DropItemDialogScript> ();

            script.SetSkinDialog(PDataMSc.DropSkinData, PDataMSc.NewSkinFlg);
            script.SetButtonCallBack(DropItemDialogCallBack);

            AdMSc.HideCustomBanner();
            DropItemDialogFlg = false;
        }
        else if(NewAreaDialogFlg == true)
        {
            ButtonLock = true;

            var obj = Instantiate(PreMini1ButtonDialog, DialogCanvasObj.transform);

            var script = obj.GetComponent<PopupScript>();
            script.SetButtonCallBack(NewAreaDialogCallBack);

            script.SetTitle("エリア解放");
            script.SetSetumei("新しいエリアが\n解放されました。", 34);

            NewAreaDialogFlg = false;

            AdMSc.HideCustomBanner();
        }
        else if (ReviewDialogFlg == true)
        {
            ButtonLock = true;
            var obj = Instantiate(PreReviewDialogObj, DialogCanvasObj.transform);

            var script = obj.GetComponent<PopupScript>();
            script.SetButtonCallBack(ReviewCallBack);

            ReviewDialogFlg = false;

            AdMSc.HideCustomBanner();
        }
        //固定
        else if (PresentDialogFlg == true)
        {
            ButtonLock = true;
            StartPresentDialogDraw();
            PresentDialogFlg = false;
        }
        else if (LastStoryDialogFlg == true)
        {
            ButtonLock = true;

            var obj = Instantiate(PreMini1ButtonDialog, DialogCanvasObj.transform);

            var script = obj.GetComponent<PopupScript>();
            // Story-clear and all-clear popups reuse NewAreaDialogCallBack, which only unlocks and
            // continues the chain.
            script.SetButtonCallBack(NewAreaDialogCallBack);

            script.SetTitle("ストーリークリア");
            script.SetSetumei("プレイしていただき\nありがとうございます。\nこの後のエリアではより強力な\nディメンターが出現するぞ！\nアイテムを強化して立ち向かおう！", 28);

            LastStoryDialogFlg = false;

            AdMSc.HideCustomBanner();
        }
        else if(LastStageDialogFlg == true)
        {
            ButtonLock = true;

            var obj = Instantiate(PreMini1ButtonDialog, DialogCanvasObj.transform);

            var script = obj.GetComponent<PopupScript>();
            script.SetButtonCallBack(NewAreaDialogCallBack);

            script.SetTitle("全エリアクリア");
            script.SetSetumei("おめでとうございます。\nまさかクリアされてしまうとは・・・\nプレイして頂き\nありがとうございました。", 28);

            LastStageDialogFlg = false;

            AdMSc.HideCustomBanner();
        }
        else
        {
            AdMSc.ShowCustomBanner();
        }
    }
    /// <summary>
    /// Also reached from PrezentButtonOn, so it locks buttons itself.
    /// </summary>
    void StartPresentDialogDraw()
    {
        AdMSc.HideCustomBanner();

        ButtonLock = true;
        // Position in the five-video cycle; e.g. MovieMitaCt 7 gives 2, so the text below says 5-2
        // = 3 more videos.
        int dougacount = PDataMSc.GameData.MovieMitaCt % 5;
        //プレゼントダイアログ表示
        if (dougacount == 0 && PDataMSc.GameData.MovieMitaCt != 0)
        {
            // A nonzero multiple of 5 means the next video earns the special bonus granted in
            // Update.
            var obj = Instantiate(PreSpDougaDialogObj, DialogCanvasObj.transform);

            var script = obj.GetComponent<PopupScript>();
            script.SetButtonCallBack(DougaDialogCallBack);
        }
        else
        {
            var obj = Instantiate(PreDougaDialogObj, DialogCanvasObj.transform);

            var script = obj.GetComponent<PopupScript>();
            script.SetButtonCallBack(DougaDialogCallBack);
            //説明文
            string Setsumei = "さらに！あと<color=#FF0000> " + (5 - dougacount) + " </color>回動画を見ると、スペシャルボーナスが手に入るかも！？”<line-height=60>\nって書いてある。</line-height>\nどうする……？";
            script.SetSetumei(Setsumei, 26);
        }
        // The present button stays hidden until the dialog is declined or the video fails, when a
        // callback shows it again.
        PrezentObj.SetActive(false);
    }
    //動画ダイアログコールバック関数
    void DougaDialogCallBack(int kind)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);

        // kind 1 asks for the video; any other kind declines, unlocks, shows the present button
        // again and continues the chain.
        if (kind == 1)
        {
            // DebugDougaFlg skips the ad and raises both flags, so Update grants the reward on the
            // next frame.
            if (SingletonMonoBehaviour<GameManagerScript>.Instance.DebugDougaFlg == true)
            {
                PDataMSc.DougaClose = true;
                PDataMSc.DougaOK = true;
            }
            else
            {
                //通信チェック
                if (SingletonMonoBehaviour<GameManagerScript>.Instance.CheckNetwork())
                {
                    //動画準備チェック
                    if (AdMSc.CheckMoviewJyunbi())
                    {
                        // Sound is muted before the video and restored in Update once DougaClose
                        // is raised.
                        SingletonMonoBehaviour<SoundManager>.Instance.SoundMute(true);
                        DougaOn_Flg = true;
                        AdMSc.MovieRewardPlay();
                    }
                    else
                    {
                        DougaNGDialog();
                    }
                }
                else
                {
                    DougaNGDialog();
                }
            }
        }
        else
        {
            ButtonLock = false;
            PrezentObj.SetActive(true);
            ShowDialog();
        }
    }
    //レビュー用コールバック関数
    void ReviewCallBack(int kind)
    {
        // kind 0 opens the store review page for iOS or Android and stores ReviewCt -1; kind 1
        // also stores -1; any other kind stores 10. The value is saved before the next dialog
        // opens.
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);

        ButtonLock = false;
        if (kind == 0)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                string url;
                // Deb_KoukokuFlg chooses between two store addresses.
                if (SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_KoukokuFlg == true)
                {
                    url = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APP_ID_1&pageNumber=0&sortOrdering=2&mt=8";
                }
                else
                {
                    url = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APP_ID_2&pageNumber=0&sortOrdering=2&mt=8";
                }

                Application.OpenURL(url);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_KoukokuFlg == true)
                {
                    Application.OpenURL("market://details?id=com.raltedex.silhouettegirl2");
                }
                else
                {
                    Application.OpenURL("market://details?id=com.raltedex.mproject");
                }
            }
            
            // On other platforms the answer is still recorded even though no page opens.
            PDataMSc.GameData.ReviewCt = -1;
        }
        else if(kind == 1)
        {
            PDataMSc.GameData.ReviewCt = -1;
        }
        else
        {
            // Any value other than 0 keeps Start from asking on this screen; -1 also stops Update
            // from resetting it to 0.
            PDataMSc.GameData.ReviewCt = 10;
        }
        PDataMSc.SaveData();

        ShowDialog();
    }
    //ドロップアイテム用コールバック関数
    public void DropItemDialogCallBack(int kind)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);

        // Unlocks and moves the chain on to the next queued dialog.
        ButtonLock = false;

        ShowDialog();
    }
    //新エリア用コールバック関数
    public void NewAreaDialogCallBack(int kind)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);

        // Shared by the new-area, story-clear and all-clear popups.
        ButtonLock = false;
        ShowDialog();
    }
    //遊び方用コールバック関数
    public void AsobikataCallBack(bool flg)
    {
        // Does not call ShowDialog, so the how-to dialog ends with only the unlock and the banner.
        ButtonLock = false;
        AdMSc.ShowCustomBanner();
    }
    //チケット所持数の描画処理
    public void DrawTicket()
    {
        // ShopManagerScript's DrawTicketNum also reaches a method of this name through SendMessage
        // on its ManagerObj.
        TicketText.text = string.Format("{0:#,##0}", PDataMSc.GameData.Ticket);
    }
    //ランキングの描画処理
    void RankingView()
    {
        // A Ranking of 0 hides the rank display.
        if(PDataMSc.GameData.Ranking == 0)
        {
            RankingObj.SetActive(false);
        }
        else
        {
            RankingObj.SetActive(true);
            RankingText.text = string.Format("{0:#,##0}", PDataMSc.GameData.Ranking);
        }
    }
    /// <summary>
    /// Updates the saved StageClearNo and opens the story for stages newly cleared this run;
    /// returns true only when the story was opened.
    /// </summary>
    bool StageClearTextView()
    {
        bool StoryClearFlg = false;
        // SelectArea 40 and above never plays a story; only the saved progress moves forward, with
        // KonkaiClearStageNo 180 stored as 179.
        if(PDataMSc.SelectArea >= 40)
        {
            //保存状態の方が小さかったら最新に更新
            if (PDataMSc.GameData.StageClearNo < PDataMSc.KonkaiClearStageNo + 1)
            {
                if (PDataMSc.KonkaiClearStageNo == 180)
                {
                    PDataMSc.GameData.StageClearNo = PDataMSc.KonkaiClearStageNo - 1;
                }
                else
                {
                    //保存データの更新
                    PDataMSc.GameData.StageClearNo = PDataMSc.KonkaiClearStageNo;
                }
            }
            return false;
        }

        //保存されているステージ番号
        StageClearStartNo = PDataMSc.GameData.StageClearNo + 1;
        //今回クリアしたステージ番号
        StageClearEndNo = PDataMSc.KonkaiClearStageNo + 1;

        // When progress moved, both ends are capped at 121; e.g. saved 125 and cleared 130 give
        // 126 and 131, both capped to 121, so the range is empty and no story plays.
        if(StageClearEndNo - StageClearStartNo > 0)
        {
            if (StageClearEndNo >= 121)
            {
                StageClearEndNo = 121;
            }
            if (StageClearStartNo >= 121)
            {
                StageClearStartNo = 121;
            }
        }

        // Example: saved 4 and cleared 6 give StageClearStartNo 5 and StageClearEndNo 7, so the
        // analytics event is sent and the story receives 5 and 7.
        if (StageClearEndNo > StageClearStartNo )
        {
            string customEventName = "StageClear";
            var properties = new Dictionary<string, object> { { "StageClearEndNo", StageClearEndNo } };
            Analytics.CustomEvent(customEventName, properties);

            Debug.Log("ストーリー表示 StageClearNo = " + StageClearStartNo + ", EndNo = " + StageClearEndNo);

            GameObject obj = Instantiate(PreStoryObj, DialogCanvasObj.transform);

            StageStartStoryScript script = obj.GetComponent<StageStartStoryScript>();
            // This GameObject is passed along with the range.
            script.SetStoryData(StageClearStartNo, StageClearEndNo, gameObject, false);
            //バナー削除
            AdMSc.HideCustomBanner();

            StoryClearFlg = true;
        }

        //保存データの更新
        if (PDataMSc.GameData.StageClearNo < StageClearEndNo)
        {
            // The test uses the one-based end, but the raw KonkaiClearStageNo is what gets stored.
            PDataMSc.GameData.StageClearNo = PDataMSc.KonkaiClearStageNo;
        }

        return StoryClearFlg;
    }

    public void ItemViewBackButtonOn(int tuto)
    {
        MainUIObj.SetActive(true);
        ItemVSc.gameObject.SetActive(false);
        
        // Only tuto 2 resumes the dialog chain on return.
        if(tuto == 2)
        {
            ShowDialog();
        }
    }
    public void ShopBackButtonOn()
    {
        // Reached from the shop's back button through SendMessage; unlike the item view, it always
        // resumes the dialog chain.
        MainUIObj.SetActive(true);
        ShopMSc.gameObject.SetActive(false);
        ShowDialog();
    }
    //Network通信エラーダイアログ
    void DougaNGDialog()
    {
        // Used when the network or the video is unavailable and when a video closes without
        // DougaOK; buttons stay locked until DougaNGDialogCallBack.
        ButtonLock = true;
        Debug.Log("動画NGダイアログ表示");

        AdMSc.HideCustomBanner();

        var obj = Instantiate(PreMini1ButtonDialog, DialogCanvasObj.transform);

        var script = obj.GetComponent<PopupScript>();
        script.SetButtonCallBack(DougaNGDialogCallBack);

        script.SetTitle("通信異常");
        script.SetSetumei("通信に異常がありました。\n通信状態を確認して下さい。", 32);
    }
    //Network通信エラーコールバック
    void DougaNGDialogCallBack(int kind)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);
        // The present button is shown again so the player can retry the video.
        PrezentObj.SetActive(true);

        // ShowDialog locks again if it opens the next dialog.
        ButtonLock = false;
        ShowDialog();
    }



    public void AreaButtonOn()
    {
        // Screen buttons return early while locked; those that leave the scene lock it so a second
        // tap cannot start another load.
        if (CheckButton())
        {
            return;
        }
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);
        ButtonLock = true;
        StartCoroutine(ChangeGameGamen("AreaSelectScene"));
    }

    public void ShopButtonOn()
    {
        if (CheckButton())
        {
            return;
        }
        // No lock here: the main UI is hidden instead, and ShopBackButtonOn restores it.
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);
        //バナー削除
        AdMSc.HideCustomBanner();
        MainUIObj.SetActive(false);
        ShopMSc.gameObject.SetActive(true);
        ShopMSc.ReDrawBuyObj();
    }

    public void ItemButtonOn()
    {
        if (CheckButton())
        {
            return;
        }
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);
        //バナー削除
        AdMSc.HideCustomBanner();

        PDataMSc.ClearNewBade(NewItemImageObj);

        MainUIObj.SetActive(false);
        ItemVSc.gameObject.SetActive(true);
        // NotOsusumeFlg chooses which tab the item view opens on.
        if(PDataMSc.GameData.NotOsusumeFlg)
        {
            ItemVSc.ChangeTab(EN_ITEM_TAB.S5);
        }
        else
        {
            ItemVSc.ChangeTab(EN_ITEM_TAB.OSUSUME);
        }
    }

    public void PrezentButtonOn()
    {
        if (CheckButton())
        {
            return;
        }
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);

        StartPresentDialogDraw();
    }

    public void AsobikataButtonOn()
    {
        Debug.Log("Helpボタン");
        if (CheckButton())
        {
            return;
        }
        // Stays locked until AsobikataCallBack runs.
        ButtonLock = true;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);

        AdMSc.HideCustomBanner();

        var obj = Instantiate(PreHowToDialog, DialogCanvasObj.transform);

        var script = obj.GetComponent<AsobikataScript>();
        script.SetCallBackFunc(AsobikataCallBack);
    }

    public void SpecialButtonOn()
    {
        if (CheckButton())
        {
            return;
        }
        // Opens the developer page on iOS or Android; other platforms do nothing after the sound.
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);

        //Iphone用
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("https://itunes.apple.com/jp/developer/telvevex-do/idYOUR_DEVELOPER_ID");
        }
        //Android用
        else if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("https://play.google.com/store/apps/developer?id=raltedex&hl=ja");
        }
    }

    public void RetryButtonOn()
    {
        if (CheckButton())
        {
            return;
        }
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);
        // Locked before the coroutine so repeated taps cannot start a second load.
        ButtonLock = true;

        StartCoroutine(ChangeGameGamen("BattleScene"));
    }

    public void NewAreaButtonOn()
    {
        if (CheckButton())
        {
            return;
        }
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);
        ButtonLock = true;

        StartCoroutine(ChangeGameGamen("AreaSelectScene"));
    }

    //画面遷移、アニメ処理前
    private void FadeOutEnd(int ti)
    {
        //押せるように戻す
        ButtonLock = false;
        //オブジェを消す
        FadeSc.gameObject.SetActive(false);
    }

    //非同期でロード ステージ用
    private IEnumerator ChangeGameGamen(string scene_name)
    {
        // Restores the saved mute state, starts the fade to black, frees unused assets and forces
        // garbage collection, then loads the scene with activation held back.
        SingletonMonoBehaviour<SoundManager>.Instance.SoundMute(SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.SoundMute);
        //バナー削除
        AdMSc.HideCustomBanner();
        FadeSc.gameObject.SetActive(true);
        FadeSc.FadeBlack(FadeBlackCallBack);

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();

        // 非同期でロード
        Async = SceneManager.LoadSceneAsync(scene_name);
        // ロードが終わっても、シーンに移行しない。
        Async.allowSceneActivation = false;

        // With activation held, Unity reports progress up to 0.9, so the loop waits, about one
        // frame per check, until just below it.
        while (Async.progress < 0.899f)
        {
            yield return new WaitForSeconds(0f);
        }


        // Only now does the loaded scene replace this one.
        Async.allowSceneActivation = true;
    }

    /// <summary>
    /// The fade-to-black end needs no action because the scene switch is driven by the load loop.
    /// </summary>
    private void FadeBlackCallBack(int fout)
    {
    }

}
