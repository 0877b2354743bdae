/*
 * Runs all ads for the game as one object that survives scene loads. It drives a Google Mobile Ads
 * top banner and interstitial, and a custom-size banner and rewarded movie through AdfurikunSc and
 * AdfuriMovieU. Each banner and interstitial load or show path first reads
 * PDataMSc.GameData.KoukokuSakujyoFlg and returns without an ad when it is set. Start requests the
 * first interstitial and ShowInterstitial displays it once loaded. The event handlers reload it
 * after a close, a failure or leaving the app, resume BGM paused on opening, and re-show the
 * banner. MovieRewardPlay starts a reward movie, and MovieRewardCallback turns its statuses into
 * the DougaOK, DougaClose and KoukokuWaitFlg flags on PDataMSc.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api; //Admob
using System;

/// <summary>
/// Other scripts reach this through SingletonMonoBehaviour Instance, and Awake keeps only the
/// object that Instance resolves to.
/// </summary>
public class AdManager : SingletonMonoBehaviour<AdManager>
{
    //admob ID
    public string Android_Banner;
    public string Android_Interstitial;
    public string Android_CustomBanner;
    public string Android_CustomBanner_Adfuri;

    public string ios_Banner;
    public string ios_Interstitial;
    public string ios_CustomBanner;
    public string ios_CustomBanner_Adfuri;


    /*----------------------admob scriptObject------------------------*/
    private InterstitialAd interstitial;
    private AdRequest request;
    private BannerView bannerView;
    /// <summary>
    /// The close, failure and leave handlers set this, so the next RequestInterstitial destroys the
    /// old interstitial before creating another. RequestInterstitial clears it again at its end.
    /// </summary>
    private bool is_close_interstitial = false;
    private BannerView custom_bannerView;

    /// <summary>
    /// AddTestDevice adds these IDs to every interstitial request.
    /// </summary>
    public string[] TestDeviceID;

    /*----------------------------------------------------------------*/

    [HideInInspector]
    public bool InitAdmobZenmenFlg = false;     //admob 全面広告を起動したか
    [HideInInspector]
    public bool KakinDialogFlg;         //課金のダイアログが出てる

    /*----------------------adfuriku scriptObject------------------------*/
    public AdfurikunUtility AdfurikunSc;

    /// <summary>
    /// Update hands this object to AdfuriMovieU as its callback source, and AdfuriMoviewJyunbi
    /// restarts AdfuriMovieU when no movie is ready.
    /// </summary>
    public AdfurikunMovieRewardUtility AdfuriMovieU;

    /// <summary>
    /// This stays false until Update has registered this object with AdfuriMovieU. Clearing it
    /// makes the registration run again on the next frame.
    /// </summary>
    private bool InitMovieFlg;
    /// <summary>
    /// This is true from MovieRewardPlay until a status that ends the play reaches
    /// MovieRewardCallback. Callbacks that arrive while it is false are ignored.
    /// </summary>
    private bool DougaStartFlg;

    private PlayerDataManagerScript PDataMSc;
    /// <summary>
    /// HandleOnAdOpening sets this when it pauses BGM. The close or leave handler resumes BGM only
    /// when it is set, so BGM resumes once per opening.
    /// </summary>
    private bool BGMPauseFlg;

    private GameObject AdfuriResultObj;

    /// <summary>
    /// Tracks whether the custom banner should be visible, so repeated show or hide calls do
    /// nothing.
    /// </summary>
    private bool CustomBannerFlg;
    /// <summary>
    /// Stays false until ReadCustomBanner has created the ad. Before that, ShowCustomBanner creates
    /// the ad; afterwards it only re-shows ad 0.
    /// </summary>
    private bool CustomBannerFirstFlg;

    // Use this for initialization
    void Awake()
    {
        //すでにアプリマネージャーが存在してたら、自身を消す。
        if (this != SingletonMonoBehaviour<AdManager>.Instance)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this);


        CustomBannerFlg = false;        //カスタムバナー 表示してるか
        KakinDialogFlg = false;         //課金のダイアログが出ているか
    }

    void Start()
    {
        InitAdmobZenmenFlg = false;     //全面admob広告が起動したか
        DougaStartFlg = false;
        BGMPauseFlg = false;
        is_close_interstitial = false;


        InitMovieFlg = false;

        CustomBannerFirstFlg = false;
        // PDataMSc must be set before RequestInterstitial runs, because RequestInterstitial reads
        // it without a null check.
        if (PDataMSc == null)
        {
            PDataMSc = SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;
        }



        // Starts loading early so ShowInterstitial can find an interstitial ready later.
        RequestInterstitial();               //admob 全面広告準備
    }
    private void Update()
    {
        // This runs again after each InitMovieFlg reset, so a restart in AdfuriMoviewJyunbi is
        // followed by re-registration on the next frame.
        if (!InitMovieFlg)
        {
            AdfuriMovieU.setMovieRewardSrcObject(this.gameObject);
            InitMovieFlg = true;
        }
    }

    /*************

    admob 関連

    ************/

    //admob ランダムIDを取れるようにする。
    void AddTestDevice(AdRequest request)
    {
        request.TestDevices.Add("SIMULATOR");      // Simulator.

        // Entries are added in array order after the simulator entry. An empty array adds only the
        // simulator.
        for (int i = 0; i < TestDeviceID.Length; i++)
        {
            request.TestDevices.Add(TestDeviceID[i]);
        }

    }



    // カスタムバナー 1枚目の読み込み
    private void ReadCustomBanner(bool viewflg)
    {
        string Cpid = Android_CustomBanner_Adfuri;

        if (PDataMSc == null)
        {
            PDataMSc = SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;
        }

        if (PDataMSc.GameData.KoukokuSakujyoFlg)
        {
            return;
        }

        //dpi
        float dpig = 1f;
        // Converts pixels to units where 160 dpi counts as 1. At 480 dpi dpig is 3, so a 1080 px
        // wide screen gives a ScreenWidth of 360.
        dpig = Screen.dpi / 160f;

        //バナー領域
        float ScreenWidth = (float)Screen.width / dpig;
        float ScreenHeight = (float)Screen.height / dpig;
        

        float Width = 320f;
        float Height = 568f;

        float xpos = 0;
        float ypos = 0;

        // The banner takes the full screen width, at least 300. Its height keeps a 300:250 ratio
        // with a floor of 250: a width of 360 gives 300, and a width of 280 is raised to 300 and
        // gives 250.
        Width = ScreenWidth;

        if (Width < 300)
        {
            Width = 300;
        }

        Height = Width * ((float)250 / (float)300);
        if (Height < 250)
        {
            Height = 250;
        }

        xpos = 0;
        // The top edge is 57% of the screen height in the same units; 1920 px at 480 dpi gives
        // 364.8.
        ypos = ScreenHeight * 0.57f;

        // Later calls to showCustomSizeAd and hideCustomSizeAd address this ad as index 0.
        AdfurikunSc.addCustomSizeAd(Cpid, xpos, ypos, Width, Height, AdfurikunBannerAd.AndroidTransition.NONE, viewflg);
    }


    //アドフリ カスタムバナー 表示
    public void ShowCustomBanner()
    {
        if (CustomBannerFlg)
        {
            return;
        }
        //課金書いがある時は表示しない様に
        if (KakinDialogFlg)
        {
            return;
        }

        if (PDataMSc == null)
        {
            PDataMSc = SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;
        }

        if (PDataMSc.GameData.KoukokuSakujyoFlg)
        {
            return;
        }

        // The flag is set before the coroutine runs. If HideCustomBanner runs within the same
        // frame, it clears the flag and the coroutine skips creating the ad.
        CustomBannerFlg = true;

        // The first call creates the ad through a coroutine delayed by one frame; later calls only
        // re-show the existing ad.
        if (!CustomBannerFirstFlg)
        {
            StartCoroutine(StartCoroutineCustomBanner());
        }
        else
        {
            AdfurikunSc.showCustomSizeAd(0);
        }

    }

    IEnumerator StartCoroutineCustomBanner()
    {
        Debug.Log("StartCoroutineCustomBanner");
        yield return null;
        // If the banner was hidden during the waited frame, nothing is created and the next
        // ShowCustomBanner takes the first-time path again.
        if (!CustomBannerFlg)
        {
            CustomBannerFirstFlg = false;
            yield break;
        }

        Debug.Log("ReadCustomBanner");
        ReadCustomBanner(true);
        CustomBannerFirstFlg = true;
    }

    //アドフリ カスタムバナー 非表示
    public void HideCustomBanner()
    {
        if (CustomBannerFlg == false)
        {
            return;
        }

        // The ad is only hidden, not removed, so ShowCustomBanner can show it again without
        // re-creating it.
        AdfurikunSc.hideCustomSizeAd(0);
        CustomBannerFlg = false;
    }



    //admob バナー 初期化
    public void InitBanner()
    {
        // InitBanner must run before ShowBanner, which does nothing while bannerView is null.
        string tmpbid = Android_Banner;


        if (PDataMSc == null)
        {
            PDataMSc = SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;
        }

        if (PDataMSc.GameData.KoukokuSakujyoFlg)
        {
            return;
        }



        bannerView = new BannerView(tmpbid, AdSize.Banner, AdPosition.Top);


        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);

    }

    //admob バナー 表示
    public void ShowBanner()
    {
        // This relies on PDataMSc having been fetched earlier, by Start or InitBanner.
        if (PDataMSc.GameData.KoukokuSakujyoFlg)
        {
            return;
        }
        if (bannerView == null)
        {
            return;
        }
        Debug.Log("バナーつけたよ");
        bannerView.Show();
    }

    //admob バナー 非表示
    public void HideBanner()
    {
        if (bannerView != null)
        {
            // The view is kept, so ShowBanner can display it again.
            bannerView.Hide();
        }
    }

    //admob バナー 破棄
    public void DestroyBanner()
    {
        if (bannerView != null)
        {

            bannerView.Destroy();
            // Setting the field to null makes CheckBanner return false, and InitBanner must run
            // again before the banner can be shown.
            bannerView = null;

        }
    }

    // バナーの建てチェック
    public bool CheckBanner()
    {
        // True from InitBanner until DestroyBanner. It does not say whether the banner is loaded
        // or visible.
        return bannerView!= null;
    }

    //admob 全面広告 準備　　１　←　最初これ呼び出す
    public void RequestInterstitial()
    {
        Debug.LogError("admob インターステーシャルの表示");
        string tmpbid = Android_Interstitial;

        if (PDataMSc.GameData.KoukokuSakujyoFlg)
        {
            return;
        }
		// After a close, failure or leave, the previous interstitial is destroyed before the field
		// is replaced.
		if (is_close_interstitial && interstitial != null) {

				//インスタンスを削除
				interstitial.Destroy ();

		}

        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(tmpbid);

        // Create an empty ad request.
        this.request = new AdRequest.Builder().Build();

        // Adds the simulator entry and every TestDeviceID entry to this request.
        AddTestDevice(request);

        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);

        // Each new instance gets its own handlers, since the previous instance is discarded.
        this.interstitial.OnAdClosed += this.HandleOnAdClosed;
        this.interstitial.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
        this.interstitial.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;
        this.interstitial.OnAdLoaded += this.HandleOnAdLoaded;
        this.interstitial.OnAdOpening += this.HandleOnAdOpening;

		
		// Cleared so the next call does not destroy this fresh instance unless a handler first
		// marks it closed.
		is_close_interstitial = false;


    }

    //admob 全面広告　開始　　２　←　準備できてたら呼ぶ
    public bool ShowInterstitial()
    {
        // Returns true only when an interstitial was loaded and Show was called. On false nothing
        // is shown and KoukokuWaitFlg is left unchanged.
        bool ret = false;

        if (PDataMSc.GameData.KoukokuSakujyoFlg)
        {
            return ret;
        }
        if (interstitial != null && interstitial.IsLoaded())
        {
            // The wait flag is raised before showing and lowered again in HandleOnAdClosed.
            PDataMSc.KoukokuWaitFlg = true;
            interstitial.Show();
            ret = true;
        }
        return ret;
    }




    //admob 全面広告 閉じたよ
    private void HandleOnAdClosed(object sender, EventArgs e)      //全面広告が閉じられた時（全てのオプションは2回目以降の呼び出しで反映されます）
    {
        Debug.Log("全面広告 閉じたよ HandleOnAdClosed");
        // The order is: mark the ad closed, request a replacement (which destroys this one),
        // release the wait flag, then resume BGM and re-show the banner if HandleOnAdOpening
        // paused BGM.
        is_close_interstitial = true;
        RequestInterstitial();
        PDataMSc.KoukokuWaitFlg = false;

        if (BGMPauseFlg)
        {
            Debug.Log("BGM ポーズ解除");
            SingletonMonoBehaviour<SoundManager>.Instance.UnPauseBGM();
            BGMPauseFlg = false;

            if (CheckBanner())
            {
                ShowBanner();
            }
        }

    }

    // 全面広告読み込み失敗した
    private void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)   //広告ネットワークから返された、広告をロードしようとしたリクエストが失敗した時
    {
        Debug.Log("全面広告 動画読み込み失敗 HandleOnAdFailedToLoad");
        // The banner is shown again at once, whether or not a retry follows.
        if (CheckBanner())
        {
            ShowBanner();
        }


		is_close_interstitial = true;

        // A retry happens only while the device reports some network reachability. Offline,
        // nothing reloads until RequestInterstitial is called again.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        { 

            RequestInterstitial();
        }
    }

    //全面広告 離れたよ
    private void HandleOnAdLeavingApplication(object sender, EventArgs e)   //「Home HTTP Intent」 が Ad でクリックされた時
    {
        Debug.Log("全面広告  HandleOnAdLeavingApplication");
        if (CheckBanner()){
            ShowBanner();
        }


		// Marks this instance so the next RequestInterstitial destroys it.
		is_close_interstitial = true;

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {

            RequestInterstitial();        // 次回のために準備

        }


        // Same BGM resume as HandleOnAdClosed. BGMPauseFlg makes sure only one of the two handlers
        // does it.
        if (BGMPauseFlg)
        {
            Debug.Log("BGM ポーズ解除");
            SingletonMonoBehaviour<SoundManager>.Instance.UnPauseBGM();
            BGMPauseFlg = false;

            if (CheckBanner())
            {
                ShowBanner();
            }
        }
    }


    // 全面広告読み込み完了
    private void HandleOnAdLoaded(object sender, EventArgs e)  //広告が読み込みに成功した時
    {
        Debug.Log("全面広告 動画読み込み完了 HandleOnAdLoaded");
    }


    //全面広告開始
    private void HandleOnAdOpening(object sender, EventArgs e)  // 広告を開こうとした時と共に呼び出される
    {
        Debug.Log("全面広告  HandleOnAdOpening");
        // Records the pause so that the following close or leave handler can resume BGM.
        BGMPauseFlg = true;
        SingletonMonoBehaviour<SoundManager>.Instance.PauseBGM();

    }






    /*************
    動画リワード関連


    ************/
    public bool CheckMoviewJyunbi()
    {
        bool ret = false;
        // This also restarts movie loading when no movie is ready, exactly as AdfuriMoviewJyunbi
        // does.
        ret = AdfuriMoviewJyunbi();

        Debug.Log("アドフリの動画状態 ret = " + ret);

        return ret;
    }

    // アドフリ　動画広告用
    public void MovieRewardPlay()
    {
        // The result flags are reset before every attempt, so DougaOK and DougaClose describe only
        // this play. DougaStartFlg is set even if no movie is ready, and then stays set until a
        // callback that ends the play arrives.
        DougaStartFlg = true;
        PDataMSc.DougaOK = false;
        PDataMSc.DougaClose = false;

        // When no movie is ready, nothing plays, KoukokuWaitFlg is not raised and loading
        // restarts.
        if (AdfuriMoviewJyunbi())
        {
            Debug.Log("アドフリの動画開始");
            PDataMSc.KoukokuWaitFlg = true;
            AdfuriMovieU.playMovieReward();
        }


    }

    public bool AdfuriMoviewJyunbi()
    {
        bool ret = AdfuriMovieU.isPreparedMovieReward();

        // Restarts AdfuriMovieU and clears InitMovieFlg so Update registers this object again next
        // frame. The method returns the readiness from before the restart.
        if (!ret)
        {
            Debug.Log("アドフリの動画準備し直し");
            AdfuriMovieU.Start();
            InitMovieFlg = false;
        }
        else
        {
            Debug.Log("アドフリ動画準備 OK");
        }

        return ret;
    }




    public void MovieRewardCallback(ArrayList vars)
    {
        Debug.Log("アドフリ 動画リワードCallBack 受けたよ");
        // vars[0] must hold a boxed int and vars[1] and vars[2] strings; any other types make
        // these casts throw.
        int mStatus = (int)vars[0];
        string mtitle = (string)vars[1];
        string mmessage = (string)vars[2];

        AdfurikunMovieRewardUtility.ADF_MovieStatus state2 = (AdfurikunMovieRewardUtility.ADF_MovieStatus)mStatus;
        Debug.Log("state2 = " + state2);

        // Statuses that arrive without a play started by MovieRewardPlay change no flags.
        if (!DougaStartFlg)
        {
            return;
        }

        // Only FINISH sets DougaOK. NONE, FINISH, ERROR and CLOSE each set DougaClose and end the
        // play, while PLAYING and PLAY_END leave it running.
        switch (mStatus)
        {
            case ((int)AdfurikunMovieRewardUtility.ADF_MovieStatus.NONE):
                Debug.Log(string.Empty + mtitle + ":準備が未完了");
                PDataMSc.DougaClose = true;
                DougaStartFlg = false;
                break;
            case ((int)AdfurikunMovieRewardUtility.ADF_MovieStatus.PLAYING):
                Debug.Log(string.Empty + mtitle + ":準備完了");
                break;

            case ((int)AdfurikunMovieRewardUtility.ADF_MovieStatus.PLAY_END):
                break;

            case ((int)AdfurikunMovieRewardUtility.ADF_MovieStatus.FINISH):
                Debug.Log(string.Empty + mtitle + ":再生完了");
                PDataMSc.DougaOK = true;
                PDataMSc.DougaClose = true;
                DougaStartFlg = false;
                break;

            case ((int)AdfurikunMovieRewardUtility.ADF_MovieStatus.ERROR):
                Debug.Log(string.Empty + mtitle + ":再生失敗");
                PDataMSc.DougaClose = true;
                DougaStartFlg = false;
                break;

            case ((int)AdfurikunMovieRewardUtility.ADF_MovieStatus.CLOSE):
                Debug.Log(string.Empty + mtitle + ":動画を閉じた");
                PDataMSc.DougaClose = true;
                DougaStartFlg = false;

                break;
            default:
                break;
        }
        // 動画が終わったら広告待ちを解除
        if (!DougaStartFlg)
        {
            PDataMSc.KoukokuWaitFlg = false;
        }
    }

    // ネイティブ動画の有無
    bool CheckAdfuriMovieNative()
    {
        bool ret = false;

        Debug.Log("CheckAdfuriMovieNative");
        return ret;
    }




    // iPhoneのバーション判別用
    public static int GetiOSVersion()
    {
        return -1;
    }
}
