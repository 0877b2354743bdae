/*
 * Plain data holder for saved player state, with no methods or initializers. The lists start as
 * null until something assigns them. ItemScript and ItemViewScript read ItemLv and Ticket per
 * item, and ItemViewScript sets NotOsusumeFlg.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameDataClass
{
    public bool SoundMute;//音声ミュート
    public ulong PlayCt;//プレイ回数

    public int MovieMitaCt;//動画見た回数
    public int ZenmenAdCt;//全面広告見た回数
    public EN_DOUGAKOUKOKU_KIND NextBattleKoukokuKind;//動画広告とロードの間のやり取り用
    public int ReviewCt;//アプリレビュー表示用カウント

    public long Ticket;
    public long ChTicket;

    public long MaxPoint;

    public long ChMaxPoint;

    public int PlayerLv;
    public int ChPlayerLv;
    public double NextPlayerLvExp;
    public double ChNextPlayerLvExp;

    /// <summary>
    /// Indexed by the integer value of EN_ITEM_KIND. A level of 0 is treated as locked by
    /// ItemScript and ItemViewScript, and any level at or above the item's MaxLv is shown as maxed.
    /// </summary>
    public List<int> ItemLv;
    public List<int> ChItemLv;

    public List<bool> NewItemFlg;

    public int TutorialSt;

    public int StageClearNo;

    public int ZenkaiSelectAreaNo;

    public string RankingName;//ランキング用の名前
    public int Ranking;//ランキング
    public string RankingID;
    public int BestRankingNum;//順位の最高記録

    public bool OneTimeKakinFlg;//初課金したことのあるフラグ

    public int WebViewKind;//WebView用

    public bool KoukokuSakujyoFlg;//追加広告削除

    public ulong WebChPlayCt;
    public bool NotOsusumeFlg;//おすすめがなかったときにフラグを立てる
    public bool SaveStageEndFlg;
}
