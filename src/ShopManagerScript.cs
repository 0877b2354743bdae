/*
 * Runs the shop panel: ReDrawBuyObj picks which BuyScript rows show from saved flags and player
 * level and places the ad-removal row below them, and BuyButtonOn maps the EN_BUY_KIND a row
 * reports to the matching Purchaser call. Ticket redraws and leaving the shop go to ManagerObj by
 * SendMessage, so that object needs DrawTicket and ShopBackButtonOn methods.
 */
using UnityEngine;

public class ShopManagerScript : MonoBehaviour {
    [SerializeField] private GameObject ManagerObj;

    [SerializeField] private BuyScript[] BuySc;
    //データ管理クラス
    private PlayerDataManagerScript PDataMSc;
    private Purchaser Purch;

    void Awake ()
    {
        Purch = SingletonMonoBehaviour<Purchaser>.Instance;
        PDataMSc = SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;
    }

    void Start()
    {
        ReDrawBuyObj();
    }

	public void ReDrawBuyObj ()
    {
        // BuySc indices are fixed: rows 0 and 1 swap on OneTimeKakinFlg, row 4 is hidden below
        // level check 20 and row 5 below 100, and row 6 is the ad-removal row. Ct counts the rows
        // above row 6, starting at 3; e.g. both level checks passing give Ct 5, so row 6 sits at y
        // = -5*120+340 = -260.
        int Ct = 0;
        //初回限定購入可能チェック
        if (PDataMSc.GameData.OneTimeKakinFlg == true)
        {
            BuySc[0].gameObject.SetActive(true);
            BuySc[1].gameObject.SetActive(false);
        }
        else
        {
            BuySc[1].gameObject.SetActive(true);
            BuySc[0].gameObject.SetActive(false);
        }
        Ct = 3;
        //プレイヤーレベル
        if (PDataMSc.CheckAddPlayerLv(20) == false)
        {
            BuySc[4].gameObject.SetActive(false);
            BuySc[5].gameObject.SetActive(false);
        }
        else
        {
            Ct++;
            if (PDataMSc.CheckAddPlayerLv(100) == false)
            {
                BuySc[5].gameObject.SetActive(false);
            }
            else
            {
                Ct++;
            }
        }
        //広告削除ボタン表示
        if (PDataMSc.GameData.KoukokuSakujyoFlg == false)
        {
            BuySc[6].gameObject.SetActive(true);
            BuySc[6].SetPosition(Ct);
        }
        else
        {
            BuySc[6].gameObject.SetActive(false);
        }

        DrawTicketNum();
    }

    public void BuyButtonOn(EN_BUY_KIND kakin_kind)
    {
        // A kind with no matching branch does nothing.
        if (kakin_kind == EN_BUY_KIND.TICKET_S)
        {
            Purch.Buy_Ticket_S_Consumable();
        }
        else if (kakin_kind == EN_BUY_KIND.TICKET_M)
        {
            Purch.Buy_Ticket_M_Consumable();
        }
        else if (kakin_kind == EN_BUY_KIND.TICKET_L)
        {
            Purch.Buy_Ticket_L_Consumable();
        }
        else if (kakin_kind == EN_BUY_KIND.ONE_TICKET_S)
        {
            Purch.Buy_Ticket_ONE_Consumable();
        }
        else if (kakin_kind == EN_BUY_KIND.PLAYER_S)
        {
            Purch.Buy_PlayerLv_S_Consumable();
        }
        else if (kakin_kind == EN_BUY_KIND.PLAYER_L)
        {
            Purch.Buy_PlayerLv_L_Consumable();
        }
        else if (kakin_kind == EN_BUY_KIND.DEL_ADS)
        {
            Purch.Buy_DelAds_Consumable();
        }
    }

    public void FukugenButtonOn()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);
        Purch.RestorePurchases();
    }

    public void DrawTicketNum()
    {
        // SendMessage reaches any DrawTicket method on ManagerObj's components; Unity logs an
        // error if there is none.
        ManagerObj.SendMessage("DrawTicket");
    }

    public void BackButtonOn()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);
        // Saves before ManagerObj's ShopBackButtonOn shows the main UI again.
        PDataMSc.SaveData();
        ManagerObj.SendMessage("ShopBackButtonOn");
    }
}
