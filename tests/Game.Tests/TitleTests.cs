/*
 * Boots the title scene under a chosen platform, network state and save directory. The tests check
 * start-up, tap-to-start routing, both settings dialogs, sharing, the leaderboard, the store link,
 * the fade and SoundManager's sources. Title boots and then runs 0.6 s, so the fade is over and
 * the buttons are unlocked. Tests pass the returned directory back in to boot again on the same
 * save. Results come from the manager singletons, GameHost lookups and the lines the host prints
 * to Engine.Output, counted by prefix with Lines.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Start-up, tap to start, the settings dialog, share, leaderboard, special site and sound, through
// TitleScene as the host builds it, and the rules under them.
public class TitleTests
{
    /// <summary>
    /// The seven singleton managers. Start-up and a scene reload must each leave exactly one
    /// instance of every type.
    /// </summary>
    static readonly Type[] ManagerTypes = { typeof(GameManagerScript), typeof(PlayerDataManagerScript), typeof(SoundManager),
        typeof(AdManager), typeof(Purchaser), typeof(ShareManagerScript), typeof(GTextDataScript) };

    static TitleManagerScript Tm => GameHost.Find("TitleManager").GetComponent<TitleManagerScript>();
    static PlayerDataManagerScript Pdm => SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;
    static SoundManager Sound => SingletonMonoBehaviour<SoundManager>.Instance;
    // SoundManager adds them in Awake: BGM loop, BGM intro, loop SE, then the six SE sources.
    static AudioSource[] Sources => Sound.GetComponents<AudioSource>();
    /// <summary>
    /// The host prints actions such as share sheets, leaderboards and opened URLs as output lines.
    /// This counts those beginning with the prefix.
    /// </summary>
    static int Lines(string start) { return Engine.Output.Count(l => l.StartsWith(start)); }
    static string Label(string name) { return GameHost.Find(name).GetComponent<TextMeshProUGUI>().text; }

    /// <summary>The title, booted and past its fade (buttons unlocked).</summary>
    static string Title(RuntimePlatform platform = RuntimePlatform.Android, bool offline = false, string data = null)
    {
        data = Run.Boot("TitleScene", platform, offline, data);
        // 0.6 s is past the unlock, which the first test places between 0.4 s and 0.55 s.
        Engine.Run(0.6f);
        return data;
    }

    [Fact]
    public void StartUpBringsEachManagerOnceWritesTheSavePlaysTheTitleMusicAndUnlocksAfterTheFade()
    {
        string data = Run.Boot();
        Engine.Step();
        foreach (Type t in ManagerTypes) Assert.Single(Object.FindObjectsOfType(t));
        Assert.True(File.Exists(Path.Combine(data, "PDATA.bin")));
        // Source 0 is the BGM loop, and it must already be playing the main BGM.
        Assert.True(Sources[0].isPlaying);
        Assert.Equal("BGM_MAIN", Sources[0].clip.name);

        Assert.True(Tm.ButtonLock);
        // A share tap during the fade is ignored, and no share line appears later either.
        Tm.SharButtonOn();                        // locked: nothing goes out
        Engine.Run(0.4f);
        Assert.True(Tm.ButtonLock);
        Engine.Run(0.15f);
        // Between 0.4 s and 0.55 s the lock lifts and the fade canvas is removed.
        Assert.False(Tm.ButtonLock);
        Assert.Null(GameHost.Find("FadeCanvas"));
        Assert.Equal(0, Lines("Share sheet:"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AReloadedTitleKeepsTheFirstManagersTheirStateAndTheMusic()
    {
        Title();
        PlayerDataManagerScript first = Pdm;
        first.GameData.StageClearNo = 33;         // in memory only: a second manager would reread the save
        float played = Sources[0].time;

        // Reloading must not add managers. The originals stay, with StageClearNo still at the
        // in-memory 33.
        Engine.LoadScene("TitleScene");
        Engine.Run(0.6f);
        foreach (Type t in ManagerTypes) Assert.Single(Object.FindObjectsOfType(t));
        Assert.Same(first, Pdm);
        Assert.Equal(33, Pdm.GameData.StageClearNo);
        Assert.True(Sources[0].time > played);   // asking again for the loaded BGM does not restart it
        Assert.False(Tm.ButtonLock);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TapToStartGoesToAreaSelectAfterTheTutorialAndToBattleBeforeIt()
    {
        Title();
        Pdm.GameData.TutorialSt = 1;
        Pdm.SelectArea = 5;
        // Past the tutorial, tap-to-start locks the buttons, loads AreaSelectScene within 0.2 s
        // and resets SelectArea from 5 to 0.
        GameHost.Click("TitleManager", "TouchGamen");
        Assert.True(Tm.ButtonLock);
        Engine.Run(0.2f);
        Assert.Equal("AreaSelectScene", Engine.SceneName);
        Assert.Equal(0, Pdm.SelectArea);
        Assert.Empty(Engine.Exceptions);

        Title();
        Assert.Equal(0, Pdm.GameData.TutorialSt);  // a fresh save has not played the tutorial
        GameHost.Click("TitleManager", "TouchGamen");
        Engine.Run(0.2f);
        Assert.Equal("BattleScene", Engine.SceneName);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SettingsDialogSavesAndShowsTheSoundOpensTheLinksAndThePortalAndCloseUnlocks()
    {
        // iPhone with the reward service online gets the first variant, SettingDialog.
        string data = Title(RuntimePlatform.IPhonePlayer);
        GameHost.Click("TitleManager", "MenuView");
        Engine.Step();
        Assert.NotNull(GameHost.Find("SettingDialog"));
        // The label shows one text while sound is on and flips to the other once muted.
        Assert.Equal("音を消す", Label("SoundLabel"));
        Assert.True(Tm.ButtonLock);
        GameHost.Click("TitleManager", "SpecialButtonOn");   // the title stays locked under the dialog
        Assert.False(Run.Printed("OpenURL: https://itunes"));

        GameHost.Click("SettingDialog", "SoundButtonOn");
        Assert.Equal("音を出す", Label("SoundLabel"));
        // Muting sets the volume record's Mute flag and mutes every source, BGM and SE alike.
        Assert.True(Sound.volume.Mute);
        Assert.All(Sources, s => Assert.True(s.mute));
        GameHost.Click("SettingDialog", "TwitterButtonOn");
        GameHost.Click("SettingDialog", "HttpJumpButtonOn");
        GameHost.Click("SettingDialog", "RakutenButtonOn");
        Assert.True(Run.Printed("OpenURL: https://twitter.com/example_studio"));
        Assert.True(Run.Printed("OpenURL: http://studio.example/privacy_policy.html"));
        // The two link buttons print OpenURL lines, while the reward button prints the portal line
        // instead.
        Assert.True(Run.Printed("Rakuten Reward portal:"));
        GameHost.Click("SettingDialog", "CloseButton");
        Engine.Step();
        Assert.Null(GameHost.Find("SettingDialog"));
        // Closing the dialog lifts the lock it set on opening.
        Assert.False(Tm.ButtonLock);
        Assert.Empty(Engine.Exceptions);

        Title(RuntimePlatform.IPhonePlayer, data: data);      // the choice was saved: the next start is muted
        Assert.True(Pdm.GameData.SoundMute);
        Assert.True(Sources[0].mute);
        GameHost.Click("TitleManager", "MenuView");
        Engine.Step();
        Assert.Equal("音を出す", Label("SoundLabel"));
        // Unmuting from the dialog clears both the sources' mute and the saved flag.
        GameHost.Click("SettingDialog", "SoundButtonOn");
        Assert.False(Sources[0].mute);
        Assert.False(Pdm.GameData.SoundMute);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AndroidAndAnOfflineRewardServiceGetTheSecondSettingsDialog()
    {
        // Android online and iPhone offline both get SettingDialog2. It closes through CloseDialog
        // and also saves the mute choice.
        foreach (var (platform, offline) in new[] { (RuntimePlatform.Android, false), (RuntimePlatform.IPhonePlayer, true) })
        {
            Title(platform, offline);
            GameHost.Click("TitleManager", "MenuView");
            Engine.Step();
            Assert.Null(GameHost.Find("SettingDialog"));
            Assert.NotNull(GameHost.Find("SettingDialog2"));
            GameHost.Click("SettingDialog2", "SoundButtonOn");
            Assert.True(Pdm.GameData.SoundMute);
            Assert.Equal("音を出す", Label("SoundLabel"));
            GameHost.Click("SettingDialog2", "CloseDialog");
            Engine.Step();
            Assert.Null(GameHost.Find("SettingDialog2"));
            Assert.False(Tm.ButtonLock);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ShareSendsTheTextOncePerTapAndASecondTapWhileWaitingDoesNothing()
    {
        Title();
        GameHost.Click("TitleManager", "SharButtonOn");
        // The second tap comes while the first share is waiting, so one frame gives one sheet.
        // After a step, a further tap sends again.
        GameHost.Click("TitleManager", "SharButtonOn");
        Engine.Step();
        Assert.Equal(1, Lines("Share sheet: "));
        Assert.True(Run.Printed("https://share.example/dreport"));
        GameHost.Click("TitleManager", "SharButtonOn");
        Engine.Step();
        Assert.Equal(2, Lines("Share sheet:"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LeaderboardOpensWhenSignedInAndOfflineShowsTheErrorPopup()
    {
        Title(RuntimePlatform.IPhonePlayer);
        // Online on iPhone, GameCenterOn is set, so the leaderboard opens with no popup.
        Assert.True(SingletonMonoBehaviour<GameManagerScript>.Instance.GameCenterOn);
        GameHost.Click("TitleManager", "ViewLeaderButton");
        Engine.Step();
        Assert.True(Run.Printed("Leaderboard"));
        Assert.Null(GameHost.Find("PopupDialog"));
        Assert.Empty(Engine.Exceptions);

        Title(RuntimePlatform.IPhonePlayer, offline: true);
        Assert.False(SingletonMonoBehaviour<GameManagerScript>.Instance.GameCenterOn);
        GameHost.Click("TitleManager", "ViewLeaderButton");
        Engine.Step();
        // Offline, an error popup under DialogCanvas asks the player to log in to GameCenter.
        Assert.Equal(GameObject.Find("DialogCanvas").transform, GameHost.Find("PopupDialog").transform.parent);
        Assert.Equal("エラー", Label("TitleLabel"));
        Assert.Equal("GameCenterへ\nログインして下さい。", Label("SetumeiLabel"));
        GameHost.Click("PopupDialog", "Button0");
        GameHost.Click("PopupDialog", "Button0");            // a second press before it goes calls back no more
        Assert.Equal(2, Sources.Skip(3).Count(s => s.isPlaying));   // the button's sound and the callback's
        Engine.Step();
        Assert.Null(GameHost.Find("PopupDialog"));
        Assert.Empty(Engine.Exceptions);

        Title(RuntimePlatform.Android);                      // Android has no leaderboard button
        Assert.Null(GameHost.Find("RankingButton"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SpecialSiteOpensTheStorePageOfThePlatform()
    {
        Title(RuntimePlatform.Android);
        GameHost.Click("TitleManager", "SpecialButtonOn");
        // Output.Last() is the line just printed: Android opens the Google Play developer page and
        // iPhone the App Store one.
        Assert.Equal("OpenURL: https://play.google.com/store/apps/developer?id=Example Studio&hl=ja", Engine.Output.Last());

        Title(RuntimePlatform.IPhonePlayer);
        GameHost.Click("TitleManager", "SpecialButtonOn");
        Assert.Equal("OpenURL: https://itunes.apple.com/jp/developer/example-studio/id000000000", Engine.Output.Last());

        Title(RuntimePlatform.LinuxEditor);                  // neither store: nothing opens
        GameHost.Click("TitleManager", "SpecialButtonOn");
        Assert.Equal(0, Lines("OpenURL:"));
    }

    [Fact]
    public void FadeToBlackStartsFromClearAndCallsBackWithOneAfterHalfASecond()
    {
        Title();
        FadeCanvasScript fade = Tm.FadeSc;
        fade.gameObject.SetActive(true);
        int got = -1;
        // The CanvasGroup alpha goes from 0 to 1 over about half a second, and only then does the
        // callback get 1.
        fade.FadeBlack(k => got = k);
        var group = fade.GetComponent<CanvasGroup>();
        Assert.Equal(0f, group.alpha);
        Engine.Run(0.25f);
        // At 0.25 s the alpha is in the middle band and the callback has not fired yet.
        Assert.InRange(group.alpha, 0.3f, 0.7f);
        Assert.Equal(-1, got);
        Engine.Run(0.3f);
        Assert.Equal(1, got);
        Assert.Equal(1f, group.alpha);
    }

    [Fact]
    public void SoundEffectsShareSixSourcesAndALoopFadesOutOverFiveFrames()
    {
        Title();
        AudioSource[] se = Sources.Skip(3).ToArray();
        Assert.Equal(6, se.Length);
        // Seven plays for six sources. Each play takes a free source, and a play with none free is
        // dropped.
        for (int i = 0; i < 7; i++) Sound.PlaySE(EN_SE_SYSTEM.SE_JUMP);
        Assert.All(se, s => Assert.True(s.isPlaying));       // the seventh was dropped
        Engine.Run(0.6f);                                    // the 0.5 s clips end, the sources free up
        Sound.PlaySE(EN_SE_SYSTEM.SE_COMBO);
        // Once the clips end, the new SE plays on just one source.
        Assert.Equal(new[] { "SE_COMBO" }, se.Where(s => s.isPlaying).Select(s => s.clip.name));

        AudioSource loop = Sources[2];
        Sound.PlaySE_Loop(EN_SE_SYSTEM.SE_WARRNING);
        Sound.PlaySE_Loop(EN_SE_SYSTEM.SE_CLEAR);            // one loop at a time
        Assert.Equal("SE_WARRNING", loop.clip.name);
        Engine.Run(1f);
        Assert.True(loop.isPlaying);
        Sound.StopSE_Loop();
        // After four steps the loop still plays at 0.5/16, which matches halving 0.5 four times.
        // The fifth step stops it.
        Engine.Step(4);
        Assert.True(loop.isPlaying);
        Assert.Equal(0.5f / 16, loop.volume, 5);
        Engine.Step();
        Assert.False(loop.isPlaying);
        Sound.PlaySE_Loop(EN_SE_SYSTEM.SE_WARRNING);         // a new loop starts at the SE volume again
        // A restarted loop gets the full 0.5 back, not the faded value.
        Assert.Equal(0.5f, loop.volume);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MuteIsKeptApartFromVolume()
    {
        Title();
        Sound.SoundMute(true);
        Sound.gChgBGMVol = 0.2f;
        Sound.gChgSEVol = 0.8f;
        Sound.gboChgVolume = true;                           // applied on the next frame
        Engine.Step();
        // The new volumes reach the sources while mute stays on, so mute and volume are separate
        // settings.
        Assert.Equal(0.2f, Sources[0].volume);
        Assert.All(Sources.Skip(3), s => Assert.Equal(0.8f, s.volume));
        Sound.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);
        // A muted SE still starts, playing muted at the set volume.
        Assert.True(Sources[3].isPlaying && Sources[3].mute);
        Sound.SoundMute(false);
        Assert.All(Sources, s => Assert.False(s.mute));
        Assert.Equal(0.2f, Sources[0].volume);
        // Unmuting leaves the 0.2 and 0.8 volumes as they were.
        Assert.Equal(0.8f, Sources[3].volume);
    }
}
