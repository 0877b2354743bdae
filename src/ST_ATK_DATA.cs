using UnityEngine;

/// <summary>
/// Serializable struct, so it appears in the Inspector; copies are independent, so changes must go
/// to the stored element.
/// </summary>
[System.Serializable]
public struct ST_ATK_DATA
{
    /// <summary>
    /// 攻撃タイプ
    /// </summary>
    public EN_TEKI_ATK_KIND AtkKind;
    /// <summary>
    /// 攻撃のObj
    /// </summary>
    public GameObject AtkObj;
    /// <summary>
    /// 攻撃球の速度 これの回数
    /// </summary>
    public float Speed;
    /// <summary>
    /// 次の攻撃までの待ち時間無しでの回数
    /// </summary>
    [Header("次の攻撃までの待ち時間無しでの回数")]
    public int RenzokuAtkCt;
    /// <summary>
    /// 攻撃の間隔
    /// </summary>
    [Header("特殊")]
    public float fnum1;
    /// <summary>
    /// １回の攻撃での連射
    /// </summary>
    [Header("１回の攻撃での連射")]
    public int RenshaCt;
    /// <summary>
    /// 連射時の間隔
    /// </summary>
    public float RenshaWait;
    /// <summary>
    /// 前にいるかの予告
    /// </summary>
    [Header("予告のON/OFF Rnageには弾のCollider範囲を入れる")]
    public bool HaniFlg;
    /// <summary>
    /// 予告範囲
    /// </summary>
    public float HaniRange;
}
