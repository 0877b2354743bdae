/*
 * Exercises the reward sample's Main and Missions scenes and the game's news web view through
 * GameHost. Button handlers are invoked by object and method name, each followed by a frame step.
 * Results are read from toast lines in engine output, from UI text labels, and from the reward
 * service's point total. ToMissions boots Main, optionally offline, and switches to Missions,
 * where the MissionList object holds the notification canvas whose enabled state the tests check.
 */
using UnityEngine;
using Xunit;

// The reward-SDK sample's Main and Missions scenes, the reward service offline, and the news web view.
public class SampleTests
{
    static void Click(string name, string method)
    {
        GameHost.Click(name, method);
        Engine.Step();
    }

    /// <summary>
    /// Toasts can only be seen as printed lines carrying this prefix.
    /// </summary>
    static bool Toast(string message) { return Run.Printed("Toast: " + message); }

    /// <summary>
    /// This is looked up on every read, and MissionList is still found after returning to Main, so
    /// the same check works in both scenes.
    /// </summary>
    static Canvas Notification => GameHost.Find("MissionList").GetComponent<CustomNotification>().customNotificationCanvas;

    static string Label(string name) { return GameHost.Find(name).GetComponent<UnityEngine.UI.Text>().text; }

    static void ToMissions(bool offline = false)
    {
        Run.Boot("Main", offline: offline);
        // One step lets the session report Online before the mission list is opened.
        Engine.Step();
        Click("EventHandler", "OnClickMissionList");
        Engine.Step();
    }

