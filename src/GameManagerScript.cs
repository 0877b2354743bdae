/*
 * Persistent singleton that starts ranking sign-in, creates the NCMB settings object and opens the
 * banner ad at start, quits on the Android back key, and submits scores to the NCMB "HighScore"
 * class. SendRank creates or updates the player's score record, then counts higher scores to work
 * out the player's rank, storing it in PlayerDataManagerScript's GameData and saving. Rakuten
 * Reward status events set RakutenErrFlg. SendRank reads the player data manager cached in Start,
 * and sign-in only begins in Start, after that cache is set.
 */
using UnityEngine;
using System.Collections;
using NCMB;
using System;
using System.Collections.Generic;

public class GameManagerScript : SingletonMonoBehaviour<GameManagerScript> {
	private PlayerDataManagerScript PDataMSc;
	public bool DebugDougaFlg;		//ローカルで動画も使う場合はテスト用にtrueにしてください
	public bool Deb_KoukokuFlg;		//動画視聴でのお小遣い一回テスト時はtrue
	public bool DebugFlg;			//デバッグする場合はtrue
	public bool Deb_Lv_Flg;
	public int Deb_PlayerLv;
	public bool Deb_Item_Flg;		//アイテムデバッグ有効
	public EN_ITEM_KIND Deb_Item;	//デバッグアイテム
	public int Deb_ItemNum;		//デバッグアイテム数
	public bool Deb_AllItem_Flg;	//アイテム全種類
	public int Deb_AllItem_Num;	//アイテム全種類数
	public bool Deb_Ticket_Flg;	//ダイスチケット
	public int Deb_Ticket_Num;	//ダイスチケット数
	public bool Deb_ClearStageFlg;
	public int Deb_ClearStage;
	public int Deb_TutorialSt;

	[HideInInspector]
	public bool RakutenErrFlg;				//楽天IDエラーが返ってきたらtrueに

	public GameObject NiftySettingObj;
	[HideInInspector]
	public bool GameCenterOn;
	private AdManager AdManagerSc;		//広告スクリプト

	[HideInInspector]
	public bool FadeOnOff;
	public GameObject PreWebViewObj;
	private void Awake(){
		// Any later instance destroys its whole GameObject, so only the first GameManagerScript
		// survives scene loads.
		if (this != SingletonMonoBehaviour<GameManagerScript>.Instance) {
			Destroy (this.gameObject);
			return;
		}
		DontDestroyOnLoad (this);
		// Turns off Unity logger output for the whole app.
		Debug.unityLogger.logEnabled = false;
		RakutenErrFlg = false;
		OnEnable ();
		GameCenterOn = false;
		if (DebugFlg) {
			Debug.LogError ("デバッグモードで出してるよ。絶対本番で出さないこと");
		}
	}
	// Use this for initialization
	void Start ()
	{
		PDataMSc = SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;
		//ランキング登録
		if (CheckNetwork ()) {
			// Sign-in is tried only when the network is reachable; a successful sign-in callback
			// submits a score of 0 through SendRank.
			CheckRankingSignIn ();
		}
		Instantiate (NiftySettingObj);
		AdManagerSc = GameObject.Find ("AdManager").GetComponent<AdManager>();
		AdManagerSc.InitBanner ();
	}
	private void Update(){
		// On Android the back button arrives as Escape and quits the app.
		if (Application.platform == RuntimePlatform.Android && Input.GetKey (KeyCode.Escape)) {
			Application.Quit ();
			return;
		}
	}
	//Android版本取得
	public int GetVersion(){
		// Reads Build.VERSION.SDK_INT through the Java bridge, so this only works on Android.
		AndroidJavaClass clsVersion = new AndroidJavaClass("android.os.Build$VERSION");
		int apiLevel = clsVersion.GetStatic<int> ("SDK_INT");
		return apiLevel;
	}



	//ウェブビューで表示
	private void WaitCheckWebView(){

		WebKoukokuView ();
	}
	//ウェブビューで表示2
	public void WebKoukokuView(){
		Instantiate (PreWebViewObj);
	}

