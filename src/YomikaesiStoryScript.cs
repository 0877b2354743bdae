/*
 * Replays one story page by page with a typewriter effect, then offers Next and Close buttons.
 * SetStoryData must be called right after instantiation, before Start, so ViewClearNo and the
 * parent menu are known when the first page is fetched. Pages are refetched from GTextDataScript
 * by story and page number, and an empty page marks the end. A tap first completes the typing,
 * then advances; Close returns to the parent menu's area and destroys this object.
 */
using UnityEngine;
using TMPro;	//追加
using System.Text;

public class YomikaesiStoryScript : MonoBehaviour {



	//------------------------ クラス -------------------
	//
	public TextMeshProUGUI TextMesh;
	public GameObject TouchLabelObj;
	public GameObject SkipObj;
	public GameObject NextButtonObj;
	public GameObject CloseButtonObj;

	//-----------------------  変数 -------------
	//
	bool TouchOnFlg;		//テキスト送り中

	bool EndFlg;			//演出
	int SetumeiNo;
	int ViewClearNo;		//タイトルナンバー

	//--------
	private GTextDataScript GTextDataSc;

	//テキスト送り
	bool TypeEffectFlg;
	/// <summary>
	/// Length of the current page, which bounds the rich-text tag scan in Update.
	/// </summary>
	int FinishMojiNum;
	int TypeMojiCt;
	float TypeMojiTimeCt;
	StringBuilder SB_Typed;
	StringBuilder SB_Rest;
	StringBuilder SB_RestHidden;

	//--------
	private GameObject OyaObj;

	//------------------------ 関数 -------------------
	//
	void Awake() {

		//--------
		GTextDataSc = SingletonMonoBehaviour< GTextDataScript>.Instance;
	}

	//--------
	void Start () {

		//物語読み返し
		SB_Typed = new StringBuilder();
		SB_Rest = new StringBuilder();
		SB_RestHidden = new StringBuilder();

		SetumeiNo = 0;

		EndFlg = false;

		TouchOnFlg = false;
		TypeEffectFlg = false;

		SetStoryPage();
	}

	//------
	// Update is called once per frame
	void Update () {
		if( TypeEffectFlg ) {
			TypeMojiTimeCt -= Time.deltaTime;
			if( TypeMojiTimeCt <= 0.0f ) {
				string st = GTextDataSc.GetStory_Text( ViewClearNo, SetumeiNo );

				// A '<' starts a rich-text tag, so the counter jumps to its '>' and the whole tag
				// is revealed in one step. For example, in "ab<b>c" with 2 typed, the counter ends
				// at 5: typed is "ab<b>" and the rest is "c".
				if( st[ TypeMojiCt ] == '<' ) {
					for( int i = TypeMojiCt + 1; i < FinishMojiNum; i ++ ) {
						TypeMojiCt ++;
						if( st[ i ] == '>' ) {
							break;
						}
					}
				}

				TypeMojiCt ++;
				// The text is split at TypeMojiCt: SB_Typed is the typed part and SB_Rest is the rest.
				SB_Typed.Length = 0;
				SB_Typed.Append( st.Substring(0, TypeMojiCt ) );

				SB_Rest.Length = 0;
				SB_Rest.Append( st.Substring( TypeMojiCt ) );

				// When nothing is left, the page is shown fully opaque and TypeEffectEnd enables
				// tapping to advance.
				if( SB_Rest.ToString() == string.Empty ) {
					TextMesh.text = "<alpha=#FF>" + SB_Typed;
					TypeEffectEnd();
				}
				else {
					SB_RestHidden.Length = 0;
					// The hidden rest keeps its tags but gets another transparent-alpha tag after
					// each '>' so its tags do not undo the transparency; keeping it in the string
					// holds the layout still.
					for( int i = 0; i < SB_Rest.Length; i ++ ) {
						SB_RestHidden.Append( SB_Rest[ i ] );
						if( SB_Rest[ i ] == '>' ) {
							SB_RestHidden.Append( "<alpha=#00>" );
						}
					}

					TextMesh.text = "<alpha=#FF>" + SB_Typed + "<alpha=#00>" + SB_RestHidden;

					// Adding rather than resetting keeps the pace near one step per 0.05 seconds,
					// with at most one step per frame.
					TypeMojiTimeCt += 0.05f;
				}
			}
		}
	}


