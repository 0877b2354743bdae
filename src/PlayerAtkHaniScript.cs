using UnityEngine;

public class PlayerAtkHaniScript : MonoBehaviour
{
    [HideInInspector]
    public bool AtkOnFlg;
    // 範囲内にいるコライダーの数
    int InCt;

    // Start is called before the first frame update
    void Start()
    {
        AtkOnFlg = false;
    }

    /// <summary>
    /// The flag stays on while any collider is still inside.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        InCt++;
        AtkOnFlg = true;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        InCt--;
        AtkOnFlg = InCt > 0;
    }

    // 非表示の間に出たコライダーは数えない
    private void OnDisable()
    {
        InCt = 0;
        AtkOnFlg = false;
    }

}
