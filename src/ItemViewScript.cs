/*
 * Runs the item screen. Awake builds a priority-sorted list of recommendable items, ChangeTab
 * marks the chosen tab and rebuilds the cards, and each ItemScript card calls back here for
 * effects, redraws and the ticket display. On the recommended tab, MakeOsusume picks up to eight
 * items by affordability and unlock state, and DrawOsusume creates cards for them; other tabs show
 * every item whose RareNum equals the tab value. Cards are kept in ItemObjList so they can be
 * redrawn in place or destroyed before the next build. Awake must run before ChangeTab, because it
 * creates the lists.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ItemViewScript : MonoBehaviour
{
    /// <summary>
    /// タブスクリプト
    /// </summary>
    public TabScript[] TabScs;
    /// <summary>
    /// 現在活性化しているタブ
    /// </summary>
    private EN_ITEM_TAB Active_Tab;
    /// <summary>
    /// アイテムオブジェクト
    /// </summary>
    public GameObject PreItemObj;
    /// <summary>
    /// スクロールオブジェクト
    /// </summary>
    public GameObject ScrollObj;
    /// <summary>
    /// スクロールコンテンツオブジェクト
    /// </summary>
    public GameObject ScrollContentObj;
    /// <summary>
    /// おすすめ無しオブジェクト
    /// </summary>
    public GameObject NotOsusumeTextObj;
    /// <summary>
    /// アイテムオブジェクトリスト
    /// </summary>
    private List<GameObject> ItemObjList; 

    /// <summary>
    /// プレイヤーデータ管理スクリプト
    /// </summary>
    private PlayerDataManagerScript PDataMSc;
    /// <summary>
    /// アイテムソートクラスリスト
    /// </summary>
    private List<ItemSortClass> SortList;
    /// <summary>
    /// おすすめアイテムリスト
    /// </summary>
    private List<EN_ITEM_KIND> OsusumeItemList;
    /// <summary>
    /// 管理とオブジェクト
    /// </summary>
    [SerializeField] GameObject ManagerObj;
    /// <summary>
    /// 購入アニメーション
    /// </summary>
    [SerializeField] Animator BuyAnimator;
    /// <summary>
    /// 強化アニメーション
    /// </summary>
    [SerializeField] Animator LevelUpAnimator;
    /// <summary>
    /// アニメーションを消すタイマー
    /// </summary>
    private Coroutine UpgradeTimer, BuyTimer;

    /// <summary>
    /// Awake変数初期化
    /// </summary>
    private void Awake()
    {
        // The manager singleton must already be set when this Awake runs, since the loop below
        // reads its item table.
        PDataMSc = PlayerDataManagerScript.Instance;
        ItemObjList = new List<GameObject>();
        OsusumeItemList = new List<EN_ITEM_KIND>();
        SortList = new List<ItemSortClass>();
        // EN_ITEM_MAXNUM (57) is the item count. Both this loop and MakeItems assume param and ItemLv
        // hold at least that many entries.
        for (int ii = 0; ii < (int)EN_ITEM_KIND.EN_ITEM_MAXNUM; ii++)
        {
            // Items with an Osusume value of 0 never enter SortList, so they can never be
            // recommended.
            if (PDataMSc.ExItemData.param[ii].Osusume != 0)
            {
                SortList.Add(new ItemSortClass((EN_ITEM_KIND)ii, (int)PDataMSc.ExItemData.param[ii].Osusume));
            }
        }
        // Sorts by Osusume in descending order, so priorities 5, 2, 9 become 9, 5, 2. List.Sort is
        // not stable, so items with equal priority may come out in any order.
        SortList.Sort((ItemSortClass a, ItemSortClass b) => {
            return b.Yuusendo - a.Yuusendo;
        });
    }
    // Start is called before the first frame update
    void Start()
    {

    }
    /// <summary>
    /// アイテムオブジェクトリストをクリアする
    /// </summary>
    private void ClearItemObjList()
    {
        for (int ii = 0; ii < ItemObjList.Count; ii++)
        {
            // Destroy takes effect at the end of the frame, and clearing the list right away keeps
            // ReDrawItems from touching the old cards.
            Destroy(ItemObjList[ii]);
        }
        ItemObjList.Clear();
    }
    /// <summary>
    /// おすすめを作る
    /// </summary>
    private void MakeOsusume()
    {
        // Candidates go into four buckets, each keeping SortList's priority order: 1 is locked and
        // affordable, 2 unlocked and affordable, 3 locked and unaffordable, 4 unlocked and
        // unaffordable.
        OsusumeItemList.Clear();
        List<EN_ITEM_KIND> OsusumeItemList_1 = new List<EN_ITEM_KIND>();
        List<EN_ITEM_KIND> OsusumeItemList_2 = new List<EN_ITEM_KIND>();
        List<EN_ITEM_KIND> OsusumeItemList_3 = new List<EN_ITEM_KIND>();
        List<EN_ITEM_KIND> OsusumeItemList_4 = new List<EN_ITEM_KIND>();
        for (int ii = 0; ii < SortList.Count; ii++)
        {
            Entity_ItemData.Param item = PDataMSc.ExItemData.param[(int)SortList[ii].ItemKind];
            int now_lv = PDataMSc.GameData.ItemLv[(int)SortList[ii].ItemKind];
            // Maxed items are skipped, and so is any item with a negative BuyNum, even after it is
            // unlocked.
            if (item.MaxLv > now_lv && item.BuyNum >= 0)//未解放購入できるアイテム
            {
                int use_ticket = 0;
                if (now_lv == 0)//未解放ならば、解放数から
                {
                    use_ticket = item.BuyNum;
                }
                else//解放済みなら、lvupから
                {
                    use_ticket = (int)PDataMSc.ExItemLvData.param[(int)item.UseItemNumPattern].ItemLvupUse[now_lv - 1];
                }
                if (PDataMSc.GameData.Ticket >= use_ticket)//所持
                {
                    if (now_lv == 0) { OsusumeItemList_1.Add(SortList[ii].ItemKind); }
                    else { OsusumeItemList_2.Add(SortList[ii].ItemKind); }
                }
                else//未所持
                {
                    if (now_lv == 0) { OsusumeItemList_3.Add(SortList[ii].ItemKind); }
                    else { OsusumeItemList_4.Add(SortList[ii].ItemKind); }
                }
            }
        }
        // Affordable items get 4 slots plus every slot the unaffordable items can't fill. With 1
        // unaffordable item, max is 7, giving up to 7 affordable items plus that 1. With 10
        // unaffordable and 2 affordable items, the result is 2 plus 6, which is 8.
        int max = 4;
        int mishoji_count = OsusumeItemList_4.Count + OsusumeItemList_3.Count;//未所持総数
        if (mishoji_count < 4) { max = max + (4 - mishoji_count); }//未所持総数が４以下なら、所持分をふやす
        for (int ii = 0; ii < OsusumeItemList_1.Count; ii++)
        {
            OsusumeItemList.Add(OsusumeItemList_1[ii]);
            if (OsusumeItemList.Count >= max) { break; }
        }
        // Bucket 2 only fills the slots below max that bucket 1 left open.
        if (OsusumeItemList.Count < max)
        {
            for (int ii = 0; ii < OsusumeItemList_2.Count; ii++)
            {
                OsusumeItemList.Add(OsusumeItemList_2[ii]);
                if (OsusumeItemList.Count >= max) { break; }
            }
        }
        // Buckets 3 and 4 ignore max and fill toward 8. The affordable count never exceeds 8 minus
        // the unaffordable count, so the total stays at 8 or below.
        for (int ii = 0; ii < OsusumeItemList_3.Count; ii++)
        {
            OsusumeItemList.Add(OsusumeItemList_3[ii]);
            if (OsusumeItemList.Count >= 8) { break; }
        }
        if (OsusumeItemList.Count < 8)
        {
            for (int ii = 0; ii < OsusumeItemList_4.Count; ii++)
            {
                OsusumeItemList.Add(OsusumeItemList_4[ii]);
                if (OsusumeItemList.Count >= 8) { break; }
            }
        }
    }
    /// <summary>
    /// おすすめを描く
    /// </summary>
    private void DrawOsusume()
    {
        if (OsusumeItemList.Count == 0)
        {
            NotOsusumeTextObj.SetActive(true);
            ScrollObj.SetActive(false);
            // The flag is only ever set to true here and is never cleared.
            if (PDataMSc.GameData.NotOsusumeFlg == false)
            {
                PDataMSc.GameData.NotOsusumeFlg = true;
            }
        }
        else
        {
            NotOsusumeTextObj.SetActive(false); 
            ScrollObj.SetActive(true);
            for (int ii = 0; ii < OsusumeItemList.Count; ii++)
            {
                // Cards are parented to the scroll content so they lay out inside the scroll view.
                GameObject obj = Instantiate(PreItemObj,ScrollContentObj.transform);
                obj.GetComponent<ItemScript>().SetItemData(OsusumeItemList[ii],this.gameObject);
                ItemObjList.Add(obj);
            }
        }
    }
    /// <summary>
    /// アイテムオブジェクトを作る
    /// </summary>
    private void MakeItems()
    {
        if (Active_Tab == EN_ITEM_TAB.OSUSUME)//おすすめ
        {
            MakeOsusume();
            DrawOsusume();
        }
        else//絞込み
        {
            ScrollObj.SetActive(true);
            NotOsusumeTextObj.SetActive(false);
            for (int ii = 0; ii < (int)EN_ITEM_KIND.EN_ITEM_MAXNUM; ii++)
            {
                // The tab's integer value is compared with RareNum, so the tab enum values must
                // equal the table's rarity numbers.
                if (PDataMSc.ExItemData.param[ii].RareNum == (int)Active_Tab)
                {
                    GameObject obj = Instantiate(PreItemObj, ScrollContentObj.transform);
                    obj.GetComponent<ItemScript>().SetItemData((EN_ITEM_KIND)ii,this.gameObject);
                    ItemObjList.Add(obj);
                }
            }
        }
    }
    /// <summary>
    /// アイテムを描く
    /// </summary>
    public void DrawItems()
    {
        // Old cards are destroyed first, so each build starts from an empty list and cards don't
        // pile up.
        ClearItemObjList();
        MakeItems();
    }
    /// <summary>
    /// アイテムを再描画
    /// </summary>
    public void ReDrawItems()
    {
        // Only existing cards are redrawn and the recommended set is not recomputed, so a card
        // bought from that tab stays until the tab is rebuilt.
        for(int ii = 0; ii < ItemObjList.Count; ii++)
        {
            ItemObjList[ii].GetComponent<ItemScript>().DrawItem();
        }
    }
    /// <summary>
    /// タブを変える
    /// </summary>
    /// <param name="tab_kind"></param>
    public void ChangeTab(EN_ITEM_TAB tab_kind)
    {
        Active_Tab = tab_kind;
        // The tab must be stored before DrawTab and DrawItems run, because both of them read
        // Active_Tab.
        DrawTab();
        DrawItems();
    }
    /// <summary>
    /// タブを描く
    /// </summary>
    private void DrawTab()
    {
        // Assumes TabScs has at least 6 entries, ordered so that index ii matches tab value ii;
        // only the matching tab is drawn as active.
        for (int ii = 0; ii < 6; ii++)
        {
            if (ii == (int)Active_Tab) { TabScs[ii].SetTabData(true); }
            else
            {
                TabScs[ii].SetTabData(false);
            }
        }
    }

    /// <summary>
    /// 強化アニメーションを描く
    /// </summary>
    public void DrawUpgrade(Vector3 pos)
    {
        LevelUpAnimator.gameObject.SetActive(true);
        // The animator keeps its own z, so only x and y follow the card.
        pos.z = LevelUpAnimator.gameObject.transform.position.z;
        LevelUpAnimator.gameObject.transform.position = pos;
        // Restarts the "Init" state on layer 0 from time 0, so a tap during a running effect
        // replays it from the start.
        LevelUpAnimator.Play("Init", 0, 0f);
        // A later tap restarts the 0.5 s timer, so the replayed effect runs its full time.
        if (UpgradeTimer != null) { StopCoroutine(UpgradeTimer); }
        UpgradeTimer = StartCoroutine(DrawUpgradeCoroutine());
    }
    private IEnumerator DrawUpgradeCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        LevelUpAnimator.gameObject.SetActive(false);
    }
    /// <summary>
    /// 購入アニメーションを描く
    /// </summary>
    public void DrawBuyAnime(Vector3 pos)
    {
        BuyAnimator.gameObject.SetActive(true);
        pos.z = BuyAnimator.gameObject.transform.position.z;
        BuyAnimator.gameObject.transform.position = pos;
        BuyAnimator.Play("Init", 0, 0f);
        // Follows the same restart rule as DrawUpgrade: a new tap cancels the pending hide and
        // starts a fresh 0.5 s timer.
        if (BuyTimer != null) { StopCoroutine(BuyTimer); }
        BuyTimer = StartCoroutine(DrawBuyAnimeCoroutine());
    }
    private IEnumerator DrawBuyAnimeCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        BuyAnimator.gameObject.SetActive(false);
    }
    /// <summary>
    /// チケットを描く
    /// </summary>
    public void DrawTicketNum()
    {
        // SendMessage calls a method named DrawTicket on the manager object's components; if none
        // has one, Unity logs an error by default.
        ManagerObj.SendMessage("DrawTicket");
    }
    /// <summary>
    /// バックボタンをおした時に処理
    /// </summary>
    public void BackButtonOn()
    {
        SoundManager.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);
        // Data is saved before the manager is told to leave, and 2 is passed with the message.
        PDataMSc.SaveData();
        ManagerObj.SendMessage("ItemViewBackButtonOn", 2);
    }
}
