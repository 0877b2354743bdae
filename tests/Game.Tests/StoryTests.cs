/*
 * Drives the story reread screen, the stage-start story and the how-to dialog by clicking named
 * objects through GameHost and stepping the engine. The tests then read back texts, active
 * objects, sprites and the playing BGM. OpenStorySelect boots, sets StageClearNo and walks the
 * settings into the reread screen. ListedStories turns an area's buttons into the numbers of the
 * stories they open. StageStory places the stage-start prefab under DialogCanvas so its methods
 * can be called directly.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// The story reread from the title's settings, and the story readers, how-to pages and
// tutorial images the host builds in host/Stories.cs.
public class StoryTests
{
    static PlayerDataManagerScript Pdm => SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;

    /// <summary>
    /// Each click is followed by one step, so objects the handler creates or removes are visible to
    /// the next assert.
    /// </summary>
    static void Click(string name, string method, int? arg = null) { GameHost.Click(name, method, arg); Engine.Step(); }
    static bool Active(string name) { return GameHost.Find(name) != null; }
    static string Text(string name) { return GameHost.Find(name).GetComponent<TextMeshProUGUI>().text; }
    static EN_BGM_KIND Bgm => SingletonMonoBehaviour<SoundManager>.Instance.GetPlayBGM();
    static string Area(int ano) { return Pdm.ExAreaData.param[ano].AreaName; }

    /// <summary>The title, after its fade, with the given clears; settings, then the story reread screen.</summary>
    static StorySelectScript OpenStorySelect(int clearNo)
    {
        Run.Boot();
        // The clears are set before the dialog opens, and the number of bars it builds follows
        // them.
        Pdm.GameData.StageClearNo = clearNo;
        Engine.Run(1f);
        Click("TitleManager", "MenuView");
        Click("SettingDialog2", "KaisouButtonOn");
        // The extra step lets the reread dialog finish building before its script is fetched.
        Engine.Step();
        return GameHost.Find("StorySelectDialog").GetComponent<StorySelectScript>();
    }

    static StorySelectBarScript[] Bars(StorySelectScript s)
    {
        return s.SViewObj.GetComponentsInChildren<StorySelectBarScript>();
    }

    [Fact]
    public void StoryRereadFromTheSettingsTypesTurnsSkipsGoesNextAndCloses()
    {
        StorySelectScript s = OpenStorySelect(8);
        // With 8 clears there are three bars, in order areas 0, 1 and 2.
        Assert.Equal(new[] { Area(0), Area(1), Area(2) }, Bars(s).Select(b => b.StoryText.text));
        Assert.False(s.NonStoryTextObj.activeSelf);
        Assert.False(Active("AreaNaiStory"));

        Click("StoryBar", "Button0");   // the newest bar: area 2
        Assert.Equal(Area(2), Text("AreaNaiTitle"));
        // Area 2 lists two stories at 8 clears, so only two of the four buttons show.
        Assert.True(Active("StoryButton1") && Active("StoryButton2"));
        Assert.False(Active("StoryButton3") || Active("StoryButton4"));

        Click("AreaNaiStory", "ButtonOn1");
        Assert.False(Active("StorySelectDialog"));
        Engine.Run(0.2f);
        // While typing, the shown characters carry <alpha=#FF> and the rest carry <alpha=#00>.
        Assert.StartsWith("<alpha=#FF>Sto", Text("StoryText"));
        Assert.Contains("<alpha=#00>", Text("StoryText"));
        Assert.False(Active("TouchLabel"));

        Click("YomikaesiStoryDialog", "OnTap");   // completes the typing
        // Completed typing drops the alpha tags and shows the touch prompt.
        Assert.Equal("Story 9, page 1", Text("StoryText"));
        Assert.True(Active("TouchLabel"));
        Click("YomikaesiStoryDialog", "OnTap");   // turns the page
        Engine.Run(1f);
        Assert.Equal("<alpha=#FF>Story 9, page 2", Text("StoryText"));
        Click("YomikaesiStoryDialog", "OnTap");   // the end: next (story 10 is read), close moved aside
        Assert.True(Active("NextButton"));
        // Close shifts to x -150 to make room for Next, and it returns to 0 once there is no Next.
        Assert.Equal(-150f, GameHost.Find("CloseButton").transform.localPosition.x);

        Click("YomikaesiStoryDialog", "NextButtonOn");
        Assert.False(Active("NextButton") || Active("CloseButton"));
        // While a newly opened story is typing, only Skip shows, and it jumps to the last page.
        Assert.True(Active("SkipButton"));
        Click("YomikaesiStoryDialog", "SkipButtonOn");
        Assert.Equal("Story 10, page 2", Text("StoryText"));
        Assert.False(Active("NextButton") || Active("SkipButton"));   // 10 is the last read story
        Assert.Equal(0f, GameHost.Find("CloseButton").transform.localPosition.x);
        // The story BGM lasts through the reader. The main BGM returns only when the area list
        // closes.
        Assert.Equal(EN_BGM_KIND.BGM_STORY, Bgm);

        Click("YomikaesiStoryDialog", "CloseButtonOn");
        Assert.False(Active("YomikaesiStoryDialog"));
        Assert.True(Active("StorySelectDialog"));
        // Closing the reader goes back to the same area list, not to the bars. Closing that list
        // brings AreaTitle back.
        Assert.Equal(Area(2), Text("AreaNaiTitle"));
        Assert.False(Active("AreaTitle"));
        Click("AreaNaiStory", "CloseButtonOn");
        Assert.True(Active("AreaTitle"));
        Assert.False(Active("AreaNaiStory"));
        Assert.Equal(EN_BGM_KIND.BGM_MAIN, Bgm);
        Click("StorySelectDialog", "CloseButton");   // back to the settings
        Assert.False(Active("StorySelectDialog"));
        Assert.True(Active("SettingDialog") || Active("SettingDialog2"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BarsFollowStageClearNoThreeClearsAnAreaAtMostForty()
    {
        // One bar opens per three clears, rounded up, with a cap of 40. So 4 clears give 2 bars,
        // and 150 clears would give 50 but give 40.
        foreach (var (clear, bars) in new[] { (0, 0), (1, 1), (3, 1), (4, 2), (150, 40) })
        {
            StorySelectScript s = OpenStorySelect(clear);
            Assert.Equal(bars, Bars(s).Length);
            // The no-story text shows only when there are no bars.
            Assert.Equal(clear == 0, s.NonStoryTextObj.activeSelf);
        }
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>The stories an area's list opens, read through its buttons (each reopened by close).</summary>
    static int[] ListedStories(int ano)
    {
        var s = GameHost.Find("StorySelectDialog").GetComponent<StorySelectScript>();
        // BarButtonOn is called directly with an index, so values past the bar count, such as 45,
        // can be passed.
        s.BarButtonOn(ano);
        var listed = new System.Collections.Generic.List<int>();
        for (int i = 1; i <= 4; i++)
        {
            if (!Active("StoryButton" + i)) continue;
            Click("AreaNaiStory", "ButtonOn" + i);
            // One tap completes the typing, so the text has no alpha tags to parse.
            Click("YomikaesiStoryDialog", "OnTap");
            // Splitting "Story 9, page 1" on space and comma gives Story, 9, an empty entry, page
            // and 1. Index 1 is the story number.
            listed.Add(int.Parse(Text("StoryText").Split(' ', ',')[1]));
            // Closing returns to the area list, so the next button can still be clicked.
            Click("YomikaesiStoryDialog", "CloseButtonOn");
        }
        return listed.ToArray();
    }

    [Fact]
    public void EachClearBranchListsItsStories()
    {
        OpenStorySelect(1);
        // Area 0's list grows over the first three clears: 0 and 1, then 3, then 5.
        Assert.Equal(new[] { 0, 1 }, ListedStories(0));
        OpenStorySelect(2);
        Assert.Equal(new[] { 0, 1, 3 }, ListedStories(0));
        OpenStorySelect(3);
        Assert.Equal(new[] { 0, 1, 3, 5 }, ListedStories(0));
        OpenStorySelect(8);
        Assert.Equal(new[] { 0, 1, 3, 5 }, ListedStories(0));   // area 0 keeps the opening list
        Assert.Equal(new[] { 6, 7, 8 }, ListedStories(1));
        Assert.Equal(new[] { 9, 10 }, ListedStories(2));
        OpenStorySelect(150);
        Assert.Equal(new[] { 120, 121, 122 }, ListedStories(45));   // clamped to area 39
        Assert.Equal(Area(39), Text("AreaNaiTitle"));
        Assert.Empty(Engine.Exceptions);
    }

    static StageStartStoryScript StageStory()
    {
        // A fresh instance each time, so earlier SetStoryData calls leave no state behind.
        GameObject o = UnityEngine.Object.Instantiate(Stories.StageStartStory(), GameObject.Find("DialogCanvas").transform);
        return o.GetComponent<StageStartStoryScript>();
    }

    [Fact]
    public void StageStoryIsRefusedForAClearedStageOutsideTheTutorial()
    {
        Run.Boot();
        Engine.Step();
        Pdm.GameData.StageClearNo = 5;
        Pdm.GameData.TutorialSt = -1;
        StageStartStoryScript st = StageStory();
        // With five clears and TutorialSt -1, stage 5 is refused with skip hidden, while stage 6
        // is shown with skip.
        Assert.False(st.SetStoryData(5, 5, null, true));
        Assert.False(st.SkipObj.activeSelf);
        Assert.True(st.SetStoryData(6, 6, null, true));
        Assert.True(st.SkipObj.activeSelf);
        Pdm.GameData.TutorialSt = 2;
        Assert.True(StageStory().SetStoryData(1, 1, null, true));   // the tutorial always shows it
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TutorialStoryShowsItsImagesOneATapBeforeItEnds()
    {
        Run.Boot();
        Engine.Step();
        Pdm.GameData.TutorialSt = 1;   // battle story 2 (images 5, 6, 7)
        StageStartStoryScript st = StageStory();
        Assert.True(st.SetStoryData(0, 0, null, true));
        // The step starts the dialog, and the first tap then completes page 1's typing.
        Engine.Step();
        Click("StageStartStoryDialog", "OnTap");
        Assert.Equal("Story 2, page 1", Text("StoryText"));
        Click("StageStartStoryDialog", "OnTap");   // page 2, then its typing completed
        Click("StageStartStoryDialog", "OnTap");
        Assert.Equal("Story 2, page 2", Text("StoryText"));
        foreach (int no in new[] { 5, 6, 7 })
        {
            // Each tap after the last page shows the next tutorial image with the text mesh
            // disabled. Label page numbers run one above the image number.
            Click("StageStartStoryDialog", "OnTap");
            Assert.Equal("How to play, page " + (no + 1), Text("TutoSetumeiLabel"));
            Assert.Equal("tuto" + no, GameHost.Find("TutoImage").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.False(st.TextMesh.enabled);
        }
        // After three images only one image object exists, so the images do not stack.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<StoryTutoImageScript>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HowToPagesHideBackOnTheFirstAndNextOnTheLast()
    {
        Run.Boot();
        Engine.Step();
        bool? closed = null;
        GameObject d = UnityEngine.Object.Instantiate(Stories.Asobikata(), GameObject.Find("DialogCanvas").transform);
        // The callback records the flag given on close, which is false here.
        d.GetComponent<AsobikataScript>().SetCallBackFunc(f => closed = f);
        Engine.Step();
        Assert.False(Active("BackButton"));
        Assert.True(Active("NextButton"));
        Assert.Equal("How to play, page 1", Text("AsobikataSetumeiLabel"));
        // Ten presses reach the last page, which shows tuto10 and hides Next. Going back lands on
        // page 10.
        for (int i = 0; i < 10; i++) Click("AsobikataDialog", "NextButtonOn");
        Assert.True(Active("BackButton"));
        Assert.False(Active("NextButton"));
        Assert.Equal("tuto10", GameHost.Find("AsobikataImage").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Click("AsobikataDialog", "ModoruButtonOn");
        Assert.True(Active("BackButton") && Active("NextButton"));
        Assert.Equal("How to play, page 10", Text("AsobikataSetumeiLabel"));
        Click("AsobikataDialog", "CloseButtonOn");
        Assert.False(closed);
        Assert.False(Active("AsobikataDialog"));
        Assert.Empty(Engine.Exceptions);
    }
}