	//*******************メインのシステム***************************
	//ネットワーク判断
	public bool CheckNetwork()
	{
		//ネット接続してなかったら
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return false;
		}
		return true;
	}

	//CheckRanking用
	public void CheckRankingSignIn(){
		iOSRankingUtility.Auth (AuthCallBack);
	}
	/// <summary>
	/// Returns true after starting a new sign-in attempt when not signed in, and false when already
	/// signed in.
	/// </summary>
	bool AuthIfNeeded()
	{
		if( !GameCenterOn )	{
			CheckRankingSignIn ();
			return true ;
		}
		return false ;
	}	//コールバック
	public void AuthCallBack(bool success)
	{
		Debug.Log ("AuthCallBack success = " + success) ;
		if( success )	{
			GameCenterOn = true;
			SendRank (0);
		}else{
			GameCenterOn = false;
		}
	}
	//ランキング画面出す
	public void ViewRank(){
		iOSRankingUtility.ShowLeaderboardUI ();
	}
	//ランキング送る
	public void SendRank(long score){
		PDataMSc.RankUpFlg = false;
		bool SaveFlg = false;
		// First submission: no NCMB object id is stored yet, so a new record is created under a
		// generated name.
		if (string.IsNullOrEmpty (PDataMSc.GameData.RankingID)) {	//最初の登録なら
			//ユーザーネーム生成、ファイルに保存もして重複しないようにする。
			DateTime dt = DateTime.Now;
			// The name is 15 digits of local time (hour in 12-hour "hh" form, down to
			// milliseconds) followed by a random number from 0 to 9999.
			PDataMSc.GameData.RankingName = dt.ToString ("yyMMddhhmmssfff") + UnityEngine.Random.Range(0, 10000);
			NCMBObject obj = new NCMBObject ("HighScore"); //HighScoreclassに保存
			obj ["Name"] = PDataMSc.GameData.RankingName; //"name"フィールドにプレイヤー名を羅列変数
			obj ["Score"] = score; //"score"フィールドに今回のスコアを保存
			//保存
			obj.SaveAsync ((NCMBException e) => {
				if(e != null){
					Debug.Log("エラーobj.ObjectId");
				}else{
					//idをファイルに保存もして重複しないようにする。
					PDataMSc.GameData.RankingID = obj.ObjectId;
					//データの保存
					PDataMSc.SaveData();
				}
			});
			SaveFlg = true;
		}else if(PDataMSc.KonkaiPoint >= PDataMSc.GameData.MaxPoint || PDataMSc.GameData.Ranking == 0){//更新なら	ランキングないも含む
			//更新するためobjectIdを取得
			NCMBObject obj = new NCMBObject("HighScore");
			obj.ObjectId = PDataMSc.GameData.RankingID;	//保存してあるIDから
			obj ["Name"] = PDataMSc.GameData.RankingName; //"name"フィールドにプレイヤー名を羅列変数
			obj ["Score"] = score; //"score"フィールドに今回のスコアを保存
			//保存
			obj.SaveAsync();
			SaveFlg = true;
		}
		//ランキングの持ち順出力
		if (PDataMSc.GameData.Ranking < 20 || SaveFlg) {
			// Runs when a save was made or the stored rank is below 20, including 0. Rank is the
			// count of scores strictly above MaxPoint plus one: 4 higher scores gives rank 5, and
			// tied scores share the better rank.
			NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject> ("HighScore");
			query.WhereGreaterThan ("Score", PDataMSc.GameData.MaxPoint);
			query.CountAsync ((int count, NCMBException e) => {
				if (e == null) {
					//ランキングUPして高ければ
					if (count + 1 < PDataMSc.GameData.BestRankingNum) {
						PDataMSc.RankUpFlg = true;
						PDataMSc.GameData.BestRankingNum = count + 1;
					} else { //UPしてなくてもTOPを削ってたら
						PDataMSc.RankUpFlg = false;
					}
					//ランキング保存
					PDataMSc.GameData.Ranking = count + 1;
					// Marks that a freshly counted rank has been stored.
					PDataMSc.RankingKousin = true;
					//データの保存
					PDataMSc.SaveData();
				}
			});
		}
	}
	//自分のロードができたか確認用
	private void SendRankingCallback(bool result){
	}
	//ソーシャルからランキングIDを呼び出し
	public void GetRankingData(){
	}
	private void OnEnable()
	{
		// OnDisable removes these same handlers.
		RakutenRewardEventListener.NotifyUserInfoChanged += NotifyUserInfoChanged;
		RakutenRewardEventListener.NotifyStateChanged += NotifyStateChanged;
	}

	private void OnDisable()
	{
		RakutenRewardEventListener.NotifyUserInfoChanged -= NotifyUserInfoChanged;
		RakutenRewardEventListener.NotifyStateChanged -= NotifyStateChanged;
	}
	//コールバック登録ステータス
	private void NotifyStateChanged(RakutenRewardStatus status)
	{
		Debug.Log ("# Status changed.");
		// Status events that arrive before Start has cached the player data manager are ignored;
		// Offline sets the flag and any other status clears it.
		if (PDataMSc != null) {
			if (status == RakutenRewardStatus.Offline) {
				RakutenErrFlg = true;
			} else {
				RakutenErrFlg = false;
			}
		}
	}
	//コールバック登録ユーザー
	private void NotifyUserInfoChanged (IDictionary<string, System.Object> userInfo)
	{
		// Parses the "unclaimedCount" entry's text as an int; the value is only logged.
		int unclaimedCount = int.Parse(userInfo ["unclaimedCount"].ToString ());
		Debug.Log ("# unclaimedCount: " + unclaimedCount);

	}
}
