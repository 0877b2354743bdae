/*
 * Runs the title screen. It fades in, applies the saved mute setting, starts the main music and
 * may show a one-off interstitial ad, then routes taps to the leaderboard, share, store page,
 * settings and game start. ButtonLock gates the tap handlers: it is set at start, released when
 * the fade-in ends, and set again when the menu, the present dialog or a scene change begins.
 * Starting the game fades to black and loads the next scene, activating it only once loading is
 * nearly done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class TitleManagerScript : MonoBehaviour {

	//=======================  変数 =======================
	//
	private AdManager AdManagerSc;
	[ HideInInspector]	//インスペクターで非表示
	public bool ButtonLock;
	AsyncOperation Async;		// シーン遷移で必要になります。


	public FadeCanvasScript FadeSc;
	public GameObject DialogCanvasObj;
	public GameObject PreOKDialog;

	public GameObject PreSettingDialog;
	public GameObject PreSettingDialog2Obj;

	//シーンに配置したリーダーボードボタン
	[ SerializeField]
	private GameObject RankingObj;

	[ SerializeField]
	private GameObject MenuObj;

	//アタンションアニメ終了
	private bool StartAnimeEndFlg;

	//=======================  関数 =======================
	//
	//-------
	// Use this for initialization
	private void Start () {

		Application.targetFrameRate = 30;
		FadeSc.gameObject.SetActive( true );
		FadeSc.FadeOut( FadeOutEnd );

		//サウンドのON/OFF
		SetSoundData( SingletonMonoBehaviour< PlayerDataManagerScript>.Instance.GameData.SoundMute );

		//サウンド
		SingletonMonoBehaviour< SoundManager>.Instance.PlayBGM( EN_BGM_KIND.BGM_MAIN );

		// Taps are ignored until FadeOutEnd runs at the end of the fade-in.
		ButtonLock = true;

		AdManagerSc = GameObject.Find( "AdManager" ).GetComponent< AdManager>();
		//全面広告表示
		if( SingletonMonoBehaviour< PlayerDataManagerScript>.Instance.ZenmenKoukouFlg ) {

			StartCoroutine( ShowInt() );
			// Clearing the flag right after starting the coroutine shows the interstitial once
			// each time the flag is set, not on every return to the title.
			SingletonMonoBehaviour< PlayerDataManagerScript>.Instance.ZenmenKoukouFlg = false;
		}

		//リーダーボードボタンを消す
		if( Application.platform == RuntimePlatform.Android ) {
			RankingObj.SetActive( false );
		}
	}

	//------
	private void FadeOutEnd( int ti ) {

		ButtonLock = false;

		FadeSc.gameObject.SetActive( false );
	}

	//-------
	//サウンドのON/OFF
	private void SetSoundData( bool mflg, bool saveflg = false ) {

		// Mute is applied at once, but it is written to the saved game data only when saveflg is
		// true, which Start leaves false.
		SingletonMonoBehaviour< SoundManager>.Instance.SoundMute( mflg );

		if( saveflg ) {
			SingletonMonoBehaviour< PlayerDataManagerScript>.Instance.GameData.SoundMute = mflg;
			SingletonMonoBehaviour< PlayerDataManagerScript>.Instance.SaveData();
		}

	}


	//-------+
	private IEnumerator ShowInt() {

		//ちょっと遅らせて
		yield return new WaitForSeconds( 0.1f );

		//全面広告表示
		ShowInterstitial();
	}

	private void ShowInterstitial() {

		Debug.Log( "全面広告表示" );

		// When the interstitial fails, the banner is shown instead, if one was made.
		if (AdManagerSc.ShowInterstitial() == false)
        {
			Debug.Log( "全面広告 失敗で、 showBanner" );

			if( AdManagerSc.CheckBanner() == true ) {

				//失敗の場合、Banner広告表示
				AdManagerSc.ShowBanner();
			}
		}
	}

	//-----------
	//ボタン操作出来るか
	private bool CheckButton() {

		// Returns true while input is locked; callers bail out on true.
		return ButtonLock;
	}

	//-----------
	public void ViewLeaderButton() {

		if( CheckButton() ) {
			return;
		}

		Debug.Log( "ViewLeaderButton" );
		SingletonMonoBehaviour< SoundManager>.Instance.PlaySE( EN_SE_SYSTEM.SE_PIKO_OK );

		// When GameCenterOn is false, an OK popup with an error message is shown instead, and its
		// callback only plays a sound.
		if( SingletonMonoBehaviour< GameManagerScript>.Instance.GameCenterOn ) {

			//リーダーボード
			SingletonMonoBehaviour< GameManagerScript>.Instance.ViewRank();

		}
		else {

			//エラーメッセージ
			GameObject obj = Instantiate ( PreOKDialog, DialogCanvasObj.transform );
			PopupScript pSc = obj.GetComponent< PopupScript>();
			pSc.SetButtonCallBack( OKDialogCallBack );
			pSc.SetSetumei( "GameCenterへ\nログインして下さい。", 34.0f );
			pSc.SetTitle( "エラー" );

		}
	}

	//-----------
	//シェア
	public void SharButtonOn() {

		if( CheckButton() ) {
			return;
		}

		SingletonMonoBehaviour< ShareManagerScript>.Instance.ShareTitle();

	}

	//-----------
	//スペシャルサイト
	public void SpecialButtonOn() {

		if( CheckButton() ) {
			return;
		}
		Debug.Log( "スペシャル" );

		SingletonMonoBehaviour< SoundManager>.Instance.PlaySE( EN_SE_SYSTEM.SE_PIKO_OK );

		if( Application.platform == RuntimePlatform.IPhonePlayer ) {

			//ブラウザーを起動
			Application.OpenURL( "https://itunes.apple.com/jp/developer/example-studio/id000000000" );

		}
		else if( Application.platform == RuntimePlatform.Android ) {

			//ブラウザーを起動
			Application.OpenURL( "https://play.google.com/store/apps/developer?id=Example Studio&hl=ja" );

		}

	}

	//------
	//設定パネルへ
	public void MenuView() {

		if( CheckButton() ) {
			return;
		}
		SingletonMonoBehaviour< SoundManager>.Instance.PlaySE( EN_SE_SYSTEM.SE_PIKO_OK );
		// The lock is taken before the dialog opens, so taps behind it are ignored.
		ButtonLock = true;

		// The first settings dialog is used only when there is no error flag on a non-Android
		// platform; an error or Android gets the second one.
		if( SingletonMonoBehaviour< GameManagerScript>.Instance.RakutenErrFlg == false && Application.platform != RuntimePlatform.Android ) {

			Instantiate ( PreSettingDialog, DialogCanvasObj.transform );
		}
		else {
			//エラーあり、またはAndroid
			Instantiate ( PreSettingDialog2Obj, DialogCanvasObj.transform );
		}
	}

	//-----------
	public void TwitterPresentDialog() {

		// Unlike the other handlers, this one does not check the lock; it locks until
		// PresentCallBack releases it from the popup's button.
		ButtonLock = true;

		GameObject obj = Instantiate ( PreOKDialog, DialogCanvasObj.transform );
		PopupScript pSc = obj.GetComponent< PopupScript>();
		pSc.SetButtonCallBack( PresentCallBack );
	}

	private void PresentCallBack( int kind ) {
		SingletonMonoBehaviour< SoundManager>.Instance.PlaySE( EN_SE_SYSTEM.SE_PIKO_OK );

		ButtonLock = false;
	}

	//------------
	private void OKDialogCallBack( int kind ) {
		SingletonMonoBehaviour< SoundManager>.Instance.PlaySE( EN_SE_SYSTEM.SE_PIKO_OK );
	}

	//------------
	//スタートボタン表示
	public void TouchGamen() {

		if( CheckButton() ) {
			return;
		}

		// SelectArea is reset on both routes. TutorialSt 0 goes straight to BattleScene, and any
		// other value goes to AreaSelectScene.
		SingletonMonoBehaviour< PlayerDataManagerScript>.Instance.SelectArea = 0;

		ButtonLock = true;

		SingletonMonoBehaviour< SoundManager>.Instance.PlaySE( EN_SE_SYSTEM.SE_PIKO_OK );

		if( SingletonMonoBehaviour< PlayerDataManagerScript>.Instance.GameData.TutorialSt == 0 ) {

			SingletonMonoBehaviour< PlayerDataManagerScript>.Instance.SelectArea = 0;
			//ゲーム画面へ
			StartCoroutine( ChangeGameGamen( "BattleScene" ) );
		}
		else {
			StartCoroutine( ChangeGameGamen( "AreaSelectScene" ) );
		}

	}

	//ゲーム画面へ
	private IEnumerator ChangeGameGamen( string scene_name ) {

		//フェードアウト
		FadeSc.gameObject.SetActive( true );
		// FadeBlackCallBack is empty, so loading runs alongside the fade rather than after it.
		FadeSc.FadeBlack( FadeBlackCallBack );

		//画面遷移時の変な動作軽減
		Resources.UnloadUnusedAssets();
		// Collecting, waiting for finalizers, then collecting again also reclaims objects released
		// by finalizers before the next scene loads.
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();

		//非同期でロードの開始
		Async = SceneManager.LoadSceneAsync( scene_name );

		// Holding activation keeps the new scene from replacing this one until the loop below
		// releases it.
		Async.allowSceneActivation = false;

		//ロードが完了するまで待機
		while( Async.progress < 0.899f ) {

			yield return new WaitForSeconds( 0.0f );
		}
		// With activation held, Unity's reported progress stops at 0.9, so the loop waits for just
		// under that value before letting the scene switch in.
		Async.allowSceneActivation = true;

	}

	//------
	private void FadeBlackCallBack( int fout ) {

	}

}
