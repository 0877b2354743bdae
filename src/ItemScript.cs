/*
 * Drives one card in the item list. SetItemData binds it to an item kind and the parent view, then
 * DrawItem reads that item's saved level and its table entry to pick one of three layouts: maxed,
 * locked or upgradable. The buy and upgrade handlers recheck the ticket balance, play a sound and
 * an effect through the parent, change the level and tickets, and then have the parent redraw
 * every card and the ticket count. SetItemData must run first, since it fetches the manager that
 * every other method uses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using TMPro;

public class ItemScript : MonoBehaviour
{
    /// <summary>
    /// このクラスアイテムのアイテム種類
    /// </summary>
    private EN_ITEM_KIND ItemKind;
    /// <summary>
    /// 背景画像　
    /// </summary>
    [SerializeField] Image BackImage;
    /// <summary>
    /// アイテムの名前ラベル
    /// </summary>
    public TextMeshProUGUI TitleText;
    /// <summary>
    /// アイテムの説明ラベル
    /// </summary>
    public TextMeshProUGUI SetumeiText;
    /// <summary>
    /// アイテムのアイコン
    /// </summary>
    public Image IconImage;
    /// <summary>
    /// 使用数ラベル
    /// </summary>
    public TextMeshProUGUI UseNumText;
    /// <summary>
    /// 最大レベルオブジェクト
    /// </summary>
    public GameObject MaxLvObj;
    /// <summary>
    /// 現在レベルオブジェクト
    /// </summary>
    public GameObject LvObj;
    /// <summary>
    /// 現在レベルラベル
    /// </summary>
    public TextMeshProUGUI NowLvText;
    /// <summary>
    /// 次レベルラベル
    /// </summary>
    public TextMeshProUGUI NextLvText;
    /// <summary>
    /// ボタンオブジェクト（強化用）
    /// </summary>
    public GameObject KyoukaButtonObj;
    /// <summary>
    /// ボタンオブジェクト（開放用）
    /// </summary>
    public GameObject BuyButtonObj;
    /// <summary>
    /// 未所持オブジェクト
    /// </summary>
    [SerializeField] GameObject MishojiObj;
    /// <summary>
    /// ロックオブジェクト
    /// </summary>
    [SerializeField] GameObject LockObj;
    /// <summary>
    /// アイテムアトラス
    /// </summary>
    [SerializeField] SpriteAtlas ItemAtlas;
    /// <summary>
    /// 素材のアトラス
    /// </summary>
    [SerializeField] SpriteAtlas ItemUIAtlas;
    /// <summary>
    /// プレイヤーデータ管理スクリプト
    /// </summary>
    private PlayerDataManagerScript PDataMSc;
    /// <summary>
    /// アイテム画面スクリプト
    /// </summary>
    private ItemViewScript ItemVSc;

    /// <summary>
    /// アイテムデータをセット
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="oya_obj"></param>
    public void SetItemData(EN_ITEM_KIND kind, GameObject oya_obj)
    {
        // The singleton is fetched once and kept; DrawItem and both button handlers dereference it
        // without a null check.
        if (PDataMSc == null) { PDataMSc = PlayerDataManagerScript.Instance; }
         ItemKind = kind;
        // oya_obj must carry an ItemViewScript, because the button handlers call it for effects
        // and redraws.
        ItemVSc = oya_obj.GetComponent<ItemViewScript>();
        DrawItem();
    }
    /// <summary>
    /// アイテムを表示する
    /// </summary>
    public void DrawItem()
    {
        int kind_num = (int)ItemKind;
        // ItemLv and param are both indexed by the kind's integer value, so the enum order must
        // match both tables.
        int now_lv = PDataMSc.GameData.ItemLv[kind_num];
        Entity_ItemData.Param item = PDataMSc.ExItemData.param[kind_num];
        TitleText.text = item.Name;
        SetumeiText.text = item.Setumei;

        
        
        // Using >= rather than == means a level above MaxLv is also shown as maxed.
        if (now_lv >= item.MaxLv){
            MaxLvObj.SetActive(true);
            LvObj.SetActive(false);
            KyoukaButtonObj.SetActive(false);
            BuyButtonObj.SetActive(false);
            UseNumText.gameObject.SetActive(false);
            BackImage.sprite = ItemUIAtlas.GetSprite("item_bg_max");
             IconImage.sprite = ItemAtlas.GetSprite(item.IconName);
            LockObj.SetActive(false);
        }
        else if (now_lv == 0)
        {
            MaxLvObj.SetActive(false);
             LvObj.SetActive(false);
             KyoukaButtonObj.SetActive(false);
            LockObj.SetActive(true);
            // The negative BuyNum values -1, -10 and -2 give a locked card with no buy button and
            // no cost label.
            if (item.BuyNum == -1 || item.BuyNum == -10)
            {
                BackImage.sprite = ItemUIAtlas.GetSprite("item_bg");
                BuyButtonObj.SetActive(false);
                UseNumText.gameObject.SetActive(false);
            }
            else if(item.BuyNum == -2)
            {
                BackImage.sprite = ItemUIAtlas.GetSprite("item_bg");
                BuyButtonObj.SetActive(false);
                UseNumText.gameObject.SetActive(false);
            }
            else
            {
                BackImage.sprite = ItemUIAtlas.GetSprite("item_bg");
                // Formats with group separators, so 12345 shows as 12,345 under a culture that
                // uses commas.
                UseNumText.text = string.Format("{0:#,##0}", item.BuyNum);
                UseNumText.gameObject.SetActive(true);
                BuyButtonObj.SetActive(true);
                // The button stays active when greyed, so the price is checked again in
                // BuyButtonOn.
                if (PDataMSc.GameData.Ticket < item.BuyNum)
                {
                    Color color = new Color(0.5f, 0.5f, 0.5f);
                    BuyButtonObj.GetComponent<Image>().color = color;
                    UseNumText.color = color;

                }
            }                
            IconImage.sprite = ItemAtlas.GetSprite(item.IconName);
        }
        else
        {
            MaxLvObj.SetActive(false);
            KyoukaButtonObj.SetActive(true);
            BuyButtonObj.SetActive(false);
            // The cost is looked up by pattern and then by current level: at level 3 it reads
            // ItemLvupUse[2], the price of reaching level 4.
            int use_ticket = (int)PDataMSc.ExItemLvData.param[(int)item.UseItemNumPattern].ItemLvupUse[now_lv - 1];
            UseNumText.text = string.Format("{0:#,##0}", use_ticket);
            UseNumText.gameObject.SetActive(true);
            LvObj.SetActive(true);
            NowLvText.text = now_lv.ToString();
            // The next level is shown as now_lv + 1 without checking MaxLv, because this branch
            // only runs when now_lv is below MaxLv.
            NextLvText.text = (now_lv + 1).ToString();
            BackImage.sprite = ItemUIAtlas.GetSprite("item_bg");
            if (PDataMSc.GameData.Ticket < use_ticket)
            {
                Color color = new Color(0.5f, 0.5f, 0.5f);
                KyoukaButtonObj.GetComponent<Image>().color = color;
                UseNumText.color = color;

            }
            IconImage.sprite = ItemAtlas.GetSprite(item.IconName);
            LockObj.SetActive(false);
        }
    }
    /// <summary>
    /// 強化ボタン押した時の処理
    /// </summary>
    public void KyoukaButtonOn()
    {
        int kind_num = (int)ItemKind;
        Entity_ItemData.Param item = PDataMSc.ExItemData.param[kind_num];
        int now_lv = PDataMSc.GameData.ItemLv[kind_num];
        // The upgrade button is only shown for levels from 1 to MaxLv - 1, so in normal use now_lv
        // - 1 below is a valid index.
        if (now_lv == item.MaxLv){ return; }
        int use_ticket = (int)PDataMSc.ExItemLvData.param[(int)item.UseItemNumPattern].ItemLvupUse[now_lv - 1];
        // Rechecked here because DrawItem only greys an unaffordable button and leaves it
        // clickable.
        if (PDataMSc.GameData.Ticket < use_ticket) { return; }
       SoundManager.Instance.PlaySE(EN_SE_SYSTEM.SE_GRADE_UP, false);
        // The effect is placed at this card's world position before anything is redrawn.
        ItemVSc.DrawUpgrade(this.gameObject.transform.position);
        PDataMSc.AddItemData(ItemKind, false, 0);
       PDataMSc.SetChTicket(-use_ticket, false);
        // Every card in the parent's list is redrawn, since spending tickets can change which
        // other cards are affordable.
        ItemVSc.ReDrawItems();
        ItemVSc.DrawTicketNum();
    }
    /// <summary>
    /// Unlocks a locked item for its BuyNum in tickets, in the same order as KyoukaButtonOn: sound,
    /// effect, level change, ticket change, redraw.
    /// </summary>
    public void BuyButtonOn()
    {
        int kind_num = (int)ItemKind;
        Entity_ItemData.Param item = PDataMSc.ExItemData.param[kind_num];
        if (PDataMSc.GameData.Ticket < item.BuyNum) { return; }
        int now_lv = PDataMSc.GameData.ItemLv[kind_num];
        // A level above 0 means the item is already unlocked, which blocks a second purchase.
        if (now_lv > 0) { return; }
        SoundManager.Instance.PlaySE(EN_SE_SYSTEM.SE_PIRON, false);
        ItemVSc.DrawBuyAnime(this.gameObject.transform.position);
        PDataMSc.AddItemData(ItemKind, false, 0);
        PDataMSc.SetChTicket(-item.BuyNum, false);
        ItemVSc.ReDrawItems();
        ItemVSc.DrawTicketNum();
    }
}