    [Fact]
    public void MainSceneButtonsGiveTheirToastsAndSwitchScenes()
    {
        Run.Boot("Main");
        Engine.Step();
        Assert.True(Run.Printed("# Status changed: Online"));
        Click("EventHandler", "OnClickSessionStatus");
        Click("EventHandler", "OnClickCurrentPoint");
        Click("EventHandler", "OnClickSigninStatus");
        Assert.True(Toast("Status: Online"));
        Assert.True(Toast("Current Point: 0"));
        Assert.True(Toast("Signin Status: False"));

        // Signing in changes the sign-in toast from False to True.
        Click("EventHandler", "OnClickSignin");
        Click("EventHandler", "OnClickSigninStatus");
        Assert.True(Run.Printed("Rakuten Reward sign-in: signed in"));
        Assert.True(Toast("Signin Status: True"));

        // The notification switch toggles: the first press disables the UI and the second enables
        // it again.
        Click("EventHandler", "OnClickNotificationSwitch");
        Click("EventHandler", "OnClickRewardUI");
        Assert.True(Toast("Disabled Notification UI."));
        Assert.True(Toast("Reward UI: Disabled"));
        Click("EventHandler", "OnClickNotificationSwitch");
        Assert.True(Toast("Enabled Notification UI."));

        Click("EventHandler", "OnClickSDKVersion");
        // The version toast must match what the service's GetVersion returns.
        Assert.True(Toast("Version: " + RakutenReward.GetInstance().GetVersion()));

        Click("EventHandler", "OnClickMissionList");
        Assert.Equal("Missions", Engine.SceneName);
        Click("EventHandler", "OnClickBackButton");
        Assert.Equal("Main", Engine.SceneName);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CustomMissionShowsTheNotificationAndClaimCreditsIt()
    {
        ToMissions();
        Assert.Equal("Session Status: Online", Label("SessionStatusText"));
        Assert.Equal("Unclaimed Count: 0", Label("UnclaimedCountText"));

        // A custom mission worth 50 points shows the notification and raises the unclaimed count
        // to 1.
        Click("MissionEventHandler", "OnClickCustom");
        Assert.True(Notification.enabled);
        Assert.Equal("Custom mission: 50 point", Label("CustomMissionText"));
        Assert.Equal("Unclaimed Count: 1", Label("UnclaimedCountText"));

        // Claiming hides the notification, credits the 50 points, and brings the unclaimed count
        // back to 0.
        Click("ClaimHandler", "OnClickClaim");
        Assert.False(Notification.enabled);
        Assert.Equal(50, RakutenReward.GetInstance().GetPoint());
        Assert.Equal("Unclaimed Count: 0", Label("UnclaimedCountText"));

        // A banner mission only toasts: no notification is shown, yet it is counted as unclaimed.
        Click("MissionEventHandler", "OnClickBanner");
        Assert.True(Toast("Mission achieved."));
        Assert.False(Notification.enabled);
        Assert.Equal("Unclaimed Count: 1", Label("UnclaimedCountText"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ClaimWithNothingKeptDoesNothingAndCancelKeepsTheMissionUnclaimed()
    {
        ToMissions();
        // Claiming with nothing pending leaves the points at 0.
        Click("ClaimHandler", "OnClickClaim");
        Assert.Equal(0, RakutenReward.GetInstance().GetPoint());

        Click("MissionEventHandler", "OnClickCustom");
        // Cancel hides the notification but leaves the mission counted as unclaimed.
        Click("ClaimHandler", "OnClickCancel");
        Assert.False(Notification.enabled);
        Assert.Equal(0, RakutenReward.GetInstance().GetPoint());
        Assert.Equal("Unclaimed Count: 1", Label("UnclaimedCountText"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WithTheUIOffACustomMissionIsKeptButNotShown()
    {
        Run.Boot("Main");
        Engine.Step();
        // The UI is disabled in Main before Missions opens. The custom mission is still stored in
        // customAchievementData but not shown, and a line reports the disabled UI.
        Click("EventHandler", "OnClickNotificationSwitch");
        Click("EventHandler", "OnClickMissionList");
        Engine.Step();

        Click("MissionEventHandler", "OnClickCustom");
        Assert.False(Notification.enabled);
        Assert.True(Run.Printed("# UI is disabled."));
        Assert.NotNull(GameHost.Find("MissionList").GetComponent<MissionList>().customAchievementData);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheNotificationStaysWithMissionListBackInMainAndCanBeClaimedThere()
    {
        ToMissions();
        Click("MissionEventHandler", "OnClickCustom");
        // The pending notification is still shown after returning to Main, so it can be claimed
        // there.
        Click("EventHandler", "OnClickBackButton");
        Engine.Step();
        Assert.Equal("Main", Engine.SceneName);
        Assert.True(Notification.enabled);

        Click("ClaimHandler", "OnClickClaim");
        Assert.Equal(50, RakutenReward.GetInstance().GetPoint());
        // Main's user-info handler asks the service for its mission list.
        Assert.True(Run.Printed("Rakuten Reward mission: Custom mission 50 point (achieved)"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OfflineTheStatusSaysSoAndNoMissionIsAchieved()
    {
        ToMissions(offline: true);
        // Offline, neither the custom nor the modal mission is achieved, and signing in leaves the
        // status false.
        Assert.Equal("Session Status: Offline", Label("SessionStatusText"));
        Click("MissionEventHandler", "OnClickCustom");
        Click("MissionEventHandler", "OnClickModal");
        Assert.False(Notification.enabled);
        Assert.False(Toast("Mission achieved."));
        Assert.Equal("Unclaimed Count: 0", Label("UnclaimedCountText"));

        Click("EventHandler", "OnClickBackButton");
        Click("EventHandler", "OnClickSignin");
        Click("EventHandler", "OnClickSessionStatus");
        Click("EventHandler", "OnClickSigninStatus");
        Assert.True(Toast("Status: Offline"));
        Assert.True(Toast("Signin Status: False"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WebViewShowsTheTwoPagesInTurnAndCloses()
    {
        Run.Boot();
        Engine.Step();
        var game = GameHost.Find("GameManager").GetComponent<GameManagerScript>();
        var data = SingletonMonoBehaviour<PlayerDataManagerScript>.Instance.GameData;
        // WebViewKind picks which page shows next and flips after each show, so both pages appear
        // whatever the start. For example, kind 1 shows push and leaves 0, then shows new and
        // leaves 1.
        int kind = data.WebViewKind;
        string[] pages = { "game_web_new.html", "game_web_push.html" };
        for (int i = 0; i < 2; i++)
        {
            string page = pages[(kind + i) % 2];
            Engine.Output.Clear();
            game.WebKoukokuView();
            // Time is stopped before the step so the test can check that closing restores
            // timeScale to 1.
            Time.timeScale = 0f;
            Engine.Step();
            Assert.True(Run.Printed("WebView shows http://news.game-studio.example/" + page));
            Assert.Equal((kind + i + 1) % 2, data.WebViewKind);

            // Closing hides the page and removes WebViewCanvas.
            Click("WebViewCanvas", "CloseButtonOn");
            Assert.True(Run.Printed("WebView hidden: http://news.game-studio.example/" + page));
            Assert.Null(GameHost.Find("WebViewCanvas"));
            Assert.Equal(1f, Time.timeScale);
        }
        Assert.Empty(Engine.Exceptions);
    }
}
