/*
 * Runs the area selection screen. After a fade-in, it unlocks the buttons and shows the custom
 * banner through AdManager. Opening the shop or item view hides the main UI and the banner, and
 * the matching back handlers restore both. ButtonLock is the only guard for the buttons: it stays
 * true while fading, while a sub-screen is open or a scene change is under way, so further taps
 * are ignored. Choosing an area saves it and loads BattleScene; the title and battle paths both go
 * through ChangeGameGamen, which fades to black and loads the scene asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

/////////////////////////////////////////////////
//  ・エリア選択画面
//
//
/////////////////////////////////////////////////
public class AreaSelectManagerScript : MonoBehaviour
{
    private AsyncOperation Async;       // シーン遷移管理
    public FadeCanvasScript FadeSc;     //フェード管理

    /// <summary>
    /// True means buttons are blocked. Awake sets it to true; FadeOutEnd and the two back handlers
    /// clear it.
    /// </summary>
    private bool ButtonLock;               //ボタンロック管理

    public TextMeshProUGUI TicketText;          //プレイヤーの所持ジェム

    private AdManager AdMSc;
    private PlayerDataManagerScript PDataMSc;

    public AreaScrollManager AreaSMSc;  //エリアリストスクロール管理マネージャー

    public GameObject MainUIObj;        //エリア選択画面

    public ItemViewScript ItemVSc;      //アイテム画面管理
    public ShopManagerScript ShopMSc;   //タンク購入画面

    [SerializeField]
    private GameObject PreMini1ButtonDialog;        //タンク購入のやつ
    [SerializeField]
    private GameObject DialogCanvasObj;             //広告のダイアログ

    public AreaScrollManager AreaScrollMSc;
    // Use this for initialization

    void Awake()
    {
        PDataMSc = SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;

        ButtonLock = true;
        AdMSc = SingletonMonoBehaviour<AdManager>.Instance;
    }



    private void Start()
    {
        // Purchasing is initialised each time this scene starts, before the shop can be opened.
        SingletonMonoBehaviour<Purchaser>.Instance.PurchaserInit();

        ItemVSc.gameObject.SetActive(false);

        //ジェムの表示
        DrawTicket();

        //フェードイン表示
        FadeSc.gameObject.SetActive(true);

        StartCoroutine(WaitFadeOut());
    }

    IEnumerator WaitFadeOut()
    {
        // Waits 0.9 s, then fades out with FadeOutEnd as the callback, which unlocks the buttons.
        yield return new WaitForSeconds(0.9f);
        FadeSc.FadeOut(FadeOutEnd);
    }


    //ジェム　テキスト書き換え
    public void DrawTicket()
    {
        // The value gets thousands separators: 12345 shows as 12,345, and 0 shows as 0.
        TicketText.text = string.Format("{0:#,##0}", PDataMSc.GameData.Ticket);
    }

    // ボタン押してもいいか
    private bool CheckButton()
    {
        // Returns true while locked, so callers return early when it is true.
        return ButtonLock;
    }

    //ショップ開く
    public void ShopButtonOn()
    {
        if (CheckButton())
        {
            return;
        }

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);

        ShopMSc.gameObject.SetActive(true);
        ShopMSc.ReDrawBuyObj();
        MainUIObj.SetActive(false);
        // Stays locked until ShopBackButtonOn clears it.
        ButtonLock = true;

        AdMSc.HideCustomBanner();
    }

    // プレイヤー情報に行く
    public void ItemButtonOn()
    {
        if (CheckButton())
        {
            return;
        }

        ButtonLock = true;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);
        MainUIObj.SetActive(false);
        ItemVSc.gameObject.SetActive(true);
        // NotOsusumeFlg selects the S5 tab; otherwise the OSUSUME tab opens.
        if (PDataMSc.GameData.NotOsusumeFlg)
        {
            ItemVSc.ChangeTab(EN_ITEM_TAB.S5);
        }
        else
        {
            ItemVSc.ChangeTab(EN_ITEM_TAB.OSUSUME);
        }

        AdMSc.HideCustomBanner();
    }



    //ホームボタンに戻る
    public void BackButtonOn()
    {
        if (CheckButton())
        {
            return;
        }

        ButtonLock = true;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);

		PDataMSc.ZenmenKoukouFlg = true;
		StartCoroutine (ChangeGameGamen ("TitleScene"));


    }

    //プレイヤー情報画面から戻る
    public void ItemViewBackButtonOn(int tuto)
    {
        // This handler skips the ButtonLock check because it is the path that unlocks the buttons
        // after the item view.
        MainUIObj.SetActive(true);
        ItemVSc.gameObject.SetActive(false);
        AreaSMSc.ReDraw();

        AdMSc.ShowCustomBanner();
        ButtonLock = false;

    }

    //ショップ画面から戻る
    public void ShopBackButtonOn()
    {
        MainUIObj.SetActive(true);
        ShopMSc.gameObject.SetActive(false);
        AreaSMSc.ReDraw();
        AdMSc.ShowCustomBanner();
        ButtonLock = false;
       
    }


    //バトルシーンへ
    public void BattleStart(int area_no)
    {


        if (CheckButton())
        {
            return;
        }
        ButtonLock = true;

        // The area is stored for this run and saved as the last selected area before the scene
        // changes.
        PDataMSc.SelectArea = area_no;
        PDataMSc.GameData.ZenkaiSelectAreaNo = area_no;
        PDataMSc.SaveData ();
		
		StartCoroutine (ChangeGameGamen ("BattleScene"));


    }

    void FadeOutEnd(int ti)
    {
        ButtonLock = false;

        FadeSc.gameObject.SetActive(false);
        AdMSc.ShowCustomBanner();
    }

    // ゲーム画面切り替え
    IEnumerator ChangeGameGamen(string scene_name)
    {
        // The banner is hidden before the fade so it does not stay over the next scene.
        AdMSc.HideCustomBanner();

        FadeSc.gameObject.SetActive(true);
        FadeSc.FadeBlack(FadeBlackCallBack);

		// Unused assets are freed and the garbage collector runs twice around the finalizer wait
		// before loading. The second pass reclaims objects released by finalizers.
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
		System.GC.WaitForPendingFinalizers ();
		System.GC.Collect ();


        Async = SceneManager.LoadSceneAsync(scene_name);
        // With activation held back, Unity stops loading progress at 0.9. The loop checks progress
        // once per yield until then and then allows the scene to activate.
        Async.allowSceneActivation = false;

        while (Async.progress < 0.899f)
        {
            yield return new WaitForSeconds(0);
        }
        Async.allowSceneActivation = true;
    }


    void FadeBlackCallBack(int fout)
    {
        
    }

}
