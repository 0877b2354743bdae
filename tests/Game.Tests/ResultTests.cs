/*
 * Drives ResultScene through GameHost. Each test boots the scene, sets the battle's score and
 * flags on PlayerDataManagerScript, and then runs frames so Start and the fade-in pick them up.
 * Top is the newest child of DialogCanvas, so dialogs are checked in the order they stack. Click
 * steps one frame after each call, so the next dialog or scene is in place. Reload loads
 * ResultScene again on the same player data to rerun a case with changed counters, and the ranking
 * tests read the local NCMB store, one JSON file per HighScore object.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using NCMB;
using UnityEngine;
using Xunit;

// The result screen, the present video, the ranking, the ads and iOSRankingUtility, through
// ResultScene; each test sets the battle's results before the result's Start runs.
public class ResultTests
{
	static PlayerDataManagerScript P => PlayerDataManagerScript.Instance;
	/// <summary>
	/// A getter is evaluated on every read, so it follows the manager of a reloaded scene.
	/// </summary>
	static ResultManagerScript R => GameHost.Find("ResultManager").GetComponent<ResultManagerScript>();
	/// <summary>
	/// Returns null when no dialog is open; otherwise returns the last child, which Unity UI draws
	/// on top.
	/// </summary>
	static GameObject Top { get { Transform d = GameHost.Find("DialogCanvas").transform; return d.childCount == 0 ? null : d.GetChild(d.childCount - 1).gameObject; } }
	static string Text(string name) => GameHost.Find(name)?.GetComponent<TMPro.TextMeshProUGUI>().text;
	static AudioSource Bgm => GameHost.Find("SoundManager").GetComponent<AudioSource>();

	static void Click(string name, string method, int? arg = null) { GameHost.Click(name, method, arg); Engine.Step(); }

	static void Score(long now, long max)
	{
		P.KonkaiPoint = now;
		P.GameData.MaxPoint = max;
		P.GameData.ChMaxPoint = max + 99;
	}

	static void Reload() { Engine.LoadScene("ResultScene"); }

	static void SaveOther(long score)
	{
		var o = new NCMBObject("HighScore");
		o["Name"] = "other" + score;
		o["Score"] = score;
		// Each call adds one rival HighScore, and the player's rank counts the scores above it.
		o.SaveAsync();
	}

	[Fact]
	public void ResultShowsScoresThenEachDialogInTurnAndItsButtons()
	{
		Run.Boot("ResultScene");
		Score(1234567, 1234567);
		// All three result flags and a newly dropped skin queue every dialog. PlayCt 2 with
		// ReviewCt 0 adds the review request and the present offer.
		P.ResultNextAreaFlg = P.ResultStoryEndFlg = P.ResultStageEndFlg = true;
		P.DropSkinData[0] = EN_ITEM_KIND.EN_JUMPNUM_UP4;
		P.NewSkinFlg[0] = true;
		P.GameData.ReviewCt = 0;
		P.GameData.PlayCt = 2;
		Engine.Run(1f);
		Assert.Equal("1,234,567", Text("NowScoreText"));
		Assert.Equal("1,234,567", Text("HiScoreText"));
		Assert.Equal("1", Text("RankingText"));
		Assert.NotNull(GameHost.Find("NewHiScore"));
		// The drop dialog comes first and shows the dropped item's description from ExItemData.
		Assert.Equal(P.ExItemData.param[(int)EN_ITEM_KIND.EN_JUMPNUM_UP4].Setumei, Top.transform.Find("Item0").Find("SetumeiText").GetComponent<TMPro.TextMeshProUGUI>().text);
		Click("DropItemDialog", "CloseButtonOn");
		string ok = "Mini1ButtonDialog";
		// The canvas holds one child at a time, so each dialog opens only after the previous one
		// closes, in this fixed order.
		foreach (var (name, title) in new[] { (ok, "エリア解放"), ("ReviewDialog", "レビューのお願い"), ("DougaDialog", "プレゼント"), (ok, "ストーリークリア"), (ok, "全エリアクリア") })
		{
			Assert.Equal(name + "(Clone)", Top.name);
			Assert.Equal(title, Top.GetComponent<PopupScript>().TitleLabel.text);
			Assert.Equal(1, GameHost.Find("DialogCanvas").transform.childCount);
			Click(name, "Button0");
		}
		Assert.Null(Top);
		// Closing the last dialog records SaveStageEndFlg, and accepting the review request sets
		// ReviewCt to -1 and opens the store page.
		Assert.True(P.GameData.SaveStageEndFlg);
		Assert.Equal(-1, P.GameData.ReviewCt);
		Assert.True(Run.Printed("OpenURL: market://details?id="));

		// With these flags the retry button is not built.
		Assert.Null(GameHost.Find("RetryButton"));
		Click("ResultManager", "SpecialButtonOn");
		Assert.True(Run.Printed("OpenURL: https://play.google.com/store/apps/developer"));
		Assert.NotNull(GameHost.Find("NewItemImage"));
		Click("ResultManager", "ItemButtonOn");
		Assert.Null(GameHost.Find("MainUI"));
		// Opening the item screen clears the new-item marker.
		Assert.False(P.CheckNewFlg());
		Click(R.ItemVSc.gameObject.name, "BackButtonOn");
		Click("ResultManager", "ShopButtonOn");
		Assert.True(R.ShopMSc.gameObject.activeSelf);
		Click(R.ShopMSc.gameObject.name, "BackButtonOn");
		Assert.NotNull(GameHost.Find("MainUI"));
		Click("ResultManager", "AsobikataButtonOn");
		Click("AsobikataDialog", "NextButtonOn");
		// Next in the how-to-play dialog moves to the second tutorial text.
		Assert.Equal(SingletonMonoBehaviour<GTextDataScript>.Instance.TutoSetumeiString[1], Text("AsobikataSetumeiLabel"));
		Click("AsobikataDialog", "CloseButtonOn");
		Click("ResultManager", "NewAreaButtonOn");
		Engine.Run(1f);
		Assert.Equal("AreaSelectScene", Engine.SceneName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ButtonsWaitForTheFadeAndDialogsAndRetryLoadsTheBattle()
	{
		Run.Boot("ResultScene");
		P.GameData.ReviewCt = 0;
		Engine.Step();
		Click("ResultManager", "RetryButtonOn");    // still fading in
		Engine.Run(1f);
		Assert.Equal("ResultScene", Engine.SceneName);
		Click("ReviewDialog", "Button2");           // later: asked again after 10 more plays
		Assert.Equal(10, P.GameData.ReviewCt);
		Click("ResultManager", "RetryButtonOn");
		Engine.Run(1f);
		Assert.Equal("BattleScene", Engine.SceneName);
	}

	[Fact]
	public void NewlyClearedStagesTellTheirStoryBeforeTheDialogs()
	{
		Run.Boot("ResultScene");
		P.GameData.TutorialSt = -1;
		P.GameData.StageClearNo = 5;
		P.KonkaiClearStageNo = 7;
		P.ResultNextAreaFlg = true;
		Engine.Run(1f);
		// The old clear count was 5 and this battle cleared 7, so StartNo is 6, one past the old
		// count, and EndNo is 8, one past the new one. The saved count rises to 7.
		Assert.Equal(6, R.StageClearStartNo);
		Assert.Equal(8, R.StageClearEndNo);
		Assert.Equal(7, P.GameData.StageClearNo);
		Assert.Equal("StageStartStoryDialog(Clone)", Top.name);
		// One skip per story, for stages 6 and 7, and then the area dialog follows.
		Click("StageStartStoryDialog", "SkipButtonOn");
		Click("StageStartStoryDialog", "SkipButtonOn");
		Engine.Run(0.2f);
		Assert.Equal("エリア解放", Top.GetComponent<PopupScript>().TitleLabel.text);

		P.SelectArea = 45;                          // no stories past area 40; the last stage is kept as 179
		P.KonkaiClearStageNo = 180;
		Reload();
		Engine.Step();
		Assert.Null(Top);
		Assert.Equal(179, P.GameData.StageClearNo);
	}

	[Fact]
	public void PresentVideoGivesATicketAndEveryFifthTwo()
	{
		Run.Boot("ResultScene");
		P.GameData.PlayCt = 2;
		Engine.Run(1f);
		Assert.Contains(" 4 ", Top.GetComponent<PopupScript>().SetumeiLabel.text);
		Click("DougaDialog", "Button1");
		Engine.Step();
		// A normal present video gives one ticket and sets the next battle's ad to NORMAL.
		Assert.Equal(1, P.GameData.Ticket);
		Assert.Equal(EN_DOUGAKOUKOKU_KIND.NORMAL, P.GameData.NextBattleKoukokuKind);
		Assert.Equal("1", Text("TicketText"));
		Assert.NotNull(GameHost.Find("PresentPlus"));
		Assert.False(Bgm.mute);
		Assert.False(P.KoukokuWaitFlg);             // the video ended: no longer waiting for an ad

		// With five videos already watched, this is the sixth and the special dialog opens. It
		// gives two more tickets (1 + 2 = 3), sets TOKUSHU, and MovieMitaCt ends at 6.
		P.GameData.MovieMitaCt = 5;
		P.GameData.PlayCt = 6;
		Reload();
		Engine.Run(1f);
		Click("SpDougaDialog", "Button1");
		Engine.Step();
		Assert.Equal(3, P.GameData.Ticket);
		Assert.Equal(EN_DOUGAKOUKOKU_KIND.TOKUSHU, P.GameData.NextBattleKoukokuKind);
		Assert.Equal(0, P.GameData.ReviewCt);
		Assert.Equal(6, P.GameData.MovieMitaCt);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PresentOfflineGivesTheNetworkDialogAndDecliningKeepsTheButton()
	{
		Run.Boot("ResultScene");
		P.GameData.PlayCt = 3;                      // no present on the third play
		Engine.Run(1f);
		Assert.Null(GameHost.Find("PresentButton"));
		P.GameData.PlayCt = 9;
		Reload();
		Engine.Run(1f);
		// The connection is dropped after the offer is shown, so the video request itself fails
		// into the network dialog.
		Engine.Reachability = NetworkReachability.NotReachable;
		Click("DougaDialog", "Button1");
		Assert.Equal("通信異常", Top.GetComponent<PopupScript>().TitleLabel.text);
		Click("Mini1ButtonDialog", "Button0");
		Assert.Equal(0, P.GameData.Ticket);
		Click("ResultManager", "PrezentButtonOn");
		// Declining the offer keeps the present button for a later try and grants nothing.
		Click("DougaDialog", "Button0");
		Assert.NotNull(GameHost.Find("PresentButton"));
		Assert.Equal(0, P.GameData.Ticket);
	}

	[Fact]
	public void RankingRegistersUpdatesAndCountsHigherScores()
	{
		string data = Run.Boot("ResultScene");
		string id = P.GameData.RankingID;           // registered at sign-in
		string own = Path.Combine(data, "ncmb", "HighScore", id + ".json");
		Assert.True(File.Exists(own));
		// One rival above 1000 and one below puts the player at rank 2. The very high
		// BestRankingNum makes 2 count as a rank-up.
		SaveOther(5000);
		SaveOther(100);
		Score(1000, 1000);
		P.GameData.BestRankingNum = 99999999;
		Engine.Run(1f);
		Assert.Equal("2", Text("RankingText"));
		Assert.True(P.RankUpFlg);
		Assert.Equal(2, P.GameData.BestRankingNum);
		Assert.Equal(id, P.GameData.RankingID);
		Assert.Equal(1000, JsonDocument.Parse(File.ReadAllText(own)).RootElement.GetProperty("Score").GetInt64());
		// The player's record is updated in place, leaving three files: the player's and the two
		// rivals'.
		Assert.Equal(3, Directory.GetFiles(Path.GetDirectoryName(own)).Length);

		// With a best of 1, reaching rank 1 at 6000 is no improvement, so RankUpFlg stays false.
		P.GameData.BestRankingNum = 1;
		Score(6000, 6000);
		Reload();
		Engine.Run(1f);
		Assert.Equal(1, P.GameData.Ranking);
		Assert.False(P.RankUpFlg);
		Assert.Equal(6000, JsonDocument.Parse(File.ReadAllText(own)).RootElement.GetProperty("Score").GetInt64());
	}

	[Fact]
	public void RankingOfflineKeepsTheRankShown()
	{
		Run.Boot("ResultScene", offline: true);
		// Offline, the preset rank 7 stays on screen and no ranking ID is registered.
		P.GameData.Ranking = 7;
		Score(500, 500);
		Engine.Run(1f);
		Assert.Equal("7", Text("RankingText"));
		Assert.True(string.IsNullOrEmpty(P.GameData.RankingID));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void InterstitialPausesTheMusicUntilClosedAndAnotherLoads()
	{
		Run.Boot("ResultScene");
		Engine.Run(1f);
		// A ZenmenAdCt of 0 makes this result show the interstitial, and the counter is 4
		// afterwards.
		P.GameData.ZenmenAdCt = 0;
		Reload();
		Engine.Step();
		Assert.True(Run.Printed("shown full screen"));
		Assert.False(Bgm.isPlaying);
		Assert.Equal(4, P.GameData.ZenmenAdCt);
		// Load lines are counted before closing, so the reload after the close shows up as exactly
		// one more.
		int loads = Engine.Output.Count(l => l.Contains("interstitial") && l.EndsWith("loaded"));
		GameHost.Execute("key Escape");    // the back key closes the ad
		Assert.True(Bgm.isPlaying);
		Assert.Contains("Audio: BGM_", Run.Screen());
		Assert.Equal(loads + 1, Engine.Output.Count(l => l.Contains("interstitial") && l.EndsWith("loaded")));
	}

	[Fact]
	public void AdsAfterRemovalOrOffline()
	{
		Run.Boot("ResultScene", offline: true);
		Engine.Run(1f);
		Assert.Equal(2, Engine.Output.Count(l => l.Contains("interstitial") && l.Contains("failed to load")));   // not retried offline

		Run.Boot("ResultScene");
		// With ads removed, even a due counter shows no ad.
		P.GameData.KoukokuSakujyoFlg = true;
		P.GameData.ZenmenAdCt = 0;
		int mark = Engine.Output.Count;
		Engine.Run(1f);
		Assert.DoesNotContain(Engine.Output.Skip(mark), l => l.Contains("shown"));
	}

	[Fact]
	public void SignInAndOwnRankFromTheLeaderboard()
	{
		Run.Boot("ResultScene", offline: true);
		Engine.Run(1f);
		Assert.False(SingletonMonoBehaviour<GameManagerScript>.Instance.GameCenterOn);
		iOSRankingUtility.GetMyRanking("board");    // not signed in: nothing read
		Assert.False(P.RankingKousin);

		// Back online, sign-in registers the player at score 0 against one rival at 50, which
		// gives rank 2.
		Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		SaveOther(50);
		SingletonMonoBehaviour<GameManagerScript>.Instance.CheckRankingSignIn();
		Assert.True(SingletonMonoBehaviour<GameManagerScript>.Instance.GameCenterOn);
		Assert.False(string.IsNullOrEmpty(P.GameData.RankingID));   // registered with score 0
		Engine.Step();
		Assert.Equal("2", Text("RankingText"));
		iOSRankingUtility.GetMyRanking("board");    // no score on the board yet
		Assert.False(P.RankingKousin);

		// Reporting 300 beats the rival's 50, so reading the board gives rank 1. That is a rank-up
		// with a best of 1, and after a step the screen shows 1 and RankingKousin is false again.
		iOSRankingUtility.ReportScore("board", 300);
		iOSRankingUtility.GetMyRanking("board");
		Assert.True(P.RankUpFlg);
		Assert.Equal(1, P.GameData.BestRankingNum);
		Engine.Step();
		Assert.Equal("1", Text("RankingText"));
		Assert.False(P.RankingKousin);
		iOSRankingUtility.GetMyRanking("board");    // the same rank is no rank-up
		Assert.False(P.RankUpFlg);
	}
}
