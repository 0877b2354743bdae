/*
 * Runs the waves of enemies for each stage. Start builds a base object for every enemy in every
 * wave of every stage from TekiBaseObj, then sets the game status to WAVE_JYUNBI. StartWave fills
 * NowWaveScList with the current stage's waves and resets the countdown, and its coroutine starts
 * the wave's enemies, picks the BGM and sets the status to RUN. Each frame, Update advances the
 * wave once every released wave is wiped out (checked only when WaveCheckFlg is set) or once the
 * countdown runs out, and it redraws the target marker. NowWaveTekiZenmetu moves WaveNo forward,
 * and after the last wave it resets WaveNo to 0 and calls NextStage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class AreaManagerScript : MonoBehaviour
{
	// ウェーブ中の敵を数える
	// これを+1することで次ウェーブが発生 ( + nとする事で, そのウェーブの敵を潜入手前に予め出すことも可能 )
	[HideInInspector]
	public int WaveNo;

	// バトルマネージャーへのリンク
	BattleManagerScript BattleManagerSc;

	// ステージ配列 ここにウェーブオブジェクトを積んでいきます
	public StageDataSt[] StageDatas;

	// ウェーブ状況監視
	[HideInInspector]
	public bool WaveCheckFlg;

	// 現ステージの今生きているウェーブのリスト
	List<WaveScript> NowWaveScList;

	// 次ウェーブまでのカウントダウン
	float WaveCtDown;

	// 各敵のスプライト素体
	public GameObject[] TekiBaseObj;

	// バックスプライトへのリンク
	public SpriteRenderer BackSprite;

	// ウェーブのそれぞれで一番近い敵までの距離を格納する配列
	float[] WaveTekiRange;

	// Use this for initialization
	private void Start()
	{
		// リストを初期化する
		NowWaveScList = new List<WaveScript>();

		// ウェーブ敵距離計算配列を空にする
		WaveTekiRange = new float[3] { 99999.0f, 99999.0f, 99999.0f };

		// ウェーブNoを初期化する
		WaveNo = 0;

		// WaveCheckFlg is a one-shot request: Update acts on it only while it is true, and clears
		// it after a single check.
		WaveCheckFlg = false;

		// バトルマネージャーへのリンクを得る
		BattleManagerSc = GameObject.FindWithTag("BattleManagerTag").GetComponent<BattleManagerScript>();

		// すべてのウェーブをループして
		for (int i = 0; i < StageDatas.Length; i++)
		{
			// This loops over every stage, not just the current one, so each enemy of each wave
			// gets its base object before any stage runs.
			for (int j = 0; j < StageDatas[i].WaveObj.Length; j++)
			{
				// Each WaveObj is expected to carry a WaveScript, and each of its TekiObj a
				// TekiScript.
				WaveScript wsc = StageDatas[i].WaveObj[j].GetComponent<WaveScript>();

				// ウェーブのすべての敵に、ステージスクリプトをセットして、ベースの敵を初期化する
				for (int k = 0; k < wsc.TekiObj.Count; k++)
				{
					// BaseKind, cast to int, indexes TekiBaseObj, so the order of TekiBaseObj must
					// follow the order of that enum.
					TekiScript tsc = wsc.TekiObj[k].GetComponent<TekiScript>();

					// 敵ベースオブジェクトを作る
					tsc.InitBaseTeki(TekiBaseObj[(int)(tsc.BaseKind)]);
				}
			}
		}

		// The status changes only after every base enemy has been built.
		BattleManagerSc.GameStatus = EN_GAME_STATUS.WAVE_JYUNBI;
	}

	// Update is called once per frame
	void Update()
	{
		// ウェーブが全滅していたら
		if (WaveCheckFlg)
		{
			// The flag starts true, and any released wave that is still alive clears it.
			bool akiwave_flg = true;
			// Only waves already released are checked, indices 0 through WaveNo; for example,
			// WaveNo 2 checks three waves. NowWaveScList must already be filled by SetNowWaveList.
			for (int i = 0; i < WaveNo + 1; i++)
			{
				// 今出ているウェーブの中で, 全滅していないウェーブがあったら
				if (NowWaveScList[i].ZenmetuFlg == false)
				{
					// 新しいウェーブを次へ送らず, ループを抜ける
					akiwave_flg = false;
					break;
				}
			}

			// 生きているウェーブが全滅していたら, 次のウェーブに送る
			if (akiwave_flg) NowWaveTekiZenmetu();

			// The flag is cleared whether or not the wave advanced.
			WaveCheckFlg = false;
		}

		// 戦闘中なら
		if (BattleManagerSc.GameStatus == EN_GAME_STATUS.RUN)
		{
			// 最終ウエーブでない時は, 残りの敵全滅時間を計る
			if (WaveNo + 1 < StageDatas[BattleManagerSc.LocalStageNo].WaveObj.Length)
			{
				// The countdown runs only before the last wave. With 3 waves, WaveNo 1 gives 2 <
				// 3, so it counts; WaveNo 2 gives 3 < 3, which is false, so the last wave lasts
				// until it is wiped out.
				WaveCtDown -= Time.deltaTime;
				if (WaveCtDown <= 0.0f)
				{
					// A timeout advances the wave even if enemies remain. On the normal path,
					// StartWave reloads WaveCtDown from the new wave's NextWaveTime.
					NowWaveTekiZenmetu();
				}
			}
			// The marker is recomputed on every frame in RUN.
			DrawMarker();
		}
	}

	// マーカーを描く
	// マーカー : どのウェーブの敵をターゲットしてるかわかるマーク
	private void DrawMarker()
	{
		// ターゲットウェーブNo
		int tw_no = -1;

		// ウェーブの中のすべての敵を調べるために, ウェーブ敵の距離配列をクリアしておく
		for (int i = 0; i < WaveTekiRange.Length; i++)
		{
			// 99999 means no enemy was found, and waves that are skipped below keep this value.
			WaveTekiRange[i] = 99999.0f;
		}
		// WaveTekiRange has a slot for every wave of the stage (SetNowWaveList).
		for (int i = 0; i < WaveNo + 1; i++)
		{
			// 殲滅していないウェーブの例
			if (NowWaveScList[i].ZenmetuFlg == false)
			{
				// 距離を取得
				NowWaveScList[i].GetNearTekiRange(ref WaveTekiRange[i]);
			}
		}

		// 近い敵が居る場所を調べ, ターゲットを決める
		float near_val = 99999.0f;
		// The smallest range wins, and the strict > gives ties to the lower wave. With {5, 3,
		// 99999} the result is tw_no 1; if every value is 99999, tw_no stays -1.
		for (int i = 0; i < WaveTekiRange.Length; i++)
		{
			if (near_val > WaveTekiRange[i])
			{
				near_val = WaveTekiRange[i];
				tw_no = i;
			}
		}

		// ターゲットが見つかった時は
		if (tw_no != -1)
		{
			// 出ているウェーブの中から近い敵のウェーブだけに印を描くようオンにする その他はオフ
			for (int i = 0; i < WaveNo + 1; i++)
			{
				// Only released waves (0..WaveNo) are switched on or off.
				if (i == tw_no) NowWaveScList[i].DrawTekiMarker(true);
				else NowWaveScList[i].DrawTekiMarker(false);
			}
		}
		else
		{	// 敵が居ない事もたまーにあるので
			// 画面の外にマーカーを置いて, 次ウェーブまでしのぐようにする
			// 全てのマーカーを描かないようにする
			BattleManagerSc.PlayerSc.MarkerPos = new Vector3(-100.0f, -100.0f, -100.0f);
			// With no target, the player's marker is parked off screen at -100 and every released
			// wave hides its marker.
			for (int i = 0; i < WaveNo + 1; i++)
			{
				NowWaveScList[i].DrawTekiMarker(false);
			}
		}
	}

    #region 共通演出

    /// <summary>
    /// 背景の暗さを変えるメソッド
    /// </summary>
    /// <param name="flg">
    /// 暗くするかどうか
    /// </param>
    public void BackSprtieGrayOnOff(bool flg)
    {
        //チュートリアル中は背景を暗くする
        if (BattleManagerSc.TutoKind == EN_TUTORIAL_KIND.TUTO_AUTO1_START || BattleManagerSc.TutoKind == EN_TUTORIAL_KIND.TUTO_AUTO2_START)
        {
            // During the two auto-start tutorial kinds, the background is forced to 0.35 gray
            // whatever flg is.
            BackSprite.color = new Color(0.35f, 0.35f, 0.35f);
        }
        //チュートリアルじゃない場合
        else
        {
            if (flg)
            {
                // Otherwise flg picks a mild 0.62 gray, and false restores white.
                BackSprite.color = new Color(0.62f, 0.62f, 0.62f);
            }
            else
            {
                BackSprite.color = Color.white;
            }
        }
    }

	/// <summary>
	/// Tweens the background over 0.5 seconds, using DOTween, to the same 0.35 gray or back to
	/// white. Unlike BackSprtieGrayOnOff, it ignores the tutorial state.
	/// </summary>
	public void BackSpriteBlackFade(bool black_flg)
	{
		if(black_flg)
		{
			BackSprite.DOColor(new Color(0.35f, 0.35f, 0.35f), 0.5f);
		}
		else
		{
			BackSprite.DOColor(Color.white, 0.5f);
		}
	}
	#endregion


	// 現ステージのウェーブリストを設定する
	public void SetNowWaveList()
	{
		// 今のウェーブのリストを空にする
		NowWaveScList.Clear();

		// 現ステージのウェーブをすべて入れる
		for (int i = 0; i < StageDatas[BattleManagerSc.LocalStageNo].WaveObj.Length; i++)
		{
			// Waves are added in order, so a list index equals the wave number used by WaveNo and
			// WaveTekiRange.
			NowWaveScList.Add(StageDatas[BattleManagerSc.LocalStageNo]
				.WaveObj[i].GetComponent<WaveScript>());
		}
		// ウェーブの数だけ距離の枠を用意する
		WaveTekiRange = new float[NowWaveScList.Count];

		// ウェーブ移転までのカウンドダウンタイム設定
		WaveCtDown = NowWaveScList[WaveNo].NextWaveTime;
	}

	// 現ウェーブを全滅させ, 次のウェーブへ行く
	public void NowWaveTekiZenmetu()
	{
		//エリア0(チュートリアルエリア)は特殊処理
		if (BattleManagerSc.TutoKind != EN_TUTORIAL_KIND.TUTO_NON 
			&& BattleManagerSc.TutoKind != EN_TUTORIAL_KIND.TUTO_3)
		{
			//ウェーブ移行チュートリアル
			BattleManagerSc.TutoWaveChange();

			//プレイヤーを歩かせてから次のウェーブを表示させる
			StartCoroutine(TutoStartWave());
		}
		else
		{
			// TUTO_3 is treated as the end of the tutorial: it is reset to TUTO_NON and the wave
			// advances normally.
			if(BattleManagerSc.TutoKind == EN_TUTORIAL_KIND.TUTO_3)
			{
				BattleManagerSc.TutoKind = EN_TUTORIAL_KIND.TUTO_NON;
			}

			// ウェーブNoを進める
			WaveNo++;

			// 最終ウェーブだった場合は
			if (WaveNo >= StageDatas[BattleManagerSc.LocalStageNo].WaveObj.Length)
			{
				// ステージをスキップさせるのと
				// リザルト処理のため (※アイドルになっているなど)
				WaveNo = 0;

				// リザルト呼び出し ( ステージクリア )
				BattleManagerSc.NextStage();
			}
			else
			{
				// 次のウェーブを開始
				StartWave(0.0f, BattleManagerSc.LocalStageNo);
			}
		}
	}

	/// <summary>
	/// チュートリアル用のウェーブセットメソッド
	/// </summary>
	IEnumerator TutoStartWave()
    {
		// Polls once per frame until the player's isJimen is true; only then does the wave number
		// advance.
		while (true)
        {
			//プレイヤーが右端まで来たら呼ぶ
			if (BattleManagerSc.PlayerSc.isJimen)
			{
				break;
			}
			yield return null;
		}

		//元の処理をそのまま呼ぶ
		WaveNo++;
		// WaveNo is incremented here, after the wait, so the next wave is chosen only once the
		// player has landed.
		StartWave(0.0f, BattleManagerSc.LocalStageNo);

		//次の確認処理
		BattleManagerSc.TutoFuncStart();
	}

	// 次のウェーブを開始させる メソッド
	public void StartWave(float wait_time, int stageno)
	{
		// ウェーブ移転までのカウンドダウンタイム設定
		SetNowWaveList();
		WaveCtDown = NowWaveScList[WaveNo].NextWaveTime;

		// The coroutine reads WaveNo when it resumes, not when StartWave is called.
		StartCoroutine(StartNextWaveCoroutine(wait_time, stageno));
	}

	/// <summary>
	/// Waits tct seconds, then waits until the wave's GameObject is inactive before starting its
	/// enemies.
	/// </summary>
	IEnumerator StartNextWaveCoroutine(float tct, int stageno)
	{
		// 渡されたウェイトだけ待ってから, ウェーブを生成する 何故かわ…残しておいた
		yield return new WaitForSeconds(tct);

		// ウェーブを取得
		WaveScript wsc = StageDatas[stageno].WaveObj[WaveNo].GetComponent<WaveScript>();

		// ウェーブが動いている間は待つ
		while (wsc.gameObject.activeSelf)
		{
			// Polls once per frame; WaveTekiInit runs only after the wave object has been switched
			// off.
			yield return null;
		}

		// set_bgm marks that the last wave handled the BGM, so the BGM check below is skipped.
		bool set_bgm = false;
		// 最終ウェーブ開始フラグ OR ステージクリアしたことのあるステージを開始した時
		if (WaveNo >= StageDatas[stageno].WaveObj.Length - 1)
		{
			// This is the last wave: with 3 waves, WaveNo 2 satisfies 2 >= 3 - 1.
			wsc.WaveTekiInit();
			set_bgm = true;

			// 最新のステージだったらラスボス登場のビジュアルも
			if(SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData.
				StageClearNo <= BattleManagerSc.StageNo)
			{
				// WARNING演出開始
				BattleManagerSc.WarrningStart();

				// ラスボスのBGMに切り替え
				SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(EN_BGM_KIND.BGM_BOSS);
			}
		}
		else
		{
			// Every other wave starts its enemies the same way, without the warning or the boss
			// BGM.
			wsc.WaveTekiInit();
		}

		// 最終ウェーブ以外でBOSS_BGMが流れ続けてしまうのを防ぐ
		if (set_bgm == false)
		{
			// If the boss BGM is still playing on a non-last wave, the normal battle BGM is
			// restored.
			if (SingletonMonoBehaviour<SoundManager>.Instance.GetPlayBGM() == EN_BGM_KIND.BGM_BOSS)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(EN_BGM_KIND.BGM_BATTLE);
			}
		}

		// チュートリアル以外の時は
		if (stageno != 0)
		{
			// 実行中に, ゲーム状態を変更する
			BattleManagerSc.GameStatus = EN_GAME_STATUS.RUN;
		}
	}

	/// <summary>
	/// Turns off the wave before the current one in StageDatas[0]. At WaveNo 0 there is no earlier
	/// wave, so the guard skips it and avoids index -1.
	/// </summary>
	public void NotActiveOldWaveObj()
	{
		if (WaveNo != 0)
		{
			StageDatas[0].WaveObj[WaveNo-1].GetComponent<WaveScript>().WaveOnOff(false);
		}
	}

	/// <summary>
	/// Stops the walking of the enemies in the current wave of the current stage.
	/// </summary>
	public void NowWaveTekiMoveStop()
	{
		WaveScript wsc = StageDatas[BattleManagerSc.LocalStageNo]
			.WaveObj[WaveNo].GetComponent<WaveScript>();

		// 今のウェーブの敵を歩かなくする
		wsc.WaveTekiMoveStop();
	}
}
