/*
 * Keeps the player's saved game state in one singleton that survives scene loads. Awake loads the
 * item, player-status, stage-treasure and area tables from Resources. DataLoad then reads
 * PDATA.bin, decrypts it and unpacks it with MsgPack. If the file is missing or unreadable, it
 * falls back to DataInit, which creates defaults and saves them at once. Tickets, player level,
 * item levels and experience each have a shadow field holding value + 99. Their mutators restore
 * the value from the shadow when the two disagree, apply and clamp the change, then rewrite the
 * shadow. None of them saves, so a change reaches disk only through SaveData.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using MsgPack;

//====//====//====//
// プレイヤーのデータマネージャ
//
public class PlayerDataManagerScript : SingletonMonoBehaviour<PlayerDataManagerScript>
{
    //プレイヤーのデータ
    [HideInInspector]
    public GameDataClass GameData;

    [HideInInspector]//獲得した魅力ポイント
    public long KonkaiPoint;

    [HideInInspector]
    public int KonkaiClearStageNo;///クリアしてるステージ No １引いてるよ

    [HideInInspector]
    public bool DougaOK;//動画見れるよ
    [HideInInspector]
    public bool DougaClose;//動画をみて、ダイアログを開いてるよ

    [HideInInspector]
    public bool ZenmenKoukouFlg;//前面広告カウント
    //データスクリプタブル-------------
    //アイテムデータ
    [HideInInspector]
    public Entity_ItemData ExItemData;
    [HideInInspector]
    public Entity_ItemLvPData ExItemLvData;
    //プレイヤーデータ
    [HideInInspector]
    public Entity_PlayerStatusData ExPlayerStatusData;
    //ステージ宝データ
    [HideInInspector]
    public Entity_StageTakaraData ExStageTakaraData;
    //エリアデータ
    [HideInInspector]
    public Entity_AreaData ExAreaData;

    [HideInInspector]
    public bool RankingKousin;//今回のプレイで、ランキングの一被覆が更新されたよ

    [HideInInspector]
    public bool RankUpFlg;//今回のプレイで、ランクアップしたよ

    [HideInInspector]
    public int KonkaiStoryNo;//今回のクリアステージ No

    [HideInInspector]
    public int KonkaiStageNo;//今回のクリアエリア no

    //リザルトシーン用
    [HideInInspector]
    public double[] Passive_Data;//有効数値

    [HideInInspector]
    public int SelectArea;//選択するエリアNo 0 が最初のエリア

    [HideInInspector]
    public bool ResultNextAreaFlg;//ネクストエリアを解放したよ

    [HideInInspector]
    public bool ResultNewClearFlg;//初めてエリアをクリアしたよ

    [HideInInspector]
    public bool ResultStoryEndFlg;//ストーリーエリアをクリアしたよ

    [HideInInspector]
    public bool ResultStageEndFlg;//ステージクリア必要な撃墜数を満たしたよ

    [HideInInspector]
    public bool AreaClearFlg;//エリアをクリアしたよ

    //ドロップしたスキン data
    [HideInInspector]
    public EN_ITEM_KIND[] DropSkinData;

    /// <summary>
    /// Three flags, one per slot of DropSkinData, allocated in Start; CheckNewFlg, CheckNewBadge
    /// and ClearNewBade read and clear them.
    /// </summary>
    [HideInInspector]
    public bool[] NewSkinFlg;

    [HideInInspector]
    public bool KoukokuWaitFlg;//どこかで、動画広告を再生しているよ

    /// <summary>
    /// One instance serves both paths: Decrypt in DeployPlayerData and Encrypt in SaveData.
    /// </summary>
    AesCryptography AesClass = new AesCryptography();

    //====//====//====//
    // Awake
    //
    void Awake()
    {
        // A second instance, for example from a scene that holds another copy, destroys its own
        // GameObject and returns before loading anything, so only the first instance owns
        // GameData.
        if (this != SingletonMonoBehaviour<PlayerDataManagerScript>.Instance)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this);

        ZenmenKoukouFlg = false;
        KonkaiPoint = 0;
        KonkaiClearStageNo = 0;
        RankingKousin = false;
        RankUpFlg = false;
        DougaOK = false;
        DougaClose = false;
        //ScriptableObjectアセットの読み込み-------
        //必要なモデルをロードしておく
        //アイテムデータ
        ExItemData = Resources.Load<Entity_ItemData>("ItemData");
        // The tables must be loaded before DataLoad runs, because DataInit reads
        // ExPlayerStatusData.param[0] and SetDebData and SetPassiveData index these tables.
        ExItemLvData = Resources.Load<Entity_ItemLvPData>("ItemLvPData");
        //プレイヤーデータ
        ExPlayerStatusData = Resources.Load<Entity_PlayerStatusData>("PlayerStatusData");
        //ステージ宝データ
        ExStageTakaraData = Resources.Load<Entity_StageTakaraData>("StageTakaraData");
        //エリアデータ
        ExAreaData = Resources.Load<Entity_AreaData>("AreaData");
        //---------

        DataLoad();
    }

    //====//====//====//
    // 最初のみ呼ばれる Awakeのあと
    //
    void Start()
    {

        // Passive_Data gets one entry per EN_PASSIVE_KIND and is first allocated here, so
        // SetPassiveData can't run before Start; GameData is already loaded by Awake at this
        // point.
        DropSkinData = new EN_ITEM_KIND[3];
        NewSkinFlg = new bool[3];
        Passive_Data = new double[(int)EN_PASSIVE_KIND.EN_MAX_NUM];
        for (int a = 0; a < 3; a++)
        {
            DropSkinData[a] = EN_ITEM_KIND.EN_NON_ITEM;
            NewSkinFlg[a] = false;
        }
        SetPassiveData();
    }

    //====//====//====//
    // プレイヤーデータのパス返すよ
    //
    private string getDataFileName()
    {
        string szPath = Application.persistentDataPath;
        string szFile = string.Empty;
        // The same path serves reading and writing, directly under Application.persistentDataPath.
        szFile = string.Format("{0}/{1}", szPath, "PDATA.bin");
        return szFile;
    }

    //====//====//====//
    // プレイヤーデータ 初期化
    //
    public void DataInit()
    {
        // The whole GameData object is replaced, so any reference a caller kept to the old one
        // goes stale.
        GameData = new GameDataClass();

        GameData.TutorialSt = 0;//今は使用していない

        GameData.SoundMute = false;//サウンドオフは使用されていない

        GameData.ReviewCt = 50;//レビュー画面カウント はじめが５０で、ステージ終了ごとに１０減るよ

        GameData.ZenmenAdCt = 6;//ステージ終了前面広告カウント 6ステージまで、前面広告しない

        GameData.StageClearNo = 0;//クリアしているステージ No　０が最初のステージ

        GameData.MaxPoint = 0;//撃墜数 はじめは0からだよ

        // Each Ch field is its value plus 99; for example, MaxPoint 0 gives ChMaxPoint 99, and the
        // mutators compare such pairs.
        GameData.ChMaxPoint = GameData.MaxPoint + 99;//99足したやつ チートチェック用

        GameData.Ticket = 0;//チケット

        GameData.ChTicket = GameData.Ticket + 99;//99足したやつ チートチェック用

        GameData.MovieMitaCt = 1;

        GameData.PlayerLv = 0;//プレイヤーLv

        GameData.ChPlayerLv = GameData.PlayerLv + 99;//99足したやつ チートチェック用

        // NextPlayerLvExp is the experience still needed for the next level; it starts at the
        // level-0 table entry and AddExp counts it down.
        GameData.NextPlayerLvExp = ExPlayerStatusData.param[0].NextExp;//次のLvupに必要な魅力

        GameData.ChNextPlayerLvExp = GameData.NextPlayerLvExp + 99;//99足したやつ チートチェック用

        GameData.SaveStageEndFlg = false;//ステージ終了前にゲームを保存した場合

        InitItemData();//アイテムの数初期化 0が持ってない状態だよ

        GameData.NextBattleKoukokuKind = EN_DOUGAKOUKOKU_KIND.NON;//次のバトルで使われる広告お種類

        GameData.PlayCt = 0;//プレイ回数

        GameData.Ranking = 0;//ランキング

        GameData.BestRankingNum = 99999999;//過去最高ランキングNo

        GameData.NotOsusumeFlg = false;
        GameData.OneTimeKakinFlg = true;//課金アイテム　一度だけのチケットを買っていない状態だよ

        // Saving at once means the file exists on the next launch, so DataLoad won't reinitialise
        // again.
        SaveData();

    }

    //====//====//====//
    // プレイヤーデータより、プレイデータを読み込むよ
    //
    public bool DataLoad()
    {
        string dataFileName = this.getDataFileName();

        bool fileExist = System.IO.File.Exists(dataFileName);
        if (!fileExist)
        {//そもそもファイルがないよ
            Debug.LogWarning("ファイルなし : " + dataFileName);
            Debug.LogWarning("初期化する");
            this.DataInit();//データを初期化しろ
            SetDebData();
            return false;
        }

        GameDataClass gdata = null;
        // DeployPlayerData returns true on failure, not on success.
        bool error = DeployPlayerData(dataFileName, ref gdata);//セットしたファイルスをロードするよ
        if (error)
        {
            Debug.Log("PlayerData 初期化する");
            // A read, decrypt or unpack failure discards the file contents: DataInit replaces
            // GameData with defaults and overwrites the file.
            DataInit();//データを初期化しろ
            SetDebData();
            return false;
        }

        this.GameData = gdata;

        // This branch doesn't save, so the rebuilt lists reach disk only at the next SaveData, for
        // example from SetDebData when a debug flag is set.
        if (GameData.ItemLv == null)
        {
            InitItemData();
        }
        else if (GameData.ItemLv.Count < (int)EN_ITEM_KIND.EN_ITEM_MAXNUM)//1 = ハートなし 57
        {
            // A save with fewer entries than EN_ITEM_MAXNUM is padded so indexing by item kind
            // stays valid; for example, 50 stored entries with a max of 57 gain 7 entries at level
            // 0, shadow 99, not new, and the data is saved.
            for (int a = GameData.ItemLv.Count; a < (int)EN_ITEM_KIND.EN_ITEM_MAXNUM; a++)
            {
                GameData.ItemLv.Add(0);
                GameData.ChItemLv.Add(99);
                GameData.NewItemFlg.Add(false);
            }
            SaveData();
        }
        SetDebData();
        return true;

    }

    //====//====//====//
    // デバック 時のみ 使われるよ
    //
    void SetDebData()
    {
        // Each debug flag read from the GameManagerScript singleton overrides part of the loaded
        // data, so that instance must be available when DataLoad runs.
        if (SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_ClearStageFlg)
        {
            Debug.LogError("クリアステージを設定するフラグが立ってるよ。絶対このまま出荷しないよ");
            GameData.StageClearNo = SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_ClearStage;
            GameData.TutorialSt = SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_TutorialSt;
        }
        //チケット数値
        if (SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_Ticket_Flg)
        {
            Debug.LogError("ポイント設定するフラグが立ってるよ。絶対このまま出荷しないよ");
            // With set_flg true the count is replaced rather than added, and is still clamped to
            // 0..999999999.
            SetChTicket(SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_Ticket_Num, true);
        }
        //全アイテム数値
        if (SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_AllItem_Flg)
        {
            Debug.LogError("全アイテム数 設定。絶対このまま出荷しないよ");
            // The loop starts at kind 2, so the first two item kinds are left unchanged;
            // AddItemData caps each item at its MaxLv.
            for (int a = 2; a < (int)EN_ITEM_KIND.EN_ITEM_MAXNUM; a++)
            {
                AddItemData((EN_ITEM_KIND)a, true, SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_AllItem_Num);
            }
        }
        //アイテム数値
        if (SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_Item_Flg)
        {
            Debug.LogError("アイテム数 設定。絶対このまま出荷しないよ");
            AddItemData(SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_Item, true, SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_ItemNum);
        }
        //Lv
        if (SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_Lv_Flg)
        {
            Debug.LogError("Lv設定。絶対このまま出荷しないよ");
            GameData.PlayerLv = SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_PlayerLv;
            GameData.ChPlayerLv = GameData.PlayerLv + 99;
            // NextPlayerLvExp is reset to the full requirement of the chosen level, so any
            // progress toward it is dropped.
            GameData.NextPlayerLvExp = ExPlayerStatusData.param[GameData.PlayerLv].NextExp;
            GameData.ChNextPlayerLvExp = GameData.NextPlayerLvExp + 99;
        }

        // The data is saved only when at least one override was applied.
        if (SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_ClearStageFlg || SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_Ticket_Flg || SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_Lv_Flg || SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_AllItem_Flg || SingletonMonoBehaviour<GameManagerScript>.Instance.Deb_Item_Flg)
        {
            SaveData();//セーブ
            return;
        }

    }

    //====//====//====//
    // プレイヤーデータより、プレイデータを読み込むよ
    //
    private bool DeployPlayerData(string szFile, ref GameDataClass gdata)
    {

        // err true means failure, and gdata then stays null.
        bool err = false;
        gdata = null;
        try
        {
            byte[] srcData = File.ReadAllBytes(szFile);
            var bin = AesClass.Decrypt(srcData);
            ObjectPacker objectPacker = new ObjectPacker();
            // Any exception from reading, decrypting or unpacking counts as a failed read.
            gdata = objectPacker.Unpack<GameDataClass>(bin);
        }
        catch (System.IO.IOException ex)
        {
            Debug.LogError("Err = " + ex.Message);
            err = true;
        }
        catch (System.Exception e)
        {
            Debug.LogError("PlayerData FormatError: " + e.Message);
            err = true;
        }

        return err;
    }

    //====//====//====//
    // プレイヤーデータをセーブするよ
    //
    public void SaveData()
    {
        ObjectPacker objectPacker = new ObjectPacker();
        // The whole GameData is packed, then encrypted; DeployPlayerData undoes these steps in
        // reverse order.
        byte[] datanotcrypt = objectPacker.Pack(GameData);
        var encrypteddata = AesClass.Encrypt(datanotcrypt);

        string dataFileName = getDataFileName();
        
        // FileMode.Create truncates an existing file, so each save fully replaces the previous
        // one.
        using (var outfile  = new BinaryWriter(File.Open(dataFileName, FileMode.Create)))
        {
            outfile.Write(encrypteddata.ToArray());
        }
    }

    //====//====//====//
    // 引数から、足せるかチェックするよ
    //
    public bool CheckAddTicket(long num)
    {
        // Only the upper bound is checked: Ticket 999999990 plus 10 gives 1000000000, so this
        // returns false.
        if (GameData.Ticket + num > 999999999)
        {
            return false;
        }
        return true;
    }

    //====//====//====//
    // 引数から、チケットを足すよ、マイナスだったら、マイナスするよ
    //
    public void SetChTicket(long num, bool set_flg = false)
    {
        // Shadow check: Ticket 50 with ChTicket 149 is consistent, and if Ticket had been altered
        // to 5000 it goes back to 50 before the change.
        if (GameData.Ticket != (GameData.ChTicket - 99))
        {
            Debug.LogError("チケットデータが変になったよ");
            GameData.Ticket = GameData.ChTicket - 99;
        }

        if (set_flg)
        {
            GameData.Ticket = num;
        }
        else
        {
            GameData.Ticket += num;
        }

        // The clamp follows the sign of num: Ticket 30 with num -50 gives -20, clamped to 0, and a
        // set with a negative num also ends at 0.
        if (num >= 0)//プラスだったら
        {
            if (GameData.Ticket > 999999999)
            {
                Debug.LogError("チケットの最大を超えたよ");
                GameData.Ticket = 999999999;
            }
        }
        else//マイナスだったら
        {
            if (GameData.Ticket < 0)
            {
                Debug.LogError("チケットの最小を超えたよ num = " + num);
                GameData.Ticket = 0;
            }
        }
        GameData.ChTicket = GameData.Ticket + 99;
    }

    void readCSVData(string filename)
    {
    }

    public void CheckStoreNew(GameObject badge_obj)
    {
    }

    //====//====//====//
    // アイテムのLeveを0にするよ
    //
    private void InitItemData()
    {
        // These are three parallel lists indexed by (int)EN_ITEM_KIND, with each shadow starting
        // at 99 to match level 0.
        GameData.ItemLv = new List<int>();
        GameData.ChItemLv = new List<int>();
        GameData.NewItemFlg = new List<bool>();
        for (int a = 0; a < (int)EN_ITEM_KIND.EN_ITEM_MAXNUM; a++)//2 = ハートなし 56
        {
            GameData.ItemLv.Add(0);
            GameData.ChItemLv.Add(99);
            GameData.NewItemFlg.Add(false);
        }
    }

    //====//====//====//
    // アイテムをプラス、引数あり、はパラメータを設定するよ。
    //
    public void AddItemData(EN_ITEM_KIND item, bool set_flg = false, int num = 0)
    {
        int idx = (int)item;
        if (GameData.ItemLv[idx] != (GameData.ChItemLv[idx] - 99))
        {
            Debug.LogError("アイテムデータが変になったよ");
            GameData.ItemLv[idx] = GameData.ChItemLv[idx] - 99;
        }
        // The new flag is set whenever an item is changed from level 0, even when a set with num 0
        // leaves it at 0.
        if (GameData.ItemLv[idx] == 0)
        {
            GameData.NewItemFlg[idx] = true;
        }
        if (set_flg)
        {
            // Both branches cap at the table's MaxLv: with MaxLv 5, setting 8 gives 5, and adding
            // one to 5 stays 5.
            if (num > ExItemData.param[(int)item].MaxLv)
            {
                num = ExItemData.param[(int)item].MaxLv;
            }
            GameData.ItemLv[idx] = num;
        }
        else
        {
            GameData.ItemLv[idx]++;
            if (GameData.ItemLv[idx] > ExItemData.param[(int)item].MaxLv)
            {
                GameData.ItemLv[idx] = ExItemData.param[(int)item].MaxLv;
            }
        }
        GameData.ChItemLv[idx] = GameData.ItemLv[idx] + 99;
    }

    //====//====//====//
    // レベルタチェック。最大値より、以上だったら、falseを返す
    //
    public bool CheckAddPlayerLv(int add_lv)
    {
        // Level 1990 plus 9 reaches 1999 and passes; plus 10 fails.
        if (GameData.PlayerLv + add_lv > 1999)//Lv1999が最大値です
        {
            return false;
        }
        return true;
    }

    //====//====//====//
    // レベルをあげる。最大値を超えない処置つき
    //
    public void AddPlayerLv(int lvnum)//LvUp条件を満たしても、ここは通らない
    {
        // At the cap the method returns before the shadow check, so nothing changes.
        if (GameData.PlayerLv >= 1999)//Lv1999が最大値です
        {
            return;
        }
        if (GameData.PlayerLv != GameData.ChPlayerLv - 99)
        {
            Debug.LogError("レベルが変になったよ");
            GameData.PlayerLv = GameData.ChPlayerLv - 99;
        }
        // Level 1995 plus 10 gives 2005, which is clamped to 1999.
        GameData.PlayerLv += lvnum;
        if (GameData.PlayerLv > 1999)//Lv1999が最大値です
        {
            GameData.PlayerLv = 1999;
        }
        GameData.ChPlayerLv = GameData.PlayerLv + 99;
    }


    //====//====//====//
    // 魅力をプラスして、アニメーションを行った後に呼ばれるよ
    //
    public bool AddExp(double exp_num)
    {
        bool LvUpflg = false;
        if (GameData.PlayerLv >= 1999)//Lv1999が最大値です
        {
            return false;
        }
        if (GameData.PlayerLv != GameData.ChPlayerLv - 99)
        {
            Debug.LogError("レベルが変になったよ");
            GameData.PlayerLv = GameData.ChPlayerLv - 99;
        }

        // A result at or below zero means the level is reached; at most one level is gained per
        // call and the surplus carries over. With 30 still needed and a gain of 50 the result is
        // -20, so the new remaining value is param[newLv].NextExp - 20.
        double exp_num2 = GameData.NextPlayerLvExp - exp_num;
        if (exp_num2 <= 0)//Lv
        {
            GameData.PlayerLv += 1;//プレイヤーLv」をプラス
            GameData.NextPlayerLvExp = ExPlayerStatusData.param[GameData.PlayerLv].NextExp + exp_num2;

            LvUpflg = true;
        }
        else
        {
            GameData.NextPlayerLvExp = exp_num2;
        }
        GameData.ChPlayerLv = GameData.PlayerLv + 99;
        // Both shadows are rewritten here; the NextPlayerLvExp shadow is written but not compared
        // in this method.
        GameData.ChNextPlayerLvExp = GameData.NextPlayerLvExp + 99;

        return LvUpflg;
    }

    //====//====//====//
    // アイテムのLvを見て、スキルの効果を反映
    //
    public void SetPassiveData()
    {
        int item_count = GameData.ItemLv.Count;

        for (int a = 0; a < Passive_Data.Length; a++)
        {
            // Additive kinds start at 0 and the rest at 1, so adding and multiplying in
            // SetPassiveNum begin from neutral values, and a repeat call rebuilds everything
            // rather than stacking.
            if (a == (int)EN_PASSIVE_KIND.EN_HP_UP ||
                a == (int)EN_PASSIVE_KIND.EN_ATKNUM_UP ||
                a == (int)EN_PASSIVE_KIND.EN_COMBO_LV1_ACTION ||
                a == (int)EN_PASSIVE_KIND.EN_COMBO_LV2_ACTION ||
                a == (int)EN_PASSIVE_KIND.EN_COMBO_LV3_ACTION
                )
            {
                Passive_Data[a] = 0;
            }
            else
            {
                Passive_Data[a] = 1;
            }
        }
        // Only owned items (level above 0) that have a passive kind contribute; ExItemData.param
        // uses the same index as ItemLv.
        for (int a = 0; a < item_count; a++)
        {
            if (GameData.ItemLv[a] > 0            //そのアイテムが使われているよ^
                && ExItemData.param[a].PassiveKind != EN_PASSIVE_KIND.EN_NON_PASSIVE)//パッシブアイテムかな
            {
                SetPassiveNum(ExItemData.param[a], GameData.ItemLv[a]);//乗算
            }
        }
    }

    //====//====//====//
    // 数字を計算するよ
    //
    private void SetPassiveNum(Entity_ItemData.Param para, int num)
    {

        // ATKNUM_UP and HP_UP add DefaultNum once per owned item, whatever its level.
        if (para.PassiveKind == EN_PASSIVE_KIND.EN_ATKNUM_UP
            || para.PassiveKind == EN_PASSIVE_KIND.EN_HP_UP
            )//プラスするよ
        {
            Passive_Data[(int)para.PassiveKind] += para.DefaultNum;
            return;
        }
        else if (para.PassiveKind == EN_PASSIVE_KIND.EN_NON_PASSIVE
            || para.PassiveKind == EN_PASSIVE_KIND.EN_COMBO_LV1_ACTION
            || para.PassiveKind == EN_PASSIVE_KIND.EN_COMBO_LV2_ACTION
            || para.PassiveKind == EN_PASSIVE_KIND.EN_COMBO_LV3_ACTION
            || para.PassiveKind == EN_PASSIVE_KIND.EN_COMBO_LV4_ACTION
            )//何もしないよ
        {
            return;
        }
        else if (para.PassiveKind == EN_PASSIVE_KIND.EN_COMBO_TIME
            ||para.PassiveKind == EN_PASSIVE_KIND.EN_CRITICAL_KAKU
            || para.PassiveKind == EN_PASSIVE_KIND.EN_SLOWTIME
            || para.PassiveKind == EN_PASSIVE_KIND.EN_TAKARA_KAKU_UP
            || para.PassiveKind == EN_PASSIVE_KIND.EN_MUTEKI_TIME_UP
            )//数字が大きくなる
        {
            // Growth kinds add DefaultNum × UpNum^(level−1), computed as float by Mathf.Pow:
            // DefaultNum 2, UpNum 1.5 and level 3 add 2 × 2.25 = 4.5, while level 1 adds just
            // DefaultNum.
            Passive_Data[(int)para.PassiveKind] += para.DefaultNum * Mathf.Pow((float)para.UpNum, num - 1);
        }
        else
        {
            // All other kinds multiply, so their items compound: factors 1.1 and 1.2 turn the
            // starting 1 into 1.32.
            Passive_Data[(int)para.PassiveKind] *= para.DefaultNum * Mathf.Pow((float)para.UpNum, num - 1);
        }

    }

    //=//=//=//
    // リザルトシーン用のニューアイテム用
    public void CheckNewBadge(GameObject newbadege)
    {
        if (!CheckNewFlg())
        {
            newbadege.SetActive(false);
        }
        else
        {
            newbadege.SetActive(true);
        }
    }

    //====//====//====//
    // 新しくドロップしたスキンあるか　Flgチェック　falseだったら、3枚とも見つけたよ
    //
    public bool CheckNewFlg()
    {
        // Returns true as soon as any of the three slots is set.
        for (int a = 0; a < 3; a++)
        {
            if (NewSkinFlg[a])
            {
                return true;
            }
        }
        return false;
    }

    public void ClearNewBade(GameObject gobj)
    {
        for (int a = 0; a < 3; a++)
        {
            NewSkinFlg[a] = false;
        }
        // gobj may be null; the flags are cleared either way.
        if (gobj != null)
        {
            gobj.SetActive(false);
        }
    }
}
