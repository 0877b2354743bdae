/*
 * Tracks the enemies of one wave, listed in TekiObj. Every 0.1 s while the battle runs, Update
 * checks their states: once all have reached DIE or beyond, it tells the parent AreaManagerScript
 * through WaveCheckFlg; once all are DESTROY, it hides the wave and destroys the enemy objects.
 * GetNearTekiRange saves the nearest live enemy's index, and DrawTekiMarker marks that saved
 * index, so it must be called afterwards. WaveTekiInit resets the flags and enemies for a start or
 * a continue.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveScript : MonoBehaviour
{
	private float Ms100TimeCt;			//0.1秒間隔で何かしたい時間カウント用
	public List<GameObject> TekiObj;	//範囲内の敵を登録しておく
	private List<TekiScript> TekiSc;		//敵スクリプトリスト
	private int TekiCt;					//敵カウント
	//ゲーム用
	private AreaManagerScript AreaManagerSc;	//エリアマネージャースクリプト
	private float KeikaTime;					//ひとつのWeveの獲得した経過時間
	[HideInInspector]
	public bool ZenmetuFlg;					//基本trueにしておいて、敵が出現して一体撃破でfalseに
	private bool StageClearFlg;					//Waveクリアしてたらtrue
	//マーカー用
	private BattleManagerScript BattleManagerSc;		//バトルマネージャースクリプト
	private int NearTekiNo;		//一番近い敵の番号を保存
	public float NextWaveTime = 10f;

	//Wave開始
	private void Awake()
	{
		Ms100TimeCt = 0;
		//敵リストに
		TekiCt = TekiObj.Count;
		TekiSc = new List<TekiScript> ();
		for (int i = 0; i < TekiCt; i++) {
			// Each enemy's TekiScript is cached once, and its list index is the enemy number
			// passed to InitTeki and used by the marker.
			TekiSc.Add(TekiObj[i].GetComponent<TekiScript>());
		}
		//親がエリアマネージャーのはず
		AreaManagerSc = transform.parent.gameObject.GetComponent<AreaManagerScript>();
		ZenmetuFlg = false;
		StageClearFlg = false;
		//バトルマネージャースクリプト
		BattleManagerSc = GameObject.FindWithTag ("BattleManagerTag").GetComponent<BattleManagerScript>();
	}
	// Update is called once per frame
	void Update ()
	{
		//ゲームオーバーかクリアしてたら抜ける
		if (BattleManagerSc.GameStatus != EN_GAME_STATUS.RUN && BattleManagerSc.GameStatus != EN_GAME_STATUS.RUN_START && BattleManagerSc.GameStatus != EN_GAME_STATUS.RUN_END) {
			return;
		}
		//撃破の報告のあとも, 全員消えるまで見張る
		Ms100TimeCt += Time.deltaTime;
		//0.1秒超したら
		if (Ms100TimeCt >= 0.1f) {
			bool AllTekiFlg = true;
			bool ZenTekiFlg = true;
			for (int i = 0; i < TekiCt; i++) {
				//全滅時判断
				if (TekiSc[i].Teki_Status != EN_TEKI_STATUS.DESTROY) {
					AllTekiFlg = false;
				}
				//撃破時判断
				if (TekiSc[i].Teki_Status < EN_TEKI_STATUS.DIE) {
					ZenTekiFlg = false;
				} else {
					if(TekiSc[i] != null){
						TekiSc[i].MarkerOnOff(false);
					}
				}
			}
			// Reports the clear to the area manager only once per wave, when every enemy has
			// reached DIE or beyond.
			if (!StageClearFlg && ZenTekiFlg) {
				StageClearFlg = true;
				AreaManagerSc.WaveCheckFlg = true;
				ZenmetuFlg = true;
			}
			if (AllTekiFlg) {
				Debug.Log ("全滅した。");
				WaveOnOff (false);
				for (int i = 0; i < TekiCt; i++) {
					Destroy (TekiSc[i].gameObject);
				}
			}
			// Subtracting 0.1 instead of zeroing keeps the leftover time; for example, 0.13 leaves
			// 0.03 toward the next check.
			Ms100TimeCt -= 0.1f;
		}
	}
	//一番近い敵の距離を返し、NearTekiNoに近い敵の番号を保存
	public void GetNearTekiRange(ref float range){
		NearTekiNo = -1;
		// The search starts at 99999 with index -1, and both stay unchanged when the wave is
		// cleared or no enemy is alive; distances ignore z.
		range = 99999;
		if (!StageClearFlg && !ZenmetuFlg && BattleManagerSc != null) {
			Vector3 PlayerPos = BattleManagerSc.PlayerSc.gameObject.transform.position;
			PlayerPos.z = 0f;
			for (int i = 0; i < TekiCt; i++) {
				if (TekiSc [i].Teki_Status < EN_TEKI_STATUS.DIE) {
					Vector3 TekiPos = TekiSc [i].gameObject.transform.position;
					TekiPos.z = 0f;
					float dis = Vector3.Distance (PlayerPos, TekiPos);
					if (dis < range) {
						NearTekiNo = i;
						range = dis;
					}
				}
			}
		}
	}

	//***************敵に向かって磁石が向く******************
	//ufoマーカー陣出現
	public void DrawTekiMarker(bool flg){
		//近い敵だけにマーカーが表示されるように。
		for (int i = 0; i < TekiCt; i++) {
			if (TekiSc [i].Teki_Status < EN_TEKI_STATUS.DIE) {
				// Only the enemy saved by the last GetNearTekiRange shows a marker, and only when
				// flg is true; all other live enemies have theirs hidden.
				if (i == NearTekiNo && flg) {
					BattleManagerSc.PlayerSc.MarkerPos = TekiSc [i].gameObject.transform.position;
					TekiSc [i].MarkerOnOff (true);
				} else {
					TekiSc [i].MarkerOnOff (false);
				}
			}
		}
	}
	public void WaveOnOff(bool tb){
		//画面に映らない位置に
		if (tb) {	//Waveオン
			gameObject.transform.localPosition = Vector3.zero;
		} else {	//Wave消す
			// Moved off screen to local x 30 before the object is deactivated.
			gameObject.transform.localPosition = new Vector3 (30, 0, 0);
		}
		gameObject.SetActive (tb);
	}
	//コンテニュー時と始めの初期化
	public void WaveTekiInit(){
		Ms100TimeCt = 0;
		ZenmetuFlg = false;
		StageClearFlg = false;
		WaveOnOff (true);
		TekiCt = TekiObj.Count;
		for (int i = 0; i < TekiCt; i++) {
			TekiSc [i].InitTeki (i);
		}
	}
	//止める
	public void WaveTekiMoveStop(){
		for (int i = 0; i < TekiCt; i++) {
			if (TekiSc [i].Teki_Status < EN_TEKI_STATUS.DIE) {
				TekiSc [i].MoveStop ();
			}
		}
	}
}
