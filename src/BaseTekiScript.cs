/*
 * Drives one enemy's base body: its attack data, animator, sprite meshes, colliders and
 * target-marker objects. Start caches the battle manager, hides the marker, pushes the attack
 * point to Z -16, hashes the animator parameter names and plays idle. An attack begins in
 * AtkAnimeStart, which has TekiScript choose the next attack, starts the warning alarms and then
 * triggers the attack animation. Alarms are taken from the battle manager's pool. Area attacks of
 * kind HANI_PLAYER or HANI_RANDOM fire repeated alarms through a coroutine, and other attacks
 * place one alarm at the attack point. SetTekiScript must run before any alarm method, because
 * those methods read MyTekiSc.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseTekiScript : MonoBehaviour
{
	// 攻撃データ配列 ベースに持たせることで, こいつを作るだけで出現できるように
	public ST_ATK_DATA[] AtkData;
	// 動きの種類 ( 0:停止 1:前後移動 2:後退, じわじわ近づく(3以降はまだ無し) )
	public EN_TEKI_MOVE TekiMovePatarn;
	// 攻撃を定める場所
	public Transform AtkPointTransform;

	// 攻撃前アラーム時間
	public float AlarmTime;

	// 敵アニメーター はここから持っていく
	[SerializeField]
	Animator MyAnimator;

	// スプライトメッシュ はここから持っていく
	[SerializeField]
	Anima2D.SpriteMeshInstance[] SpMeshArray;

	/// <summary>
	/// Created in Awake; ColliderOnOff toggles every entry.
	/// </summary>
	[HideInInspector]
	public List<Collider2D> MyColliders;

	/// <summary>
	/// Set by SetTekiScript. The alarm methods read NextAtkNo, Teki_Status and PlayerSc through it.
	/// </summary>
	[HideInInspector]
	public TekiScript MyTekiSc;

	// アニメーターに渡すパラメータID 0:ATK 1:DIE
	int[] AnimaID;

	// ターゲットマーカーへのリンク
	public GameObject TargetMarker;
	// ターゲット中のスプライトへのリンク
	public GameObject TargetSpriteBlue;
	public GameObject TargetSpriteRed;

	// バトルマネージャーへのリンク
	BattleManagerScript BManagerSc;

	// Use this for initialization
	void Awake()
	{
		// リストの初期化
		MyColliders = new List<Collider2D>();
	}

	/// <summary>
	/// Start runs after Awake, so MyColliders already exists by this point.
	/// </summary>
	void Start()
	{
		// バトルマネージャへのリンクを得る
		BManagerSc = GameObject.FindWithTag("BattleManagerTag").GetComponent<BattleManagerScript>();

		// ターゲットマーカー非表示
		TargetMarker.SetActive(false);

		// 攻撃予定地は近くに置いておく ( Z = -16.0f)
		Vector3 pos = AtkPointTransform.position;
		// Z is forced to -16 for the attack point.
		pos.z = -16.0f;
		AtkPointTransform.position = pos;

		// AnimaIDセット
		AnimaID = new int[2];
		// Names are hashed once. Index 0 is a trigger (attack) and index 1 is a bool (death).
		AnimaID[0] = Animator.StringToHash("AtkTrig");
		AnimaID[1] = Animator.StringToHash("DieFlg");

		// This must come after AnimaID is built, because IdleAnime indexes AnimaID[1].
		IdleAnime();
	}

	/// <summary>
	/// The GameObject passed in must carry a TekiScript.
	/// </summary>
	public void SetTekiScript(GameObject go)
	{
		// 参照のやりとりを減らすため, 初めにリンクを得ておく
		MyTekiSc = go.GetComponent<TekiScript>();
	}

	// アイドルアニメーション
	public void IdleAnime()
	{
		// A base with no animator is allowed; the animation calls then do nothing.
		if (MyAnimator != null)
		{
			// 死にフラグオフ
			MyAnimator.SetBool(AnimaID[1], false);
		}
	}

	// ダメージを受けた時の演出
	public void DamageRed()
	{
		// Runs as a coroutine, so the caller does not wait out the 0.3-second flash.
		StartCoroutine(MeshTenmetuCoroutine());
	}

	// 美しい赤点滅コルーチン テスト済み
	IEnumerator MeshTenmetuCoroutine()
	{
		// 配列数０だったら, 尽きてもらう
		if (SpMeshArray.Length == 0) yield break;

		// メッシュを赤くする まっか
		for (int i = 0; i < SpMeshArray.Length; i++)
		{
			// All meshes turn red together; an empty array exits before this point.
			SpMeshArray[i].color = Color.red;
		}

		// 0.3f秒待つ
		yield return new WaitForSeconds(0.3f);

		// メッシュを白くする ピュア
		for (int i = 0; i < SpMeshArray.Length; i++)
		{
			// Meshes are set to white afterwards, not back to any earlier color.
			SpMeshArray[i].color = Color.white;
		}
	}

	// 死亡アニメーション
	public void DieAnime()
	{
		if (MyAnimator != null)
		{
			// 死にフラグオン
			MyAnimator.SetBool(AnimaID[1], true);
		}
	}

	// 攻撃アニメーション
	public void AtkAnimePlay()
	{
		if (MyAnimator != null)
		{
			// Attack uses a trigger, while death uses a bool that stays set until IdleAnime clears
			// it.
			MyAnimator.SetTrigger(AnimaID[0]);
		}
	}

	// コライダーのON / OFF
	public void ColliderOnOff(bool tb)
	{
		// An empty list makes this a no-op.
		for (int i = 0; i < MyColliders.Count; i++)
		{
			MyColliders[i].enabled = tb;
		}
	}

	// アラーム演出開始
	public void AlarmStart()
	{
		// 次攻撃が範囲(対プレイヤー)攻撃 攻撃から始まっている場合, 
		if(AtkData[MyTekiSc.NextAtkNo].AtkKind == EN_TEKI_ATK_KIND.HANI_PLAYER)
		{
			// Area attack kinds get a burst, with a placement method called once per shot. Every
			// other kind gets one alarm on the attack point.
			StartCoroutine(HaniAtkCoroutine(PlayerHaniAtk_Alarm));
		}
		else if (AtkData[MyTekiSc.NextAtkNo].AtkKind == EN_TEKI_ATK_KIND.HANI_RANDOM)
		{
			StartCoroutine(HaniAtkCoroutine(HaniRandomAtk_Alarm));
		}
		else
		{
			// The range is divided by the enemy's x scale and widened by 5%: HaniRange 2 with
			// scale 0.5 gives 2 × 2 × 1.05 = 4.2. This alarm is parented to the enemy below; the
			// other two alarm methods are not parented and do not divide.
			GameObject go;

			// 正規化(nomalize172):1/AtkData[MyTekiSc.NextAtkNo].Range.xで元のスケールに直す
			float radius = AtkData[MyTekiSc.NextAtkNo].HaniRange  * (1.0f/MyTekiSc.gameObject.transform.localScale.x) * 1.05f;

			// AlarmScriptをプールから引っ張ってくる
			go = BManagerSc.PlayerPoolObj[(int)(EN_POOL_OBJ.ATK_ALARM)].GetInstance();
			// If the pool is empty, an error is logged and this returns, but AtkAnimeStart still
			// plays the attack animation.
			if (go != null)
			{				
				go.transform.parent = this.gameObject.transform;
				go.transform.position = AtkPointTransform.position;
			}
			else
			{
				Debug.LogError("ATK ALARM 足りないよ");
				return;
			}

			// ここでZ位置を調整する
			Vector3 vec3 = go.transform.position;
			// The Z value comes from the EN_OBJ_Z enum, cast to float.
			vec3.z = (float)EN_OBJ_Z.TEKI_ALARM;
			go.transform.position = vec3;

			// BaseTekiScriptクラスと敵アクション番号を渡す　ReleaseTekiの中も同様
			go.GetComponent<AlarmScript>().StartAlarm(this, AtkData[MyTekiSc.NextAtkNo].HaniFlg,
				radius);
		}
	}

	/// <summary>
	/// Places one unparented alarm at a random world point, with x in -2.5..2.5 and y in -4..4.
	/// </summary>
	private void HaniRandomAtk_Alarm(int ano)
	{
		GameObject go;
		// 正規化(nomalize172):1/AtkData[MyTekiSc.NextAtkNo].Range.xで元のスケールに直す
		float radius = AtkData[ano].HaniRange * 1.05f;

		float rand_x = Random.Range(-2.5f, 2.5f);
		float rand_y = Random.Range(-4.0f, 4.0f);
		// AlarmScriptをプールから引っ張ってくる
		go = BManagerSc.PlayerPoolObj[(int)(EN_POOL_OBJ.ATK_ALARM)].GetInstance();
		if (go != null)
		{
			go.transform.position = new Vector3(rand_x, rand_y, 0.0f);
			go.transform.localRotation = Quaternion.identity;
		}
		else
		{
			Debug.LogError("ATK ALARM 足りないよ");
			return;
		}

		// ここでZ位置を調整する
		Vector3 vec3 = go.transform.position;
		vec3.z = (float)EN_OBJ_Z.TEKI_ALARM;
		go.transform.position = vec3;

		// BaseTekiScriptクラスと敵アクション番号を渡す　ReleaseTekiの中も同様
		go.GetComponent<AlarmScript>().StartAlarm(this, AtkData[ano].HaniFlg,
			radius);
	}

	/// <summary>
	/// Places one alarm at the player's position at the moment of the call, so each shot in a burst
	/// is aimed again.
	/// </summary>
	private void PlayerHaniAtk_Alarm(int ano)
	{
		GameObject go;
		// 正規化(nomalize172):1/AtkData[MyTekiSc.NextAtkNo].Range.xで元のスケールに直す
		float radius = AtkData[ano].HaniRange  * 1.05f;

		// AlarmScriptをプールから引っ張ってくる
		go = BManagerSc.PlayerPoolObj[(int)(EN_POOL_OBJ.ATK_ALARM)].GetInstance();
		if (go != null)
		{
			go.transform.position = MyTekiSc.PlayerSc.gameObject.transform.position;
			go.transform.localRotation = Quaternion.identity;
		}
		else
		{
			Debug.LogError("ATK ALARM 足りないよ");
			return;
		}

		// ここでZ位置を調整する
		Vector3 vec3 = go.transform.position;
		vec3.z = (float)EN_OBJ_Z.TEKI_ALARM;
		go.transform.position = vec3;

		// BaseTekiScriptクラスと敵アクション番号を渡す　ReleaseTekiの中も同様
		go.GetComponent<AlarmScript>().StartAlarm(this, AtkData[ano].HaniFlg,
			radius);
	}

	// 範囲連射タイプの攻撃
	IEnumerator HaniAtkCoroutine(System.Action<int> Func)
	{
		// The wait and the count are read once, when the burst starts; each shot still passes the
		// current NextAtkNo.
		float wait_ct = AtkData[MyTekiSc.NextAtkNo].RenshaWait;
		// The first shot fires at once, then ct - 1 more follow. For ct 3 with a wait of 0.5,
		// shots land at 0, 0.5 and 1.0 seconds; for ct 1 or less, only one shot fires.
		int ct = AtkData[MyTekiSc.NextAtkNo].RenshaCt;

		// 0秒だと大変なことになるので, 最小時間で待たせてやる
		if (wait_ct <= 0.0f) wait_ct = 0.3f;

		// とりあえず1発カマす
		Func(MyTekiSc.NextAtkNo);

		// 残りは回数分, 待ち時間だけ待って連射する
		for (int i = 0; i < ct - 1; i++)
		{
			// Waits of zero or less were already raised to 0.3 seconds.
			yield return new WaitForSeconds(wait_ct);

			// 死んでたら抜ける
			if (MyTekiSc.Teki_Status >= EN_TEKI_STATUS.DIE) yield break;
			// The status check just before this relies on every status from DIE onward counting as
			// dead, so a dying enemy stops its remaining shots.
			Func(MyTekiSc.NextAtkNo);
		}
	}

	// アニメーションイベントから呼ばれる攻撃開始下準備メソッド
	public void AtkAnimeStart()
	{
		// 次の攻撃を決める
		MyTekiSc.NextAtkKimeru();

		// 攻撃前アラームを開始
		AlarmStart();

		// アタックアニメ開始
		AtkAnimePlay();
	}
}
