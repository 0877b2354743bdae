/*
 * Runs one enemy in battle. InitBaseTeki must run first: it finds the BattleManagerScript and
 * attaches the body prefab. InitTeki then resets HP, positions and attack order at each wave
 * start. While MoveFlg is set, Update plays the entrance glide and then the body's move pattern.
 * PlayerAtkHitOn keeps HP as a value and a power of ten passed through
 * BattleManagerScript.Seikika, and at zero calls TekiDie for effects, soul, experience and a
 * possible treasure. NextAtkKimeru picks the attack entry, and AlarmEnd fires it as shots, blocks
 * or an area check against the tagged hit box.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// One enemy of a wave: appears from its start slot to its base slot, moves by its base's
/// pattern, takes the hero's hits as a value and a power of ten, dies into souls (experience) and,
/// in the stage's last wave, a treasure check, and fires the attack of NextAtkNo when its alarm
/// ends.
/// </summary>
public class TekiScript : MonoBehaviour
{
	// 敵の素体の種類 ( AreaManagerScript.TekiBaseObj の番号 )
	public EN_BASETEKI_KIND BaseKind;
	// 出現を始める場所
	public EN_TEKI_INIT_POS InitPos;
	// 出現後にいる場所
	public EN_TEKI_BASE_POS BasePos;
	// 敵の大きさ ( 攻撃を受けた時, 死んだ時のエフェクトの大きさ )
	public EN_TEKI_TYPE TekiType;
	// 死んだ時に出る魂
	public EN_TAMASII_KIND TamasiiKind;

	// HP ( Hp × 10 の HpKeisuu 乗 )
	public double Hp = 1.0;
	public int HpKeisuu = 0;
	// 倒した時の経験値
	public double Exp = 1.0;
	// 攻撃を受けた時の得点 ( コンボ数を掛ける )
	public int Point = 10;
	// 出現にかかる時間
	public float ToujyouTime = 1.0f;

	// 敵の状態
	[HideInInspector]
	public EN_TEKI_STATUS Teki_Status;
	// 次の攻撃番号 ( BaseTekiScript.AtkData の番号 )
	[HideInInspector]
	public int NextAtkNo;
	// プレイヤーへのリンク
	[HideInInspector]
	public PlayerScript PlayerSc;

	BattleManagerScript BManagerSc;
	BaseTekiScript BaseTekiSc;
	TekiHpSliderScript HpSliderSc;

	// 今のHPと最大HP ( 数値と10の累乗 )
	double NowHp;
	int NowHpKei;
	double MaxHp;
	int MaxHpKei;

	// 今の攻撃を続けた回数
	int AtkCt;

	// 動いていいか
	bool MoveFlg;
	// 出現, 移動パターンの経過時間
	float MoveCt;
	// 出現開始位置, 基本位置, ランダム移動の行き先
	Vector3 StartVec;
	Vector3 BaseVec;
	Vector3 TargetVec;
	// 基本位置の範囲
	Vector3 MinVec;
	Vector3 MaxVec;
	// ランダム移動の行き帰り
	ST_PA_PBACK PaBack;

	// 宝を落とす敵 ( ステージの最終ウェーブ )
	bool TakaraFlg;

	// 魂が飛ぶ時間 ( PlayerScript.GetExp が経験値を入れるまでの時間 )
	const float TAMASII_TIME = 1.8f;

	// 敵の素体を作る
	public void InitBaseTeki(GameObject base_obj)
	{
		// The scene needs an object tagged BattleManagerTag; without one, this line throws.
		BManagerSc = GameObject.FindWithTag("BattleManagerTag").GetComponent<BattleManagerScript>();

		// The body is a child at the local origin, so it moves with this object.
		GameObject go = Instantiate(base_obj, transform);
		go.transform.localPosition = Vector3.zero;
		BaseTekiSc = go.GetComponent<BaseTekiScript>();
		BaseTekiSc.SetTekiScript(gameObject);

		// INIT keeps CheckDamageUkereru false until InitTeki runs.
		Teki_Status = EN_TEKI_STATUS.INIT;
	}

	// ウェーブ開始時の初期化 no:ウェーブの中の番号
	public void InitTeki(int no)
	{
		PlayerSc = BManagerSc.PlayerSc;
		// May be null; DrawHp checks for this.
		HpSliderSc = GetComponentInChildren<TekiHpSliderScript>();

		// HP
		MaxHp = Hp;
		MaxHpKei = HpKeisuu;
		BManagerSc.Seikika(ref MaxHp, ref MaxHpKei);
		// Hp and HpKeisuu are never written here, so every InitTeki starts from the same template
		// values.
		NowHp = MaxHp;
		NowHpKei = MaxHpKei;
		DrawHp();

		// 出現開始位置と基本位置
		float z = transform.localPosition.z;
		StartVec = BManagerSc.TekiInitPos[(int)InitPos];
		StartVec.z = z;
		BaseVec = BManagerSc.TekiBasePos[(int)BasePos];
		BaseVec.z = z;
		MinVec = BaseVec;
		MaxVec = BaseVec;
		// MinVec and MaxVec become the box around all base slots; for slots at x -1, 0 and 1 the
		// box spans -1 to 1. RandomTarget clamps into this box.
		for (int i = 0; i < BManagerSc.TekiBasePos.Length; i++)
		{
			Vector3 bpos = BManagerSc.TekiBasePos[i];
			MinVec.x = Mathf.Min(MinVec.x, bpos.x);
			MinVec.y = Mathf.Min(MinVec.y, bpos.y);
			MaxVec.x = Mathf.Max(MaxVec.x, bpos.x);
			MaxVec.y = Mathf.Max(MaxVec.y, bpos.y);
		}
		transform.localPosition = StartVec;

		// 番号順に少しずつずらして出てくる
		MoveCt = -0.1f * no;
		// The offset of -0.1 × no means enemy 3 starts at -0.3, so Clamp01 holds it at StartVec
		// for 0.3 s before its glide begins.
		MoveFlg = true;

		NextAtkNo = 0;
		// With AtkCt 0, the first NextAtkKimeru keeps entry 0, so every wave opens with the first
		// attack.
		AtkCt = 0;

		// ステージの最終ウェーブの敵は宝を落とす
		GameObject[] waves = BManagerSc.AreaMSc.StageDatas[BManagerSc.LocalStageNo].WaveObj;
		WaveScript wsc = GetComponentInParent<WaveScript>();
		// Only enemies under the WaveScript that is the stage's last WaveObj drop treasure; an
		// enemy with no WaveScript parent never does.
		TakaraFlg = (wsc != null && wsc.gameObject == waves[waves.Length - 1]);

		BaseTekiSc.ColliderOnOff(true);
		Teki_Status = EN_TEKI_STATUS.TOUJYOU;
	}

	void Update()
	{
		// Cleared by MoveStop and TekiDie, which freezes the enemy where it is.
		if (!MoveFlg) return;

		if (Teki_Status == EN_TEKI_STATUS.TOUJYOU)
		{
			ToujyouFunc();
		}
		else if (Teki_Status == EN_TEKI_STATUS.IDLE || Teki_Status == EN_TEKI_STATUS.ATK)
		{
			MoveFunc();
		}
	}

	// 出現開始位置から基本位置へ
	void ToujyouFunc()
	{
		MoveCt += Time.deltaTime;
		// A ToujyouTime of zero or less places the enemy at once instead of dividing by zero; with
		// ToujyouTime 1, after 0.5 s it is halfway to BaseVec.
		float t = (ToujyouTime > 0.0f) ? MoveCt / ToujyouTime : 1.0f;
		if (t >= 1.0f)
		{
			t = 1.0f;
			Teki_Status = EN_TEKI_STATUS.IDLE;

			// 移動パターンの開始
			MoveCt = 0.0f;
			// The clock and the random-move state restart here, so the pattern begins at phase 0
			// with a fresh target.
			PaBack.pa_back_flg = false;
			PaBack.pa_ct = 0.0f;
			TargetVec = RandomTarget();
		}
		transform.localPosition = Vector3.Lerp(StartVec, BaseVec, Mathf.Clamp01(t));
	}

	// 移動パターン
	void MoveFunc()
	{
		MoveCt += Time.deltaTime;
		Vector3 pos = BaseVec;
		EN_TEKI_MOVE ptn = BaseTekiSc.TekiMovePatarn;

		switch (ptn)
		{
			// The amplitude is 0.5 times one more than the distance from MOVE_X_Yoyo_S. At MoveCt
			// 1 s the sine is 1, so MOVE_X_Yoyo_S reaches BaseVec.x + 0.5.
			case EN_TEKI_MOVE.MOVE_X_Yoyo_S:
			case EN_TEKI_MOVE.MOVE_X_Yoyo_M:
			case EN_TEKI_MOVE.MOVE_X_Yoyo_L:
				// 基本位置を中心に左右に往復 ( 幅 S:0.5 M:1.0 L:1.5, 4秒で1往復 )
				pos.x += 0.5f * (ptn - EN_TEKI_MOVE.MOVE_X_Yoyo_S + 1) * Mathf.Sin(MoveCt * Mathf.PI * 0.5f);
				break;
			case EN_TEKI_MOVE.MOVE_BASEPOS_RANDOM_S:
			case EN_TEKI_MOVE.MOVE_BASEPOS_RANDOM_M:
			case EN_TEKI_MOVE.MOVE_BASEPOS_RANDOM_L:
				// 基本位置の範囲の中のランダムな場所へ1.5秒で行き, 1.5秒で戻る
				float t = (MoveCt - PaBack.pa_ct) / 1.5f;
				// Legs alternate every 1.5 s: out from 0 to 1.5 s, back from 1.5 to 3 s. A new
				// target is drawn only when an outward leg starts, so the return begins from the
				// same target. Resetting t to 0 keeps the flip frame from overshooting.
				if (t >= 1.0f)
				{
					t = 0.0f;
					PaBack.pa_ct = MoveCt;
					PaBack.pa_back_flg = !PaBack.pa_back_flg;
					if (!PaBack.pa_back_flg) TargetVec = RandomTarget();
				}
				if (PaBack.pa_back_flg) pos = Vector3.Lerp(TargetVec, BaseVec, t);
				else pos = Vector3.Lerp(BaseVec, TargetVec, t);
				break;
			case EN_TEKI_MOVE.MOVE_HATINOJI:
				// 8の字 ( 4秒で1周 )
				pos.x += 1.0f * Mathf.Sin(MoveCt * Mathf.PI * 0.5f);
				pos.y += 0.5f * Mathf.Sin(MoveCt * Mathf.PI);
				break;
			default:
				// Any other pattern leaves the position unchanged, so the enemy stays where its
				// entrance ended.
				return;
		}
		transform.localPosition = pos;
	}

	// ランダム移動の行き先 ( 幅 S:0.5 M:1.0 L:1.5, 基本位置の範囲の中 )
	Vector3 RandomTarget()
	{
		// The random step is up to ±r on each axis before clamping. With r 1.0, BaseVec.x 2 and
		// MaxVec.x 2.5, x lands between 1 and 2.5.
		float r = 0.5f * (BaseTekiSc.TekiMovePatarn - EN_TEKI_MOVE.MOVE_BASEPOS_RANDOM_S + 1);
		Vector3 pos = BaseVec;
		pos.x = Mathf.Clamp(pos.x + Random.Range(-r, r), MinVec.x, MaxVec.x);
		pos.y = Mathf.Clamp(pos.y + Random.Range(-r, r), MinVec.y, MaxVec.y);
		return pos;
	}

	// 止める ( ゲームオーバー )
	public void MoveStop()
	{
		// Only movement stops; AlarmEnd checks the game status itself.
		MoveFlg = false;
	}

	// ターゲットマーカーの表示 ( タップで飛べる時は赤 )
	public void MarkerOnOff(bool flg)
	{
		// Before InitBaseTeki there is no body, so nothing happens.
		if (BaseTekiSc == null) return;

		BaseTekiSc.TargetMarker.SetActive(flg);
		if (flg)
		{
			bool red = (PlayerSc != null && PlayerSc.MarkerRedFlg);
			if (BaseTekiSc.TargetSpriteRed != null) BaseTekiSc.TargetSpriteRed.SetActive(red);
			if (BaseTekiSc.TargetSpriteBlue != null) BaseTekiSc.TargetSpriteBlue.SetActive(!red);
		}
	}

	// 攻撃を受けられるか ( 出現してから死ぬまで )
	public bool CheckDamageUkereru()
	{
		// This compares by declared order of EN_TEKI_STATUS: statuses after INIT and before DIE
		// take damage, and DIE and anything declared after it do not.
		return Teki_Status > EN_TEKI_STATUS.INIT && Teki_Status < EN_TEKI_STATUS.DIE;
	}

	// プレイヤーの攻撃が当たった atk × 10 の keisuu 乗のダメージ
	public void PlayerAtkHitOn(double atk, int keisuu, bool weak, bool critical)
	{
		if (!CheckDamageUkereru()) return;

		// ダメージを正規化して, HPの桁に合わせて引く
		double dmg = atk;
		int dmg_kei = keisuu;
		BManagerSc.Seikika(ref dmg, ref dmg_kei);
		// The damage is moved to HP's exponent before subtracting. With HP 5 × 10^3 and damage 2 ×
		// 10^2, this subtracts 0.2, leaving 4.8 × 10^3.
		NowHp -= dmg * System.Math.Pow(10.0, dmg_kei - NowHpKei);

		// 得点
		int combo = PlayerSc.GetComboCount();
		// A zero combo still scores Point once.
		if (combo < 1) combo = 1;
		BManagerSc.AddPoints((ulong)Point * (ulong)combo);

		// 演出
		SoundManager.Instance.PlaySE(weak ? EN_SE_SYSTEM.SE_WEAK : EN_SE_SYSTEM.SE_MONS_DAMAGE);
		BaseTekiSc.DamageRed();
		// GetInstance returns null when a pool is used up; DrawEffect then logs and skips.
		DrawEffect(BManagerSc.PlayerPoolObj[(int)(critical ? EN_POOL_OBJ.CRI_KIRU : EN_POOL_OBJ.KIRU)].GetInstance(),
			EN_OBJ_Z.CUT_EFFECT);
		DrawEffect(BManagerSc.PlayerPoolObj[(int)(TekiType == EN_TEKI_TYPE.S ? EN_POOL_OBJ.DAMAGE_EFFECT_S : EN_POOL_OBJ.DAMAGE_EFFECT_L)].GetInstance(),
			EN_OBJ_Z.BLOOD_EFFECT);
		DrawEffect(BManagerSc.GetTekiDamageObj(), EN_OBJ_Z.BLOOD_JIMEN);
		if (critical) BManagerSc.CameraYurasu_1();

		if (NowHp <= 0.0)
		{
			// Clamping to zero draws an empty bar before death.
			NowHp = 0.0;
			DrawHp();
			TekiDie();
			return;
		}

		// 1未満になったら桁を下げる
		while (NowHp < 1.0 && NowHpKei > 0)
		{
			BManagerSc.Seikika(ref NowHp, ref NowHpKei);
		}
		DrawHp();
	}

	// HPバー
	void DrawHp()
	{
		if (HpSliderSc != null)
		{
			// The current HP is shifted to the maximum's exponent. With max 5 × 10^3 and now 8 ×
			// 10^2, the fraction is 0.8 / 5 = 0.16.
			HpSliderSc.SetHpSlider((float)(NowHp * System.Math.Pow(10.0, NowHpKei - MaxHpKei) / MaxHp));
		}
	}

	// プールから出したエフェクトを敵の位置に置く
	void DrawEffect(GameObject go, EN_OBJ_Z z)
	{
		if (go == null)
		{
			Debug.LogError("敵エフェクトのプール不足");
			return;
		}
		Vector3 pos = transform.position;
		// The EN_OBJ_Z value becomes the depth, which keeps effects layered.
		pos.z = (float)z;
		go.transform.position = pos;
		// A pooled copy may keep an earlier rotation, so it is reset.
		go.transform.localRotation = Quaternion.identity;
	}

	// 死亡
	void TekiDie()
	{
		// DIE is set first, so later hits are refused by CheckDamageUkereru.
		Teki_Status = EN_TEKI_STATUS.DIE;
		MoveFlg = false;
		BaseTekiSc.ColliderOnOff(false);
		MarkerOnOff(false);
		BaseTekiSc.DieAnime();

		DrawEffect(BManagerSc.PlayerPoolObj[(int)(TekiType == EN_TEKI_TYPE.S ? EN_POOL_OBJ.DIE_EFFECT_S : EN_POOL_OBJ.DIE_EFFECT_L)].GetInstance(),
			EN_OBJ_Z.BLOOD_EFFECT);
		DrawEffect(BManagerSc.GetTekiDieObj(), EN_OBJ_Z.BLOOD_JIMEN);
		BManagerSc.CameraYurasu_2();

		// 魂がプレイヤーへ飛ぶ
		GameObject tama = BManagerSc.PlayerPoolObj[(int)EN_POOL_OBJ.TAMASII_S + (int)TamasiiKind].GetInstance();
		// The pool index is TAMASII_S offset by TamasiiKind's value.
		if (tama != null)
		{
			Vector3 pos = transform.position;
			pos.z = (float)EN_OBJ_Z.TAMASII;
			tama.transform.position = pos;
			// 敵は先に消えるので, バトルマネージャーで動かす
			BManagerSc.StartCoroutine(TamasiiCoroutine(tama, PlayerSc));
		}

		// 経験値 ( 経験値パッシブ, 広告効果ありなら2倍 )
		double exp = Exp * BManagerSc.PDataMSc.Passive_Data[(int)EN_PASSIVE_KIND.EN_EXP_UP];
		// With Exp 10 and a passive of 1.5, an active ad effect gives 30.
		if (BManagerSc.KoukokuKouka != EN_DOUGAKOUKOKU_KIND.NON)
		{
			exp *= 2.0;
		}
		PlayerSc.GetExp(exp);

		// 宝
		if (TakaraFlg)
		{
			BManagerSc.CheckTakaraDrop(transform.position);
		}

		StartCoroutine(DieCoroutine());
	}

	// 死亡アニメを見せてから消える
	IEnumerator DieCoroutine()
	{
		Teki_Status = EN_TEKI_STATUS.DIE_ANIME;
		yield return new WaitForSeconds(1.0f);
		Teki_Status = EN_TEKI_STATUS.DESTROY;
		// The enemy is deactivated, not destroyed.
		gameObject.SetActive(false);
	}

	// 魂をプレイヤーまで飛ばして消す
	static IEnumerator TamasiiCoroutine(GameObject tama, PlayerScript player_sc)
	{
		Vector3 start = tama.transform.position;
		float ct = 0.0f;
		while (ct < TAMASII_TIME)
		{
			yield return null;
			// 途中で消えていたら終わり
			if (tama == null || !tama.activeSelf) yield break;
			// The goal is read again each frame, so the soul follows a moving player while keeping
			// its own depth.
			ct += Time.deltaTime;
			Vector3 goal = player_sc.transform.position;
			goal.z = start.z;
			tama.transform.position = Vector3.Lerp(start, goal, Mathf.Clamp01(ct / TAMASII_TIME));
		}
		// An inactive copy is free again for PoolScript.GetInstance.
		tama.SetActive(false);
	}

	// 次の攻撃を決める ( 今の攻撃を RenzokuAtkCt 回続けたら, 次の番号の攻撃へ )
	public void NextAtkKimeru()
	{
		ST_ATK_DATA[] atk_data = BaseTekiSc.AtkData;
		// Max(1, …) makes a count of zero or less mean one use. With RenzokuAtkCt 2 on entry 0,
		// calls 1 and 2 keep entry 0, and call 3 moves to entry 1 with AtkCt 1. The index wraps to
		// 0 after the last entry.
		if (AtkCt >= Mathf.Max(1, atk_data[NextAtkNo].RenzokuAtkCt))
		{
			NextAtkNo = (NextAtkNo + 1) % atk_data.Length;
			AtkCt = 0;
		}
		AtkCt++;

		// AlarmEnd turns ATK back into IDLE; both states keep moving in Update.
		if (Teki_Status == EN_TEKI_STATUS.IDLE) Teki_Status = EN_TEKI_STATUS.ATK;
	}

	// アラームが終わったので攻撃する pos:アラームの位置
	public void AlarmEnd(Vector3 pos)
	{
		// 死んでいる時, バトルが終わっている時は撃たない
		if (Teki_Status >= EN_TEKI_STATUS.DIE) return;
		// No new attacks start once the battle is over.
		if (BManagerSc.GameStatus == EN_GAME_STATUS.GAMEOVER || BManagerSc.GameStatus == EN_GAME_STATUS.GAMECLEAR) return;

		if (Teki_Status == EN_TEKI_STATUS.ATK) Teki_Status = EN_TEKI_STATUS.IDLE;

		ST_ATK_DATA data = BaseTekiSc.AtkData[NextAtkNo];
		switch (data.AtkKind)
		{
			case EN_TEKI_ATK_KIND.NON:
				break;
			case EN_TEKI_ATK_KIND.HANI_PLAYER:
			case EN_TEKI_ATK_KIND.HANI_RANDOM:
				// Both kinds are checked the same way here; only pos and HaniRange matter.
				HaniAtk(pos, data.HaniRange);
				break;
			case EN_TEKI_ATK_KIND.BLOCK:
				// The vectors send blocks down, left and right.
				BlockAtk(data, pos, new Vector2(0.0f, -1.0f));
				break;
			case EN_TEKI_ATK_KIND.KABE1_WALL:
				BlockAtk(data, pos, new Vector2(-1.0f, 0.0f));
				break;
			case EN_TEKI_ATK_KIND.KABE2_WALL:
				BlockAtk(data, pos, new Vector2(1.0f, 0.0f));
				break;
			default:
				// TamaAtk has no default case, so kinds that are not listed there fire nothing.
				StartCoroutine(TamaRenshaCoroutine(data, pos));
				break;
		}
	}

	// 範囲攻撃 主人公の当たり判定が範囲の中なら当たり ( 無敵中は当たり判定が消えている )
	void HaniAtk(Vector3 pos, float range)
	{
		GameObject atari = GameObject.FindWithTag(Tag.PlayerAtariTag);
		if (atari == null) return;

		// Dropping z measures distance on the screen plane; an offset of (0.6, 0.8) is exactly 1,
		// so a range of 1 hits.
		Vector3 vec = atari.transform.position - pos;
		vec.z = 0.0f;
		if (vec.magnitude <= range)
		{
			PlayerAtkHit(PlayerSc, atari);
		}
	}

	// ブロック ( 下に落ちる, 左右の壁へ動く )
	void BlockAtk(ST_ATK_DATA data, Vector3 pos, Vector2 vec)
	{
		GameObject go = Instantiate(data.AtkObj);
		pos.z = (float)EN_OBJ_Z.TEKI_TAMA;
		go.transform.position = pos;

		TekiBlockScript block_sc = go.GetComponent<TekiBlockScript>();
		// The block is started waiting, with no direction or speed, and TekiBlockScript moves it
		// along MoveVec.
		block_sc.TekiTamaSc.TamaStart(PlayerSc, Vector3.zero, 0.0f, EN_TAMADOUSA.WAIT);
		block_sc.MoveVec = vec;
		block_sc.MoveFlg = true;
		block_sc.SetMove();
	}

	// 弾の連射 ( RenshaCt 回, RenshaWait 秒ごと )
	IEnumerator TamaRenshaCoroutine(ST_ATK_DATA data, Vector3 pos)
	{
		float wait_ct = data.RenshaWait;
		// 0秒だと大変なことになるので, 最小時間で待たせてやる
		if (wait_ct <= 0.0f) wait_ct = 0.3f;

		TamaAtk(data, pos);
		// The first shot fires at once and RenshaCt − 1 more follow. RenshaCt 3 with a 0.5 s wait
		// fires at 0, 0.5 and 1.0 s, and a count of 1 or less fires once. Every shot uses the
		// alarm position, not the enemy's current position.
		for (int i = 0; i < data.RenshaCt - 1; i++)
		{
			yield return new WaitForSeconds(wait_ct);
			if (Teki_Status >= EN_TEKI_STATUS.DIE) yield break;
			TamaAtk(data, pos);
		}
	}

	// 攻撃の種類ごとの弾の向き
	void TamaAtk(ST_ATK_DATA data, Vector3 pos)
	{
		// プレイヤーへの角度
		Vector3 pv = PlayerSc.transform.position - pos;
		// The player angle is taken once per volley; the 3-way volley spreads ±20° around it.
		float pangle = Mathf.Atan2(pv.y, pv.x) * Mathf.Rad2Deg;

		switch (data.AtkKind)
		{
			case EN_TEKI_ATK_KIND.BALL_NORMAL:
				TamaShot(data, pos, MukiAngle(EN_TAMA_MUKI.DOWN));
				break;
			case EN_TEKI_ATK_KIND.BALL_PLAYER:
				TamaShot(data, pos, pangle);
				break;
			case EN_TEKI_ATK_KIND.BALL_PLAYER_3WAY:
				TamaShot(data, pos, pangle - 20.0f);
				TamaShot(data, pos, pangle);
				TamaShot(data, pos, pangle + 20.0f);
				break;
			case EN_TEKI_ATK_KIND.BALL_UPDOWN:
				TamaShot(data, pos, MukiAngle(EN_TAMA_MUKI.UP));
				TamaShot(data, pos, MukiAngle(EN_TAMA_MUKI.DOWN));
				break;
			case EN_TEKI_ATK_KIND.BALL_LR:
				TamaShot(data, pos, MukiAngle(EN_TAMA_MUKI.LEFT));
				TamaShot(data, pos, MukiAngle(EN_TAMA_MUKI.RIGHT));
				break;
			case EN_TEKI_ATK_KIND.BALL_3WAY:
				TamaShot(data, pos, MukiAngle(EN_TAMA_MUKI.DOWN_LEFT));
				TamaShot(data, pos, MukiAngle(EN_TAMA_MUKI.DOWN));
				TamaShot(data, pos, MukiAngle(EN_TAMA_MUKI.DOWN_RIGHT));
				break;
			case EN_TEKI_ATK_KIND.BALL_JYUUJI:
				TamaShot(data, pos, MukiAngle(EN_TAMA_MUKI.UP));
				TamaShot(data, pos, MukiAngle(EN_TAMA_MUKI.DOWN));
				TamaShot(data, pos, MukiAngle(EN_TAMA_MUKI.LEFT));
				TamaShot(data, pos, MukiAngle(EN_TAMA_MUKI.RIGHT));
				break;
			case EN_TEKI_ATK_KIND.BALL_NANAME:
				TamaShot(data, pos, MukiAngle(EN_TAMA_MUKI.UP_LEFT));
				TamaShot(data, pos, MukiAngle(EN_TAMA_MUKI.UP_RIGHT));
				TamaShot(data, pos, MukiAngle(EN_TAMA_MUKI.DOWN_LEFT));
				TamaShot(data, pos, MukiAngle(EN_TAMA_MUKI.DOWN_RIGHT));
				break;
		}
	}

	// 向きの角度 ( DOWN:-90度 から時計回りに45度ずつ )
	static float MukiAngle(EN_TAMA_MUKI muki)
	{
		// A value of 2 gives -180°, pointing along -x.
		return -90.0f - 45.0f * (int)muki;
	}

	// 弾を1発撃つ angle:向き(度)
	void TamaShot(ST_ATK_DATA data, Vector3 pos, float angle)
	{
		GameObject go = Instantiate(data.AtkObj);
		pos.z = (float)EN_OBJ_Z.TEKI_TAMA;
		go.transform.position = pos;

		float rad = angle * Mathf.Deg2Rad;
		// The angle becomes a unit direction; -90° gives (0, -1).
		go.GetComponent<TekiTamaScript>().TamaStart(PlayerSc, new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0.0f),
			data.Speed, EN_TAMADOUSA.LINE);
	}

	// 敵の攻撃が主人公の当たり判定に届いた ( 無敵中はハートが減らない )
	public static void PlayerAtkHit(PlayerScript player_sc, GameObject atari_obj)
	{
		// This is static, so shots and blocks can call it without an enemy. An inactive parent
		// also hides the hit box through activeInHierarchy.
		if (player_sc.MutekiFlg || !atari_obj.activeInHierarchy) return;

		player_sc.HpChange(-1);
	}
}
