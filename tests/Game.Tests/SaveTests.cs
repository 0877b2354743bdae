/*
 * Boots the game on a save directory and checks what PlayerDataManagerScript reads, writes and
 * repairs. The tests cover a save round trip, recovery from a corrupt file, padding of an older
 * item list, the shadow copies and caps that guard values, carry-over of experience, and the
 * passive values that owned items give. Start returns the directory, so a later Start can boot
 * again on the same file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MsgPack;
using UnityEngine;
using Xunit;

// The save data and the data tables under it, through PlayerDataManagerScript as the title brings it up.
public class SaveTests
{
    /// <summary>
    /// The property is read anew on each use, so after a second Start the tests see the instance
    /// that the latest boot left.
    /// </summary>
    static PlayerDataManagerScript Pdm => SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;

    static string Start(string data = null)
    {
        // The first test finds PDATA.bin under the returned path even when no directory was passed
        // in.
        data = Run.Boot("Boot", data: data);
        Engine.Step();
        return data;
    }

    [Fact]
    public void FirstStartWritesTheSaveAndASecondStartReadsItBack()
    {
        string data = Start();
        string file = Path.Combine(data, "PDATA.bin");
        Assert.True(File.Exists(file));
        Pdm.SetChTicket(42);
        Pdm.AddItemData(EN_ITEM_KIND.EN_ATK_UP2);
        Pdm.GameData.StageClearNo = 7;
        Pdm.SaveData();

        Start(data);
        // Each value has a shadow 99 above it: a Ticket of 42 comes back with a ChTicket of 42 +
        // 99 = 141.
        Assert.Equal(42, Pdm.GameData.Ticket);
        Assert.Equal(141, Pdm.GameData.ChTicket);
        Assert.Equal(1, Pdm.GameData.ItemLv[(int)EN_ITEM_KIND.EN_ATK_UP2]);
        Assert.Equal(7, Pdm.GameData.StageClearNo);
        Assert.Equal(57, Pdm.GameData.ItemLv.Count);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ACorruptSaveIsReplacedByFreshData()
    {
        string data = Directory.CreateTempSubdirectory("game-test").FullName;
        // Sixteen bytes that are not a packed, encrypted save. The boot replaces the file with a
        // fresh one, which is why its length no longer matches.
        File.WriteAllBytes(Path.Combine(data, "PDATA.bin"), new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 });
        Start(data);
        Assert.Equal(0, Pdm.GameData.Ticket);
        Assert.NotEqual(16, new FileInfo(Path.Combine(data, "PDATA.bin")).Length);
        Assert.Equal(57, Pdm.GameData.ItemLv.Count);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnOlderSaveWithFewerItemSlotsIsPadded()
    {
        string data = Directory.CreateTempSubdirectory("game-test").FullName;
        // The save is written the way the game stores it, MsgPack-packed and then AES-encrypted,
        // with 50 slots instead of 57. The shadows follow the plus-99 rule: a Ticket of 5 has 104,
        // level 2 has 101, level 0 has 99.
        var old = new GameDataClass { Ticket = 5, ChTicket = 104, ItemLv = new List<int>(), ChItemLv = new List<int>(), NewItemFlg = new List<bool>() };
        for (int i = 0; i < 50; i++) { old.ItemLv.Add(i == 14 ? 2 : 0); old.ChItemLv.Add(i == 14 ? 101 : 99); old.NewItemFlg.Add(false); }
        File.WriteAllBytes(Path.Combine(data, "PDATA.bin"), new AesCryptography().Encrypt(new ObjectPacker().Pack(old)));

        Start(data);
        Assert.Equal(5, Pdm.GameData.Ticket);
        Assert.Equal(57, Pdm.GameData.ItemLv.Count);
        Assert.Equal(57, Pdm.GameData.NewItemFlg.Count);
        Assert.Equal(2, Pdm.GameData.ItemLv[14]);
        // Slot 56 is one of the seven padded slots, and its shadow of 99 matches level 0.
        Assert.Equal(99, Pdm.GameData.ChItemLv[56]);
    }

    [Fact]
    public void ShadowValuesRestoreAChangedValueAndTheCapsHold()
    {
        Start();
        var g = Pdm.GameData;

        Pdm.SetChTicket(10);
        g.Ticket = 5000;                      // changed behind the shadow's back
        // Ticket was set to 5000 without its shadow, so the add starts from the shadow's 10 and
        // gives 11, not 5001.
        Pdm.SetChTicket(1);
        Assert.Equal(11, g.Ticket);
        // A negative add stops at 0.
        Pdm.SetChTicket(-50);
        Assert.Equal(0, g.Ticket);
        // With true the value reaches 999999999. The later +5 stays capped there, and
        // CheckAddTicket refuses even 1 more.
        Pdm.SetChTicket(999999999, true);
        Pdm.SetChTicket(5);
        Assert.Equal(999999999, g.Ticket);
        Assert.False(Pdm.CheckAddTicket(1));

        Pdm.AddItemData(EN_ITEM_KIND.EN_ATK_UP2);
        g.ItemLv[(int)EN_ITEM_KIND.EN_ATK_UP2] = 9;
        // The level of 9 written directly is ignored. The shadow still says 1, so this add gives
        // 2.
        Pdm.AddItemData(EN_ITEM_KIND.EN_ATK_UP2);
        Assert.Equal(2, g.ItemLv[(int)EN_ITEM_KIND.EN_ATK_UP2]);
        Pdm.AddItemData(EN_ITEM_KIND.EN_ATK_UP2, true, 500);
        Assert.Equal(Pdm.ExItemData.param[(int)EN_ITEM_KIND.EN_ATK_UP2].MaxLv, g.ItemLv[(int)EN_ITEM_KIND.EN_ATK_UP2]);

        g.PlayerLv = 30;                      // changed behind the shadow's back (shadow says 0)
        // The shadow's 0 wins over the 30, so one level gives 1. Adding 5000 stops at 1999, after
        // which CheckAddPlayerLv refuses one more.
        Pdm.AddPlayerLv(1);
        Assert.Equal(1, g.PlayerLv);
        Pdm.AddPlayerLv(5000);
        Assert.Equal(1999, g.PlayerLv);
        Assert.False(Pdm.CheckAddPlayerLv(1));
    }

    [Fact]
    public void AddExpGainsOneLevelACallAndCarriesTheRest()
    {
        Start();
        var g = Pdm.GameData;
        double need0 = Pdm.ExPlayerStatusData.param[0].NextExp;
        double need1 = Pdm.ExPlayerStatusData.param[1].NextExp;

        Assert.False(Pdm.AddExp(need0 - 1));
        Assert.Equal(1, g.NextPlayerLvExp);
        // The first 1 finishes level 0. The remaining need1 + 1000 is then taken from level 1's
        // need, giving -1000 as a negative remainder, while PlayerLv stops at 1.
        Assert.True(Pdm.AddExp(1 + need1 + 1000));   // far more than one level's worth
        Assert.Equal(1, g.PlayerLv);
        Assert.Equal(need1 - (need1 + 1000), g.NextPlayerLvExp);
        Assert.Equal(g.NextPlayerLvExp + 99, g.ChNextPlayerLvExp);
    }

    [Fact]
    public void TheTablesLoadAndOwnedItemsGiveTheirPassiveValues()
    {
        Start();
        Assert.Equal(57, Pdm.ExItemData.param.Count);
        Assert.Equal(2000, Pdm.ExPlayerStatusData.param.Count);
        Assert.Equal(180, Pdm.ExStageTakaraData.param.Count);
        Assert.Equal(60, Pdm.ExAreaData.param.Count);

        var hp = Pdm.ExItemData.param[(int)EN_ITEM_KIND.EN_HP_UP1];
        var atk = Pdm.ExItemData.param[(int)EN_ITEM_KIND.EN_ATK_UP2];
        var crit = Pdm.ExItemData.param[(int)EN_ITEM_KIND.EN_CRITICAL_KAKU1];
        Pdm.AddItemData(EN_ITEM_KIND.EN_HP_UP1);
        Pdm.AddItemData(EN_ITEM_KIND.EN_ATK_UP2, true, 3);
        Pdm.AddItemData(EN_ITEM_KIND.EN_CRITICAL_KAKU1, true, 2);
        // Passive_Data is rebuilt from owned levels. Level 1 of HP gives DefaultNum. Level 3 of
        // attack gives DefaultNum times UpNum squared. Level 2 of critical gives 1 plus DefaultNum
        // times UpNum. The unowned EXP_UP stays at 1.
        Pdm.SetPassiveData();

        double[] p = Pdm.Passive_Data;
        Assert.Equal(hp.DefaultNum, p[(int)EN_PASSIVE_KIND.EN_HP_UP], 6);
        Assert.Equal(atk.DefaultNum * Math.Pow(atk.UpNum, 2), p[(int)EN_PASSIVE_KIND.EN_ATK_UP], 4);
        Assert.Equal(1 + crit.DefaultNum * crit.UpNum, p[(int)EN_PASSIVE_KIND.EN_CRITICAL_KAKU], 4);
        Assert.Equal(1, p[(int)EN_PASSIVE_KIND.EN_EXP_UP], 6);
    }
}
