/// <summary>
/// シーンのオブジェクトに付けるタグ名 ( GameObject.FindWithTag で探す )
/// </summary>
public static class Tag
{
	// プールしたオブジェクトを戻す親
	public const string ObjectPoolTag = "ObjectPoolTag";
	// フェード用キャンバス
	public const string FadeCanvasTag = "FadeCanvasTag";
	// 主人公の当たり判定 ( 敵の弾と範囲攻撃が当たる所 )
	public const string PlayerAtariTag = "PlayerAtariTag";
}
