using UnityEngine;
using UnityEngine.UI;

public class TabScript : MonoBehaviour
{
    public EN_ITEM_TAB ItemTabKind;
    /// <summary>
    /// タブの自分の画像
    /// </summary>
    private Image TabImage;
    /// <summary>
    /// アクティブ状態フラグ
    /// </summary>
    private bool ActiveFlg;
    /// <summary>
    /// アイテム画面スクリプト
    /// </summary>
    public ItemViewScript ItemViewSc;

    /// <summary>
    /// Awake変数初期化
    /// </summary>
    private void Awake()
    {
        // The tab's Image must be on the same object. SetTabData relies on Awake having run.
        TabImage = this.gameObject.GetComponent<Image>();
    }

    /// <summary>
    /// タブをセットする
    /// </summary>
    /// <param name="flg"></param>
    public void SetTabData(bool flg)
    {
        // White marks the active tab and grey marks the others.
        if (flg) {
            TabImage.color = Color.white;
        }
        else
        {
            TabImage.color = new Color(0.5f, 0.5f, 0.5f);
        }
        ActiveFlg = flg;
    }
    /// <summary>
    /// タブをタッチした時の処理
    /// </summary>
    public void TabTouch()
    {
        // Tapping the already active tab does nothing: no sound and no rebuild.
        if (ActiveFlg) { return; }
        SoundManager.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);
        ItemViewSc.ChangeTab(ItemTabKind);
    }
}