	//-----
	//押しが示し
	private void SetStoryPage() {

		TextMesh.text = string.Empty;
		TouchLabelObj.SetActive( false );

		//テキスト送り
		TypeEffectFlg = true;

		TypeMojiCt = 0;
		TypeMojiTimeCt = 0.05f;
		string st = GTextDataSc.GetStory_Text( ViewClearNo, SetumeiNo );
		FinishMojiNum = st.Length;


	}

	//------
	//初期化データ作成
	public void SetStoryData( int st_no, GameObject oya_obj ) {

		ViewClearNo = st_no;
		OyaObj = oya_obj;

		SkipObj.SetActive( true );

		//ストーリーBGM
		StartStoryBGM();

	}

	//------
	//画面を触った時
	public void OnTap() {
		if( EndFlg ) {
			return;
		}

		TachFunc();
	}

	//-------
	private void TachFunc() {
		if( TouchOnFlg == true ) {	//入力可能

			SingletonMonoBehaviour< SoundManager>.Instance.PlaySE( EN_SE_SYSTEM.SE_PIKO_OK );

			//演出開始フラグ
			bool story_sta_flg = false;

			// Page 99 is the last allowed, and from there, or when the next page is empty, the
			// story ends; SkipButtonOn sets 99 to force this branch.
			if( SetumeiNo < 99 ) {
				if( string.IsNullOrEmpty( GTextDataSc.GetStory_Text( ViewClearNo, SetumeiNo + 1 ) ) ) {
					story_sta_flg = true;
				}
			}
			else {
				story_sta_flg = true;
			}

			//演出開始
			if( story_sta_flg ) {
				//ここから演出開始
				TouchOnFlg = false;

				TouchLabelObj.SetActive( false );
				SkipObj.SetActive( false );
				Debug.Log( "終わり ViewClearNo = " + ViewClearNo + ", StageClearNo = " + SingletonMonoBehaviour< PlayerDataManagerScript>.Instance.GameData.StageClearNo );

				//大魔王対応
				int sno = SingletonMonoBehaviour< PlayerDataManagerScript>.Instance.GameData.StageClearNo;

				// Converts StageClearNo to a bound in the story numbering, which skips 2 and 4: 2
				// becomes 3, and 3 or more gets 2 added. For example, 4 becomes 6, so stories up
				// to 5 show Next.
				if( sno == 2 ) {
					sno = 3;
				}
				else if( sno >= 3 ) {
					sno = sno + 2;
				}

				Debug.Log( "sno = " + sno );

				if( ViewClearNo < sno ) {
					// Story 122 and above never offer Next. When Next is shown, Close moves left
					// to x = -150; otherwise it is centered at x = 0.
					if( ViewClearNo < 122 ) {	//物語122がエンディング

						//次へボタン表示
						NextButtonObj.SetActive( true );

						CloseButtonObj.SetActive( true );	//閉じるボタン
						Vector3 pos = CloseButtonObj.transform.localPosition;
						pos.x = -150.0f;
						CloseButtonObj.transform.localPosition = pos;
					}
					else {
						NextButtonObj.SetActive( false );

						CloseButtonObj.SetActive( true );	//閉じるボタン
						Vector3 pos = CloseButtonObj.transform.localPosition;
						pos.x = 0.0f;
						CloseButtonObj.transform.localPosition = pos;

					}
				}
				else {
					NextButtonObj.SetActive( false );

					CloseButtonObj.SetActive( true );	//閉じるボタン
					Vector3 pos = CloseButtonObj.transform.localPosition;
					pos.x = 0.0f;
					CloseButtonObj.transform.localPosition = pos;

				}

			}
			else {

				TouchOnFlg = false;
				SetumeiNo ++;

				SetStoryPage();

			}

		}
		else if( TypeEffectFlg ) {	//タイプライター中

			SingletonMonoBehaviour< SoundManager>.Instance.PlaySE( EN_SE_SYSTEM.SE_PIKO_OK );

			// A tap during typing shows the whole page at once and lets the next tap advance.
			TouchOnFlg = true;

			TextMesh.text = GTextDataSc.GetStory_Text( ViewClearNo, SetumeiNo );

			TypeEffectFlg = false;
			TouchLabelObj.SetActive( true );

		}
	}

