using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

// The battle through BattleScene as the host builds it, then the rules under it.
public class BattleTests
{
    static PlayerDataManagerScript PD => SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;
    static BattleManagerScript B => GameObject.Find("BattleManagerObj").GetComponent<BattleManagerScript>();
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
    static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);
    /// <summary>
    /// Writes the private NowPoints field behind the game's back. The rule tests expect the game to
    /// ignore this: after tampering to 5, AddPoints(1) still shows 1,234,568, and a game over saves
    /// 500 rather than 999999.
    /// </summary>
    static void Tamper(BattleManagerScript b, ulong score) => typeof(BattleManagerScript).GetField("NowPoints", Any).SetValue(b, score);
    static string Text(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;
    /// <summary>
    /// Only enemies that can still take damage count, so enemies already dying drop out of the
    /// list.
    /// </summary>
    static TekiScript[] Live() => Object.FindObjectsOfType<TekiScript>().Where(t => t.CheckDamageUkereru()).ToArray();

    // A battle at the given area (after the tutorial by default), run until the first wave is on.
    static BattleManagerScript Start(int area = 0, int clear = 0, int tuto = -1, bool hpItem = false)
    {
        Run.Boot("BattleScene");
        // A fixed seed keeps random results the same from run to run, so counts such as
        // Live().Single() hold.
        Random.InitState(7);
        // The default of -1 is what the tests treat as tutorial done; tuto 1 is its second play,
        // and a fresh boot without Start plays the first.
        PD.GameData.TutorialSt = tuto;
        PD.GameData.StageClearNo = clear;
        PD.SelectArea = area;
        // The HP item plus SetPassiveData gives a second heart, which the boss test needs so that
        // Hp0 and Hp1 both exist.
        if (hpItem) { PD.AddItemData(EN_ITEM_KIND.EN_HP_UP1); PD.SetPassiveData(); }
        Engine.Run(1f);
        // Skips at most nine times, two frames apart, in case the story dialog is still open or
        // comes back.
        for (int i = 0; i < 9 && GameHost.Find("StageStartStoryDialog") != null; i++) { GameHost.Click("StageStartStoryDialog", "SkipButtonOn"); Engine.Step(2); }
        Engine.Run(1.5f);
        Assert.Equal(EN_GAME_STATUS.RUN, B.GameStatus);
        return B;
    }

    // Runs until the battle asks for the next scene (held until the fade to black ends).
    static string PendingLoad(BattleManagerScript b)
    {
        // Gives up after 400 frames; the Assert then fails on the null operation.
        for (int i = 0; i < 400 && Field<AsyncOperation>(b, "Async") == null; i++) Engine.Step();
        var op = Field<AsyncOperation>(b, "Async");
        // The load is held, with activation off, while the screen fades to black.
        Assert.False(op.allowSceneActivation);
        return (string)typeof(AsyncOperation).GetField("sceneName", Any).GetValue(op);
    }

    /// <summary>
    /// The same screen point (320, 300) starts the drag in the pause test.
    /// </summary>
    static void Tap() { GameHost.Tap(320, 300); }

    [Fact]
    public void BattleStartShowsTheStoryThenTheWaveBannerThenRuns()
    {
        Run.Boot("BattleScene");
        Engine.Run(0.3f);
        var b = B;
        Assert.NotNull(b.AreaMSc);
        // The TextMeshPro alpha tag hides the characters not yet typed, so its presence means the
        // text is unfinished.
        Assert.Contains("<alpha=#00>", Text("StoryText"));   // still typing
        Engine.Run(0.7f);
        // The story holds the game with a time scale of 0 until it is skipped.
        Assert.Equal((EN_GAME_STATUS.STORY, 0f), (b.GameStatus, Time.timeScale));
        GameHost.Click("StageStartStoryDialog", "SkipButtonOn");
        Engine.Step(2);
        var banner = Field<Animator>(b, "WaveAnimator");
        Assert.True(banner.gameObject.activeSelf);
        Assert.Equal(1, banner.GetInteger("WaveNo"));
        // Skipping the story restores normal time, and the banner shows wave number 1.
        Assert.Equal((EN_GAME_STATUS.STAGE_TEXT, 1f), (b.GameStatus, Time.timeScale));
        // The banner is expected to be gone and the battle running within 1.3 s.
        Engine.Run(1.3f);
        Assert.Equal(EN_GAME_STATUS.RUN, b.GameStatus);
        Assert.False(banner.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TapJumpsOntoTheMarkedEnemyHitsItAndItsDeathEndsTheWave()
    {
        var b = Start();
        // The first wave of area 0 holds exactly one enemy, and it carries the target marker.
        TekiScript teki = Live().Single();
        Assert.True(teki.GetComponentInChildren<BaseTekiScript>().TargetMarker.activeSelf);
        double need = PD.GameData.NextPlayerLvExp;
        Tap();
        Engine.Run(0.7f);
        Assert.True(b.PlayerSc.transform.position.y > 0f);
        Assert.True(teki.GetComponent<TekiHpSliderScript>().HpSlider.value < 1f);
        Assert.NotEqual("0", Text("ScoreText"));
        // Keeps tapping, at most 60 times 0.2 s apart (12 s), until the enemy reaches DIE or
        // beyond.
        for (int i = 0; i < 60 && teki.Teki_Status < EN_TEKI_STATUS.DIE; i++) { Tap(); Engine.Run(0.2f); }
        Assert.True(teki.Teki_Status >= EN_TEKI_STATUS.DIE);
        Engine.Run(2f);
        // The remaining experience needed for the next level drops by exactly this enemy's Exp.
        Assert.Equal(need - teki.Exp, PD.GameData.NextPlayerLvExp);
        Assert.Equal(1, b.AreaMSc.WaveNo);
        Assert.True(teki == null);   // the wiped-out wave's enemies are destroyed
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WavesAdvanceOnTimerAndTheBossShotCostsAHeartThenBriefInvincibility()
    {
        var b = Start(area: 1, hpItem: true);   // past area 1's first stage, the tutorial's, which has no wave timer
        GameObject hp0 = GameObject.Find("Hp0"), hp1 = GameObject.Find("Hp1"), atari = GameObject.Find("Atari");
        // After 30 s with no attack, the first wave must have ended on its timer.
        Engine.Run(30f);
        Assert.Equal(1, b.AreaMSc.WaveNo);   // the first wave timed out
        // Hitting every live enemy this way wipes the wave, as the wave number rising to 2 shows.
        foreach (TekiScript t in Live()) t.PlayerAtkHitOn(9, 9, false, false);
        Engine.Run(0.5f);
        Assert.Equal(2, b.AreaMSc.WaveNo);
        // The warning animation runs before the boss wave.
        Assert.True(Field<WarrningScript>(b, "WarrningSc").BottomAnimator.gameObject.activeSelf);
        // Waits up to 600 frames for the boss shot to take the second heart.
        for (int i = 0; i < 600 && hp1.activeSelf; i++) Engine.Step();
        // One heart remains, invincibility is on, and the Atari object is switched off while it
        // lasts.
        Assert.Equal((true, false, true, false), (hp0.activeSelf, hp1.activeSelf, b.PlayerSc.MutekiFlg, atari.activeSelf));
        Engine.Run(2.2f);   // 1 s and the passive's starting 1
        Assert.Equal((false, true, EN_GAME_STATUS.RUN), (b.PlayerSc.MutekiFlg, atari.activeSelf, b.GameStatus));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PauseStopsTimeAndResumeRestoresTheSlowMotionScale()
    {
        var b = Start();
        // A touch that begins and then moves 100 pixels upward is expected to switch on slow
        // motion at a time scale of 0.1.
        Input.FeedTouch(TouchPhase.Began, new Vector2(320, 300));
        Engine.Step();
        Input.FeedTouch(TouchPhase.Moved, new Vector2(320, 200));
        Engine.Step();
        Assert.Equal(0.1f, Time.timeScale);
        GameHost.Click("BattleManagerObj", "StopButtonOn");
        // Pausing acts at once, with status and time scale changing in the same frame; the dialog
        // only appears after the next step.
        Assert.Equal((EN_GAME_STATUS.PAUSE, 0f), (b.GameStatus, Time.timeScale));
        Engine.Step();
        Assert.NotNull(GameHost.Find("PauseDialog"));
        GameHost.Click("PauseDialog", "TapEvent");
        Engine.Step();
        // Resuming brings back 0.1, the slow-motion scale in force before the pause, not 1.
        Assert.Equal((EN_GAME_STATUS.RUN, 0.1f), (b.GameStatus, Time.timeScale));
        Assert.Null(GameHost.Find("PauseDialog"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GameOverSavesTheShadowScoreAndLoadsResult()
    {
        var b = Start();
        b.AddPoints(500);
        Tamper(b, 999999);
        ulong plays = PD.GameData.PlayCt;
        // With a single heart, one point of damage ends the game, adds one play and leaves the
        // area-clear flag off.
        b.PlayerSc.HpChange(-1);
        Assert.Equal((EN_GAME_STATUS.GAMEOVER, true, 500L, plays + 1, false),
            (b.GameStatus, b.GameOverObj.activeSelf, PD.KonkaiPoint, PD.GameData.PlayCt, PD.AreaClearFlg));
        Assert.Equal("ResultScene", PendingLoad(b));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ClearingTheStoryAreaSetsTheResultFlagsAndLoadsResult()
    {
        // With 117 stages cleared, clearing area 39 is expected to raise the count to 120, select
        // area 40 next and set the story-end flag.
        var b = Start(area: 39, clear: 117);
        // Each round wipes the current wave and runs 1 s, up to 40 rounds, until the clear or
        // game-over status.
        for (int i = 0; i < 40 && b.GameStatus < EN_GAME_STATUS.GAMEOVER; i++)
        {
            foreach (TekiScript t in Live()) t.PlayerAtkHitOn(9, 9, false, false);
            Engine.Run(1f);
        }
        Assert.Equal((EN_GAME_STATUS.GAMECLEAR, 120, 40, true), (b.GameStatus, PD.KonkaiClearStageNo, PD.GameData.ZenkaiSelectAreaNo, b.ClearAnimeObj.activeSelf));
        Assert.Equal((true, true, false, true), (PD.ResultNextAreaFlg, PD.ResultStoryEndFlg, PD.ResultStageEndFlg, PD.AreaClearFlg));
        Assert.Equal("ResultScene", PendingLoad(b));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TutorialRunsFromTheDemoToTheResult()
    {
        Run.Boot("BattleScene");
        Engine.Run(1f);
        GameHost.Click("StageStartStoryDialog", "SkipButtonOn");
        var b = B;
        Engine.Run(10f);
        Assert.Equal(EN_TUTORIAL_KIND.TUTO_AUTO1_START, b.TutoKind);
        Assert.NotNull(GameHost.Find("Tutorial"));
        bool leftUp = false;
        // At most 7200 frames; the tutorial is checked and driven only on every fifteenth frame.
        for (int i = 0; i < 7200 && b.GameStatus < EN_GAME_STATUS.GAMEOVER; i++)
        {
            Engine.Step();
            EN_TUTORIAL_KIND k = b.TutoKind;
            if (i % 15 != 0) continue;
            if ((k == EN_TUTORIAL_KIND.TUTO_END1 || k == EN_TUTORIAL_KIND.TUTO_END2) && GameHost.Find("StoryTutoImageDialog") != null)
            {
                if (!leftUp) { leftUp = true; Engine.Run(40f); Assert.Equal(k, b.TutoKind); }   // the picture left up: the battle waits
                GameHost.Click("Tutorial", "GamenTapOn");
            }
            // The manual phases wait for the player, so each check taps once.
            if (k == EN_TUTORIAL_KIND.TUTO_MANUAL1 || k == EN_TUTORIAL_KIND.TUTO_MANUAL2 || k == EN_TUTORIAL_KIND.TUTO_3) Tap();
        }
        Assert.Equal(EN_GAME_STATUS.GAMECLEAR, b.GameStatus);
        // The first tutorial play leaves TutorialSt at 1.
        Assert.Equal(1, PD.GameData.TutorialSt);
        Assert.Equal("ResultScene", PendingLoad(b));
        Assert.Empty(Engine.Exceptions);
    }

    // ---- rules ----

    [Fact]
    public void PointsKeepAShadowAndACapAndSeikikaNormalises()
    {
        var b = Start();
        b.AddPoints(1234567);
        // The score text groups digits by thousands.
        Assert.Equal("1,234,567", Text("ScoreText"));
        Tamper(b, 5);
        b.AddPoints(1);
        Assert.Equal("1,234,568", Text("ScoreText"));
        // Max − 8 plus 2 shows Max − 6 (…609), but adding 3 more shows only …610, so the score
        // stops at ulong.MaxValue − 5.
        b.SetPoints(ulong.MaxValue - 8);
        b.AddPoints(2);
        Assert.Equal("18,446,744,073,709,551,609", Text("ScoreText"));
        b.AddPoints(3);
        Assert.Equal("18,446,744,073,709,551,610", Text("ScoreText"));

        double n = 12345; int k = 0;
        // Seikika scales n into the range 1 to 10 and moves the power in k to match: 12345 with k
        // 0 becomes 1.2345 with k 4, and 0.5 with k 2 becomes 5 with k 1.
        b.Seikika(ref n, ref k);
        Assert.Equal((1.2345, 4), (System.Math.Round(n, 6), k));
        n = 0.5; k = 2;
        b.Seikika(ref n, ref k);
        Assert.Equal((5.0, 1), (n, k));
        n = 0.5; k = 0;   // no power left to lower
        b.Seikika(ref n, ref k);
        Assert.Equal((0.5, 0), (n, k));
    }

    [Fact]
    public void DropsGiveTheFirstClearItemAtMostThreeTimesAndATicketForAMaxedItem()
    {
        var b = Start();
        // Four treasure checks leave the count at three, the cap.
        for (int i = 0; i < 4; i++) b.CheckTakaraDrop(Vector3.zero);
        Assert.Equal(3, b.TakaraCt);
        MethodInfo drop = typeof(BattleManagerScript).GetMethod("DropSkinData", Any);
        // Calls the private DropSkinData with one item at a weight of 100, so the only outcomes
        // are that item or a substitute.
        EN_ITEM_KIND Roll(EN_ITEM_KIND item) => (EN_ITEM_KIND)drop.Invoke(b, new object[] { new[] { item }, new[] { 100f }, false });
        b.StageNo = 5;
        Assert.Equal(EN_ITEM_KIND.EN_ATK_UP1, Roll(EN_ITEM_KIND.EN_ATK_UP1));
        PD.AddItemData(EN_ITEM_KIND.EN_ATK_UP1, true, 10);
        // Once the item has been added at level 10 it counts as maxed, and the same roll yields a
        // ticket instead.
        Assert.Equal(EN_ITEM_KIND.EN_TICKET, Roll(EN_ITEM_KIND.EN_ATK_UP1));
        b.StageNo = 0;
        // A game over at stage 0 fills three drop slots with that stage's first-clear item; only
        // the first is marked new, and the item reaches level 1.
        b.PlayerSc.HpChange(-1);
        Assert.Equal(Enumerable.Repeat(EN_ITEM_KIND.EN_COMBO_LV1_ACTION, 3), PD.DropSkinData);
        Assert.Equal(new[] { true, false, false }, PD.NewSkinFlg);
        Assert.Equal(1, PD.GameData.ItemLv[(int)EN_ITEM_KIND.EN_COMBO_LV1_ACTION]);
        Assert.Equal(EN_ITEM_KIND.EN_NON_ITEM, Roll(EN_ITEM_KIND.EN_ATK_UP1));   // first-clear item owned
    }

    [Fact]
    public void ComboRaisesTheMultiplierAndFiftyHitsWithTheItemGiveInvincibility()
    {
        var b = Start();
        PlayerScript p = b.PlayerSc;
        GameObject atari = GameObject.Find("Atari");
        for (int i = 0; i < 10; i++) p.AddComboNum();
        Engine.Run(0.3f);
        // Ten hits show a multiplier of 1.05, and 650 hits are expected to give 3.5.
        Assert.Equal(("10", "x 1.05"), (Text("HitNumText"), Text("BaiNumText")));
        Assert.Equal(3.5f, p.GetComboBai(650));
        for (int i = 10; i < 50; i++) p.AddComboNum();
        Engine.Step(3);
        // Without the combo item, fifty hits do not switch off Atari.
        Assert.True(atari.activeSelf);   // no combo item
        p.ClearComboNum();
        PD.AddItemData(EN_ITEM_KIND.EN_COMBO_LV1_ACTION);
        for (int i = 0; i < 50; i++) p.AddComboNum();
        Engine.Run(1.3f);   // the cut-in runs 0.1 s at a tenth of the speed
        Assert.Equal((false, true), (atari.activeSelf, p.MutekiBarObj.activeSelf));
        // Invincibility is expected to be over, with Atari back on and the bar hidden, within
        // another 3.1 s.
        Engine.Run(3.1f);
        Assert.Equal((true, false), (atari.activeSelf, p.MutekiBarObj.activeSelf));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AStrikeOverAnEnemysBodyAndWeakSpotHitsTheWeakSpotAndTheRangeCountsWhatIsInside()
    {
        var b = Start();
        GameObject hani = Field<GameObject>(b.PlayerSc, "AtkHaniObj");
        hani.SetActive(true);
        Vector2 offset = hani.GetComponent<BoxCollider2D>().offset;
        void Aim(Vector3 at) { hani.transform.position += at - hani.transform.TransformPoint(offset); }   // the range's centre onto at
        // Centres the range on the enemy's weak spot, where body and weak spot overlap; starting
        // the attack then shows a WEAK popup.
        Aim(Live().Single().GetComponentsInChildren<TekiHitBaiScript>().Single(h => h.HitType == EN_HIT_TYPE.WEAK).transform.position);
        typeof(PlayerScript).GetMethod("AtkStart", Any).Invoke(b.PlayerSc, null);
        Assert.NotNull(GameHost.Find("WEAK"));

        var range = hani.GetComponent<PlayerAtkHaniScript>();
        Aim(new Vector3(50, 50, 0));
        GameObject[] two = { new GameObject("A"), new GameObject("B") };
        // Two bare trigger boxes are placed inside the moved range, so the range's flag should
        // follow only them.
        foreach (GameObject g in two) { g.AddComponent<BoxCollider2D>().isTrigger = true; g.transform.position = new Vector3(50, 50, 0); }
        Engine.Step();
        two[0].transform.position = new Vector3(-50, 50, 0);
        Engine.Step();
        Assert.True(range.AtkOnFlg);   // one is still inside
        two[1].transform.position = new Vector3(-50, 50, 0);
        Engine.Step();
        Assert.False(range.AtkOnFlg);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AreaEndFlagsFollowTheStageReachedAndTheTutorialEndsEarly()
    {
        var b = Start(area: 59, clear: 179);
        // On the last stage of area 59, the next stage raises the count to 180, keeps area 59
        // selected and sets only the stage-end flag.
        b.LocalStageNo = 2; b.StageNo = 179;
        b.NextStage();
        Assert.Equal((180, 59), (PD.KonkaiClearStageNo, PD.GameData.ZenkaiSelectAreaNo));
        Assert.Equal((true, false, false), (PD.ResultStageEndFlg, PD.ResultNextAreaFlg, PD.ResultStoryEndFlg));

        b = Start(clear: 10);   // replaying a cleared area
        b.LocalStageNo = 2; b.StageNo = 2;
        // On a replay (10 stages already cleared), finishing stage 2 clears the battle but sets
        // none of the result end flags.
        b.NextStage();
        Assert.Equal(EN_GAME_STATUS.GAMECLEAR, b.GameStatus);
        Assert.False(PD.ResultStageEndFlg || PD.ResultNextAreaFlg || PD.ResultStoryEndFlg);

        b = Start(tuto: 1);   // the second play ends after the area's second stage
        // The first NextStage goes on to the area's next stage; the second one clears the battle
        // and moves TutorialSt to 2.
        b.NextStage();
        Engine.Run(2f);
        Assert.Equal((EN_GAME_STATUS.RUN, 1), (b.GameStatus, b.LocalStageNo));
        b.NextStage();
        Assert.Equal(EN_GAME_STATUS.GAMECLEAR, b.GameStatus);
        Assert.Equal(2, PD.GameData.TutorialSt);
    }
}
