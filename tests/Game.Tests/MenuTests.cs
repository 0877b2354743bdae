/*
 * Drives AreaSelectScene through GameHost. Open boots the scene on a fresh save folder, lets a
 * setup action change player data before the first frame, and then runs past the fade-in. Clicks
 * go to objects by name and method, and state is read back from the PlayerDataManagerScript
 * singleton and from printed engine output. Several tests reboot into Boot on the same data folder
 * to check that a change was saved. The shop tests rely on the test store: payments are declined
 * unless StandardPurchasingModule.Pays is set, and an offline buy never reaches the store.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Area select (list, pick, back to the title), the item screen and the shop, through
// AreaSelectScene as the host builds it.
public class MenuTests
{
    /// <summary>
    /// A getter is evaluated on every read, so after Run.Boot it returns whatever instance is
    /// current then.
    /// </summary>
    static PlayerDataManagerScript Pdm => SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;
    static GameObject Find(string name) => GameHost.Find(name);
    static void Click(string name, string method, int? arg = null) => GameHost.Click(name, method, arg);

    /// <summary>Area select with the fade over; setup runs before the first frame.</summary>
    static string Open(Action setup = null, RuntimePlatform platform = RuntimePlatform.Android, bool offline = false)
    {
        // Run.Boot returns the save folder, which is handed back so a test can later reboot onto
        // the same save.
        string data = Run.Boot("AreaSelectScene", platform, offline);
        setup?.Invoke();
        // Buttons are still ignored 1.2 seconds in and work at 1.6 (see
        // EveryButtonIsIgnoredUntilTheFadeEnds), so 1.6 seconds clears the fade.
        Engine.Run(1.6f);
        return data;
    }

    static ItemScript[] Rows()
    {
        // A frame is stepped before reading, so the list reflects the last tab or buy click.
        Engine.Step();
        Transform c = Find("ItemScrollContent").transform;
        return Enumerable.Range(0, c.childCount).Select(i => c.GetChild(i).GetComponent<ItemScript>()).ToArray();
    }

    /// <summary>
    /// This is the message label of the purchase result dialog, which is used for both declined and
    /// failed payments.
    /// </summary>
    static string Popup() => Find("KakinOKDialog").GetComponent<PopupScript>().SetumeiLabel.text;
    /// <summary>
    /// Each shop product gets a row named "Buy" plus its key, so a missing object means that row
    /// was not built.
    /// </summary>
    static bool Shown(string row) => Find("Buy" + row) != null;

    [Fact]
    public void AreaListFollowsClearsAndPickingAnAreaSavesItAndStartsTheBattle()
    {
        // With six stages cleared the list holds three areas. Picking index 3, one past the last,
        // leaves the saved choice at 0.
        string data = Open(() => Pdm.GameData.StageClearNo = 6);
        Assert.Equal(3, Find("AreaContent").transform.childCount);
        Assert.Contains("AreaName: Area 3", Run.Screen());
        Assert.True(Run.Printed("Adfurikun banner : shown 320x266.66666 at (0, " + 568 * 0.57f + ")"));   // 57% down the 1136 px screen, in the same 160-dpi units as its size
        Click("AreaScroll", "SelectArea", 3);
        Assert.Equal(0, Pdm.GameData.ZenkaiSelectAreaNo);

        Click("AreaScroll", "SelectArea", 1);
        Assert.Equal(1, Pdm.SelectArea);
        Assert.Equal(1, Pdm.GameData.ZenkaiSelectAreaNo);
        Assert.Empty(Engine.Exceptions);
        // The scene load runs on this step, so either the scene changed or the load error names
        // BattleScene; both show the load was requested.
        Exception e = Record.Exception(() => Engine.Step());
        if (e == null) Assert.Equal("BattleScene", Engine.SceneName);
        else Assert.Contains("'BattleScene'", e.Message); // the load was asked for; the scene is not registered

        // Rebooting onto the same folder proves the picked area was written to the save.
        Run.Boot("Boot", data: data);
        Assert.Equal(1, Pdm.GameData.ZenkaiSelectAreaNo);
    }

    [Fact]
    public void TheListStopsAtSixtyAreas()
    {
        // Two hundred clears would unlock more areas than the list holds. The list is capped at 60
        // entries, named from 0, so the last one is AreaItem59.
        Open(() => Pdm.GameData.StageClearNo = 200);
        Assert.Equal(60, Find("AreaContent").transform.childCount);
        Assert.NotNull(Find("AreaItem59"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EveryButtonIsIgnoredUntilTheFadeEnds()
    {
        // This boots without Open, so only 1.2 seconds pass and the fade is still running. None of
        // the four inputs, including picking an area, may take effect.
        Run.Boot("AreaSelectScene");
        Engine.Run(1.2f);
        Click("AreaSelectManager", "ShopButtonOn");
        Click("AreaSelectManager", "ItemButtonOn");
        Click("AreaSelectManager", "BackButtonOn");
        Click("AreaScroll", "SelectArea", 0);
        Engine.Step();
        Assert.Null(Find("ShopDialog"));
        Assert.Null(Find("ItemView"));
        Assert.False(Pdm.ZenmenKoukouFlg);
        Assert.Equal("AreaSelectScene", Engine.SceneName);

        // Another 0.4 seconds makes 1.6 in all, the same as Open, so the fade has ended and the
        // item button now works.
        Engine.Run(0.4f);
        Click("AreaSelectManager", "ItemButtonOn");
        Assert.NotNull(Find("ItemView"));
        // The item screen replaces the main UI rather than drawing over it.
        Assert.Null(Find("MainUI"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BackGoesToTheTitleWhichShowsTheInterstitial()
    {
        Open();
        Click("AreaSelectManager", "BackButtonOn");
        // The flag is raised on back and cleared once the title has shown its full-screen ad.
        Assert.True(Pdm.ZenmenKoukouFlg);
        Engine.Step();
        Assert.Equal("TitleScene", Engine.SceneName);
        Engine.Run(0.3f);
        Assert.True(Run.Printed("interstitial") && Run.Printed("shown full screen"));
        Assert.False(Pdm.ZenmenKoukouFlg);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ItemScreenUnlocksAndUpgradesWithTicketsAndBackSaves()
    {
        string data = Open(() => Pdm.SetChTicket(10, true));
        Click("AreaSelectManager", "ItemButtonOn");
        // Recommended: four affordable unlocks (3 tickets), then four out of reach (20).
        Assert.Equal(new[] { "3", "3", "3", "3", "20", "20", "20", "20" }, Rows().Select(r => r.UseNumText.text));
        Click("ItemObj", "BuyButtonOn");
        Assert.Equal(10, Pdm.GameData.Ticket);

        // Tab1 lists only rarity-1 items, and the selected tab's image turns white.
        Click("Tab1", "TabTouch");
        ItemScript[] rows = Rows();
        Assert.Equal(Pdm.ExItemData.param.Count(p => p.RareNum == 1), rows.Length);
        Assert.Equal(Color.white, Find("Tab1").GetComponent<UnityEngine.UI.Image>().color);
        int kind = (int)EN_ITEM_KIND.EN_TAKARA_UP1; // the last rarity-1 item: the newest row
        // Unlocking costs 3 tickets, so 10 becomes 7, and the header's ticket text updates in the
        // same click.
        Click("ItemObj", "BuyButtonOn");
        Assert.Equal(1, Pdm.GameData.ItemLv[kind]);
        Assert.Equal(7, Pdm.GameData.Ticket);
        Assert.Equal("7", Find("AreaSelectManager").GetComponent<AreaSelectManagerScript>().TicketText.text);
        Click("ItemObj", "KyoukaButtonOn"); // 1 ticket (ItemLvPData R1, level 1)
        Click("ItemObj", "KyoukaButtonOn"); // 2 tickets
        // Levels 1 to 3 cost 1 + 2 tickets, so 7 - 3 = 4. The row then shows level 3 and a next
        // cost of 3.
        Assert.Equal(3, Pdm.GameData.ItemLv[kind]);
        Assert.Equal(4, Pdm.GameData.Ticket);
        Assert.Equal("3", rows.Last().NowLvText.text);
        Assert.Equal("3", rows.Last().UseNumText.text);

        // Leaving the item screen saves, which the reboot below checks with the same numbers.
        Click("ItemView", "BackButtonOn");
        Assert.NotNull(Find("MainUI"));
        Assert.Null(Find("ItemView"));
        Assert.Empty(Engine.Exceptions);
        Run.Boot("Boot", data: data);
        Assert.Equal(3, Pdm.GameData.ItemLv[kind]);
        Assert.Equal(4, Pdm.GameData.Ticket);
    }

    [Fact]
    public void AnUpgradeShortOfTicketsIsRefusedAndMaxLevelEndsUpgrades()
    {
        int kind = (int)EN_ITEM_KIND.EN_TAKARA_UP1;
        // The item starts at level 9 with 8 tickets. The next level costs 9, one more than is
        // held, so the first upgrade is refused and nothing is spent.
        Open(() => { Pdm.AddItemData(EN_ITEM_KIND.EN_TAKARA_UP1, true, 9); Pdm.SetChTicket(8, true); });
        Click("AreaSelectManager", "ItemButtonOn");
        Click("Tab1", "TabTouch");
        ItemScript row = Rows().Last();
        Assert.Equal("9", row.UseNumText.text); // level 9 to 10 costs ItemLvupUse[8]
        Click("ItemObj", "KyoukaButtonOn");
        Assert.Equal(9, Pdm.GameData.ItemLv[kind]);
        Assert.Equal(8, Pdm.GameData.Ticket);

        // Here SetChTicket adds: 8 + 1 = 9 tickets pay the cost of 9 exactly and leave 0.
        Pdm.SetChTicket(1);
        Click("ItemObj", "KyoukaButtonOn");
        Assert.Equal(10, Pdm.GameData.ItemLv[kind]);
        Assert.Equal(0, Pdm.GameData.Ticket);
        // At level 10 the row swaps the upgrade button for the max-level marker, and a further
        // click spends nothing even with 50 tickets.
        Assert.True(row.MaxLvObj.activeSelf);
        Assert.False(row.KyoukaButtonObj.activeSelf);
        Pdm.SetChTicket(50);
        Click("ItemObj", "KyoukaButtonOn");
        Assert.Equal(10, Pdm.GameData.ItemLv[kind]);
        Assert.Equal(50, Pdm.GameData.Ticket);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WithNothingToRecommendTheScreenOpensOnTheTopRarity()
    {
        Open(() =>
        {
            // Every item with a nonzero Osusume is raised to its MaxLv, which leaves the
            // recommended list empty.
            for (int i = 0; i < (int)EN_ITEM_KIND.EN_ITEM_MAXNUM; i++)
                if (Pdm.ExItemData.param[i].Osusume != 0) Pdm.AddItemData((EN_ITEM_KIND)i, true, Pdm.ExItemData.param[i].MaxLv);
        });
        Click("AreaSelectManager", "ItemButtonOn");
        Engine.Step();
        // The empty recommended view shows a text instead of the scroll and records NotOsusumeFlg.
        // Because of that flag, the next open starts on Tab5, the top rarity.
        Assert.NotNull(Find("NotOsusumeText"));
        Assert.Null(Find("ItemScroll"));
        Assert.True(Pdm.GameData.NotOsusumeFlg);

        Click("ItemView", "BackButtonOn");
        Click("AreaSelectManager", "ItemButtonOn");
        Assert.Equal(Color.white, Find("Tab5").GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(Pdm.ExItemData.param.Count(p => p.RareNum == 5), Rows().Length);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BuyingShowsTheWaitDialogThenTheStoresDeclineAndAddsNoTicket()
    {
        Open();
        Click("AreaSelectManager", "ShopButtonOn");
        // On a new save the one-time pack row takes the place of the small ticket pack, both
        // player rows are built, and the ad-removal row sits at y -260.
        Assert.True(Shown("ONE_TICKET_S") && !Shown("TICKET_S") && Shown("PLAYER_S") && Shown("PLAYER_L"));
        Assert.Equal(-260f, Find("BuyDEL_ADS").transform.localPosition.y);
        // The wait dialog and the decline popup appear in the same click, and the wait dialog is
        // gone after one step.
        Click("BuyONE_TICKET_S", "BuyButtonOn");
        Assert.NotNull(Find("KakinWaitDialog"));
        Assert.Equal("支払いに問題が発生しました。", Popup());
        Engine.Step();
        Assert.Null(Find("KakinWaitDialog"));
        Assert.True(Run.Printed("Store: payment for ticket_one.") && Run.Printed(" declined"));
        Assert.Equal(0, Pdm.GameData.Ticket);
        // A declined payment leaves OneTimeKakinFlg true, so the one-time pack is still offered.
        Assert.True(Pdm.GameData.OneTimeKakinFlg);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ShopRowsFollowTheOneTimePackTheLevelCapAndAdRemoval()
    {
        // Closing the one-time offer and adding 1979 levels removes PLAYER_L but keeps PLAYER_S.
        // With fewer rows, DEL_ADS moves up to -140. One more level removes PLAYER_S as well.
        Open(() => { Pdm.GameData.OneTimeKakinFlg = false; Pdm.AddPlayerLv(1979); });
        Click("AreaSelectManager", "ShopButtonOn");
        Assert.True(!Shown("ONE_TICKET_S") && Shown("TICKET_S") && Shown("PLAYER_S") && !Shown("PLAYER_L"));
        Assert.Equal(-140f, Find("BuyDEL_ADS").transform.localPosition.y);

        Click("ShopDialog", "BackButtonOn");
        Pdm.AddPlayerLv(1);
        // With ads already removed, the DEL_ADS row is not built at all.
        Pdm.GameData.KoukokuSakujyoFlg = true;
        Click("AreaSelectManager", "ShopButtonOn");
        Assert.True(Shown("TICKET_M") && Shown("TICKET_L") && !Shown("PLAYER_S") && !Shown("DEL_ADS"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OfflineABuyGetsTheNetworkPopupAndTheStoreIsNotCalled()
    {
        Open(offline: true);
        Click("AreaSelectManager", "ShopButtonOn");
        // The output count is taken before the click, so only lines printed by this buy are
        // checked for store calls.
        int before = Engine.Output.Count;
        Click("BuyTICKET_M", "BuyButtonOn");
        Assert.Equal("通信異常", Find("KakinOKDialog").GetComponent<PopupScript>().TitleLabel.text);
        Assert.Null(Find("KakinWaitDialog"));
        Assert.DoesNotContain(Engine.Output.Skip(before), l => l.StartsWith("Store:"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APaidPurchaseFailsReceiptValidationAndGrantsNothing()
    {
        try
        {
            Open();
            // Pays is static, so the test store charges in every test until the finally block
            // resets it.
            StandardPurchasingModule.Pays = true;
            Click("AreaSelectManager", "ShopButtonOn");
            // The consumable pack and the ad removal are both paid and then fail receipt
            // validation with the same popup. No ticket or ad-removal flag is granted, and the
            // one-time offer stays open.
            foreach (string row in new[] { "ONE_TICKET_S", "DEL_ADS" })
            {
                Click("Buy" + row, "BuyButtonOn");
                Assert.Equal("処理に失敗しました。", Popup());
                Engine.Step();
                Assert.Null(Find("KakinWaitDialog"));
                // The popup is dismissed and a frame stepped before the next row's buy.
                Click("KakinOKDialog", "Button0");
                Engine.Step();
            }
            Assert.True(Run.Printed("Store: del_ads.") && Run.Printed(" paid"));
            Assert.Equal(0, Pdm.GameData.Ticket);
            Assert.True(Pdm.GameData.OneTimeKakinFlg);
            Assert.False(Pdm.GameData.KoukokuSakujyoFlg);
            Assert.Empty(Engine.Exceptions);
        }
        finally { StandardPurchasingModule.Pays = false; }
    }

    [Fact]
    public void RestoreOnApplePutsUpTheWaitDialogUntilTheStoreAnswers()
    {
        // On iPhone the shop offers restore. The wait dialog stays up until the store's answer
        // arrives on the next step.
        Open(platform: RuntimePlatform.IPhonePlayer);
        Click("AreaSelectManager", "ShopButtonOn");
        Click("ShopDialog", "FukugenButtonOn");
        Assert.NotNull(Find("KakinWaitDialog"));
        Assert.True(Run.Printed("Store: nothing to restore"));
        Engine.Step();
        Assert.Null(Find("KakinWaitDialog"));
        Assert.Empty(Engine.Exceptions);
    }
}