	//押しが示しのタイプライターが終わった時
	public void TypeEffectEnd() {

		if( EndFlg ) {
			return;
		}

		//入力可能
		TouchOnFlg = true;

		TouchLabelObj.SetActive( true );

		TypeEffectFlg = false;
	}

	//スキップボタンを押した時
	public void SkipButtonOn() {

		if( TypeEffectFlg == true ) {
			TouchOnFlg = true;

			TextMesh.text = GTextDataSc.GetStory_Text( ViewClearNo, SetumeiNo );

			TypeEffectFlg = false;
			TouchLabelObj.SetActive( true );

		}

		//最後まで進める
		string st = GTextDataSc.GetStory_Text( ViewClearNo, SetumeiNo );
		string backup_st = st;

		// Finds the last non-empty page of the story, scanning up to page 99.
		for( int i = SetumeiNo; i < 100; i ++ ) {
			st = GTextDataSc.GetStory_Text( ViewClearNo, i );
			if( string.IsNullOrEmpty( st ) ) {
				break;
			}
			else {
				backup_st = st;
			}
		}

		TextMesh.text = backup_st;
		// With 99, TachFunc goes straight to its end-of-story branch whenever input is enabled.
		SetumeiNo = 99;

		TachFunc();

		SkipObj.SetActive( false );
	}

	//終了後、次の物語へボタンを押した時
	//次の物語を読み返す
	public void NextButtonOn() {

		SingletonMonoBehaviour< SoundManager>.Instance.PlaySE( EN_SE_SYSTEM.SE_PIKO_OK );

		//読み返し
		ViewClearNo ++;

		//エリア２対応
		if( ViewClearNo == 2 ) {

			// Skips story numbers 2 and 4, matching the numbers StorySelectScript lists for area
			// 0.
			ViewClearNo = 3;
		}
		else if( ViewClearNo == 4 ) {

			ViewClearNo = 5;
		}

		//ストーリーBGM
		StartStoryBGM();

		//演出終了フラグ
		EndFlg = false;

		TouchOnFlg = false;
		TypeEffectFlg = false;

		SetumeiNo = 0;

		SetStoryPage();

		//次へボタン非表示
		NextButtonObj.SetActive( false );

		//閉じるボタン非表示
		CloseButtonObj.SetActive( false );

		//スキップボタン表示
		SkipObj.SetActive( true );

	}

	//------
	//閉じるボタン
	public void CloseButtonOn() {

		SingletonMonoBehaviour< SoundManager>.Instance.PlaySE( EN_SE_SYSTEM.SE_PIKO_OK );

		//サウンド
		SingletonMonoBehaviour< SoundManager>.Instance.PlayBGM( EN_BGM_KIND.BGM_MAIN );
		SingletonMonoBehaviour< SoundManager>.Instance.BGMVolumeChange( 0.5f );

		int ano;
		if( ViewClearNo <= 5 ) {
			ano = 0;
		}
		else {
			// Inverts the menu's numbering: stories up to 5 belong to area 0, then there are three
			// per area. For example, 10 gives (10-6)/3+1 = 2.
			ano = ( ViewClearNo - 6 ) / 3 + 1;
		}

		Debug.Log( "CloseButton ViewClearNo = " + ViewClearNo + ", ano = " + ano );

		// Reopens the parent menu on this story's area before reactivating it and destroying this
		// reader.
		OyaObj.GetComponent< StorySelectScript>().BarButtonOn( ano );

		OyaObj.SetActive( true );


		Destroy( this.gameObject );
	}

	//--------
	//ストーリーBGM
	private void StartStoryBGM() {

		//サウンド
		SingletonMonoBehaviour< SoundManager>.Instance.PlayBGM( EN_BGM_KIND.BGM_STORY );
	}
}
