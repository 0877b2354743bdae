#pragma warning disable 0168
#pragma warning disable 0219

using UnityEngine;
using UnityEngine.SceneManagement;

using DG.Tweening;

//プレイヤーの攻撃が当たった時の情報
struct ST_ATK_ID
{
    public ST_ATK_ID(int id, int no, int weak)
    {
        this.id = id;
        this.no = no;
        this.weak = weak;
    }
    public int id;
    public int no;
    public int weak; //弱点かどうか
}
