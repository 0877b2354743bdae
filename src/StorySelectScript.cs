/*
 * Builds the story-reread menu: one bar per unlocked area, capped at 40. Pressing a bar passes the
 * area name and up to four story numbers to ANStoryScript. Choosing a story spawns a
 * YomikaesiStoryScript reader and hides this menu; the reader later reactivates it and calls
 * BarButtonOn to reopen the same area. Closing opens a settings dialog chosen by RakutenErrFlg and
 * destroys the menu.
 */
using UnityEngine;

public class StorySelectScript : MonoBehaviour {

	//=====  変数 =====
	public GameObject PreStoryBar;
	public GameObject SViewObj;

	//-----------
	private PlayerDataManagerScript PDataMSc;

	public GameObject PreSettingDialog;
	public GameObject PreSettingDialog2Obj;
	private GameObject DialogCanvasObj;
	public GameObject PreStoryObj;

	public GameObject NonStoryTextObj;		//ストーリーがない時のメッセージ
	public GameObject AreaTitleObj;		//エリアタイトルパネル
	public AreaNaiStoryScript ANStoryScript;

	//=====  関数 =====

	//-----------
	private void Start () {

		DialogCanvasObj = GameObject.Find( "DialogCanvas" );

		//ゲームデータの読み込み
		PDataMSc = SingletonMonoBehaviour< PlayerDataManagerScript>.Instance;

		//クリアしたコンテニューナンバー
		int clear_no = PDataMSc.GameData.StageClearNo;

		//デバックに表示
		Debug.Log( "StageClearNo = " + PDataMSc.GameData.StageClearNo );

		//物語がない時
		if( clear_no == 0 ) {
			NonStoryTextObj.SetActive( true	);
		}
		else {
			NonStoryTextObj.SetActive( false );

			//現在のエリア番号
			int area_no = GetAreaNo( clear_no );
			// Caps the bar count at 40; BarButtonOn applies the matching index cap of 39.
			if( area_no > 40 ) {
				area_no = 40;
			}
			Debug.Log( "エリア数 csno = " + area_no );

			for( int i = 0; i < area_no; i ++ ) {
				//物語のボタン作成
				GameObject obj = Instantiate ( PreStoryBar, SViewObj.transform );
				StorySelectBarScript ssbSc = obj.GetComponent< StorySelectBarScript>();
				// Each bar gets its zero-based area index and BarButtonOn as its callback.
				ssbSc.SetStoryBar( i, BarButtonOn );
			}
		}

		AreaTitleObj.SetActive( true );	//エリアタイトルパネル表示
		ANStoryScript.gameObject.SetActive ( false );	//エリア内物語パネル非表示


	}

	//-----------
	//ボタンのナンバーからエリア番号を導く
	private int GetAreaNo( int sno ) {

		// There are three stages per area, counted from 1, so stages 1-3 give area 1; for example,
		// 7 gives (7-1)/3+1 = 3.
		return ( sno - 1 ) / 3 + 1;
	}

	//-----------
	public void BarButtonOn( int ano ) {

		SingletonMonoBehaviour< SoundManager>.Instance.PlaySE( EN_SE_SYSTEM.SE_PIKO_OK );

		if( ano > 39 ) {
			ano = 39;
		}

		//エリアタイトルパネル非表示
		AreaTitleObj.SetActive( false );

		//エリア内物語パネル表示
		ANStoryScript.gameObject.SetActive ( true );

		//クリアしたコンテニューナンバー
		int clear_no = PDataMSc.GameData.StageClearNo;
		Debug.Log( "StageClearNo = " + clear_no );

		Debug.Log( "ano = " + ano );

		//ストーリー
		int[] story_no = new int[] { -1, -1, -1, -1 };

		if( clear_no == 1 ) {
			story_no[ 0 ] = 0;	//オープニング
			story_no[ 1 ] = 1;	//１章終わり
		}
		else if( clear_no == 2 ) {
			story_no[ 0 ] = 0;	//オープニング
			story_no[ 1 ] = 1;	//１章終わり
			story_no[ 2 ] = 3;	//２章始まり
		}
		else if( clear_no == 3 || ( ano == 0 && clear_no > 3 ) ) {
			story_no[ 0 ] = 0;	//オープニング
			story_no[ 1 ] = 1;	//１章終わり
			story_no[ 2 ] = 3;	//２章始まり
			story_no[ 3 ] = 5;	//３章始まり
		}
		else if( clear_no != 0 ) {

			// Later areas map slot i to story ano*3+i+3, listed only when that stage is cleared.
			// For example, ano 2 with 7 cleared gives story 9 in slot 0 and -1 elsewhere.
			for( int i = 0; i < 3; i ++ ) {
				if( ano * 3 + i < clear_no ) {	//プレイ済み
					story_no[ i ] = ano * 3 + i + 3;
					Debug.Log( "story_no[i] = " + story_no[ i ] );
				}
			}
		}

		//物語タイトル送り
		ANStoryScript.SetStorySelectDialog( PDataMSc.ExAreaData.param[ ano ].AreaName, story_no );
	}

	//-----------
	public void SelectStoryButton( int sno ) {

		GameObject obj = Instantiate( PreStoryObj, DialogCanvasObj.transform );
		YomikaesiStoryScript ssSc = obj.GetComponent< YomikaesiStoryScript>();
		// Passes this menu as the parent so the reader can reactivate it and reopen the area on
		// close.
		ssSc.SetStoryData( sno, this.gameObject );

		this.gameObject.SetActive( false );

	}

	//エリア内のストーリー一覧
	public void StageStoryCloseButtonOn() {

		SingletonMonoBehaviour< SoundManager>.Instance.PlaySE( EN_SE_SYSTEM.SE_PIKO_OK );
		//エリアタイトルパネル表示
		AreaTitleObj.SetActive( true );

		//エリア内物語パネル非表示
		ANStoryScript.gameObject.SetActive ( false );
	}

	//-----------
	public void CloseButton() {

		SingletonMonoBehaviour< SoundManager>.Instance.PlaySE( EN_SE_SYSTEM.SE_PIKO_OK );
		if( !SingletonMonoBehaviour< GameManagerScript>.Instance.RakutenErrFlg ) {

			Instantiate ( PreSettingDialog, DialogCanvasObj.transform );
		}
		else {
			//エラーあり
			Instantiate ( PreSettingDialog2Obj, DialogCanvasObj.transform );
		}

		Destroy( this.gameObject ) ;

	}

}
