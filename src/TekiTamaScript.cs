using UnityEngine;

/// <summary>
/// One enemy shot (or the hurting part of a block): launched by TekiScript, it moves by its
/// EN_TAMADOUSA, costs the hero a heart when it reaches the hero's hurt box, and is removed on a
/// wall or the floor (straight shots) or when its life time runs out.
/// </summary>
public class TekiTamaScript : MonoBehaviour
{
	// 弾の動き ( NON:まだ撃たれていない LINE:まっすぐ WAIT:その場 )
	[HideInInspector]
	public EN_TAMADOUSA TamaDousa;

	// 消えるまでの時間
	public float LifeTime = 5.0f;

	// 撃った敵のターゲット ( プレイヤー )
	PlayerScript PlayerSc;

	// 進む向きと速さ
	Vector3 MoveVec;
	float Speed;

	float LifeCt;

	// 弾を撃ち出す
	public void TamaStart(PlayerScript player_sc, Vector3 vec, float speed, EN_TAMADOUSA dousa)
	{
		PlayerSc = player_sc;
		MoveVec = vec.normalized;
		Speed = speed;
		TamaDousa = dousa;
		LifeCt = LifeTime;
	}

	void Update()
	{
		// 撃たれるまでは何もしない
		if (TamaDousa == EN_TAMADOUSA.NON) return;

		if (TamaDousa == EN_TAMADOUSA.LINE)
		{
			transform.position += MoveVec * Speed * Time.deltaTime;
		}

		LifeCt -= Time.deltaTime;
		if (LifeCt <= 0.0f)
		{
			TamaEnd();
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (TamaDousa == EN_TAMADOUSA.NON) return;

		if (other.gameObject.CompareTag(Tag.PlayerAtariTag))
		{
			// 主人公に当たった
			TekiScript.PlayerAtkHit(PlayerSc, other.gameObject);
			if (TamaDousa == EN_TAMADOUSA.LINE) TamaEnd();
		}
		else if (TamaDousa == EN_TAMADOUSA.LINE &&
			(other.gameObject.CompareTag("KabeTag") || other.gameObject.CompareTag("YukaTag")))
		{
			// 壁か床で消える
			TamaEnd();
		}
	}

	// 弾を消す ( ブロックの中の弾ならブロックごと )
	void TamaEnd()
	{
		TamaDousa = EN_TAMADOUSA.NON;
		Destroy(transform.root.gameObject);
	}
}
