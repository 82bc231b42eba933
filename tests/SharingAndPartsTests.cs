// Sharing, recording, fades, the log menu and the small parts, run through the host from the Title scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using SocialConnector;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Engine.Records is read as an ordered trace of side effects. The helpers slice it from a count
/// taken before an action, so records from earlier scenes do not interfere.
/// </summary>
public class SharingAndPartsTests : GameTest
{
    // Banner, screenshot and share records since n, in short: "hidden,shot,share,shown".
    static string steps(int n)
    {
        // "admob banner " is 13 characters, so Substring(13) keeps only the state: "admob banner
        // hidden" becomes "hidden". Share and screenshot records shrink to one word, and all other
        // records are dropped.
        return string.Join(",", Engine.Records.Skip(n).Select(r => r.StartsWith("share") ? "share" : r.StartsWith("screenshot") ? "shot"
            : r.StartsWith("admob banner") ? r.Substring(13) : null).Where(s => s != null));
    }

    void shares(Action act, string expected, string text)
    {
        int n = Engine.Records.Count;
        act();
        // The short wait lets the steps that follow the action land before the trace is read.
        Run("wait 0.1");
        Assert.Equal(expected, steps(n));
        // The last share record must start with the expected text and end with image.png in the
        // data folder.
        string share = Engine.Records.Last(r => r.StartsWith("share"));
        Assert.StartsWith("share text=" + text, share);
        Assert.EndsWith(" image=" + Path.Combine(Data, "image.png"), share);
    }

    void click(string name, string expected, string text) { shares(() => Run("click " + name), expected, text); }

    List<string> everyplay(int n) { return Engine.Records.Skip(n).Where(r => r.StartsWith("everyplay")).ToList(); }

    // From Title to the editor with a new stage: Ball_A above Ball_B, so test play clears it.
    void newStage()
    {
        // Goes from Title through HomeButton and UserStage to the own list and opens its first
        // card. It then drags the first part from (0, 0) to (0, 10) before picking the second
        // part.
        Run(CutStartPart, "wait 4", "click HomeButton", "wait 3", "click UserStage", "wait 3", "click Cat_My", "wait 1", "click Card1", "wait 3",
            "click Part-1", "press 0 0", "move 0 5", "move 0 10", "release", "click Part-2");
    }

    [Fact]
    public void TitleShareSharesTheTitleImageWithTheBannerLeftAlone()
    {
        Run("wait 0.1");
        // The title share posts without a screenshot or any banner change.
        click("TitleShare", "share", "We love #");
    }

    [Theory, InlineData(null, " #"), InlineData("Cut it", "Cut it  #")]
    public void LevelShareTakesAScreenshotAndSharesItWithTheHashtagAfterAnyComment(string comment, string text)
    {
        Run(CutStartPart, "wait 4");
        // With no comment the text is " #". The comment "Cut it" gives "Cut it  #", with two
        // spaces. The banner is hidden before the screenshot and shown again after the share.
        shares(() => { if (comment == null) Run("click Share"); else SocialC.Instance._share(comment); }, "hidden,shot,share,shown", text);
    }

    [Fact]
    public void ClearedShareSharesTheClearTextWithTheScreenshotAlreadyTaken()
    {
        Run(CutStartPart, "wait 4", CutRod, "wait 6");
        // The clear has already saved image.png, so the Cleared share takes no new shot.
        Assert.True(File.Exists(Path.Combine(Data, "image.png")));
        click("Share", "hidden,share,shown", "Stage1_1 CLEAR!! #");
    }

    [Fact]
    public void EditorShareNamesTheIdOnlyOfAPublishedStageAndReshootsUnlessJustCleared()
    {
        newStage();
        Run("click Start", "wait 0.5");
        // An unpublished stage shares only "#", and during test play the editor share shoots
        // again.
        click("EditShare", "hidden,shot,share,shown", "#");
        Run("wait 5");
        Assert.Equal("Cleared_Editor", Game.Scene);
        click("Share", "hidden,share,shown", "#");
        Run("click Release", "wait 2", "click Cat_New", "wait 1", "click Card1", "wait 3");
        // After Release the stage has an id, which heads the text on a line of its own before the
        // hashtag.
        string id = "STAGE ID : " + UserStageManager.Instance.CurrentStageID + "\n #";
        click("EditShare", "hidden,shot,share,shown", id);
        // Clearing through ActivatePanel must share the same id text without a new shot.
        Run("click ActivatePanel", "wait 5");
        click("Share", "hidden,share,shown", id);
    }

    [Fact]
    public void ShareImageSharesTheImageAtItsPath()
    {
        Run("load Test");
        click("ShareImage", "share", "Social Connector url=https://github.com/anchan828/social-connector");
    }

    [Fact]
    public void EachLevelRecordsAfreshAndTheClearedShareTagsTheStageAndPlaysItBack()
    {
        Run(CutStartPart, "wait 4");
        Assert.True(Everyplay.IsRecording());
        Run(CutRod, "wait 6");
        // n is taken after the first clear, so the expected list starts with the move to 1_2: a
        // stop and a fresh start, then the stage name tag, a stop, and playback on EveryPlayShare.
        int n = Engine.Records.Count;
        Run("click Next", "wait 3", CutRod, "wait 6");
        Assert.Equal("Cleared", Game.Scene);
        Run("click EveryPlayShare");
        Assert.Equal(new[] { "everyplay recording stopped", "everyplay recording started", "everyplay metadata stagename=1_2", "everyplay recording stopped", "everyplay play last recording" }, everyplay(n));
    }

    [Fact]
    public void ClearedDropsTheRecordingShareWhenNothingIsRecorded()
    {
        Run(CutStartPart, "wait 4");
        // With recording stopped before the clear, the Cleared scene has no EveryPlayShare object.
        Everyplay.StopRecording();
        Run(CutRod, "wait 6");
        Assert.Equal("Cleared", Game.Scene);
        Assert.Null(Obj("EveryPlayShare"));
    }

    [Fact]
    public void EditorRecordsTestPlayFromStartToStopAndTagsItsShareEmpty()
    {
        newStage();
        int n = Engine.Records.Count;
        // Start and Stop begin and end a recording. The second run clears, tags an empty stage
        // name and stops before playback.
        Run("click Start", "click Stop", "click Start", "wait 5", "click EveryPlayShare");
        Assert.Equal(new[] { "everyplay recording started", "everyplay recording stopped", "everyplay recording started", "everyplay metadata stagename=", "everyplay recording stopped", "everyplay play last recording" }, everyplay(n));
    }

    [Fact]
    public void FadeTestFadesOutOnWakeAndFadesInBeforeLoadingOrBeforeFadingBackOut()
    {
        Run("load Test");
        Fade fade = Get<Fade>("fade");
        // Range starts at 1 and is 0 after 0.2 seconds. FadeClick raises it to between 0.85 and 1
        // by 0.9 seconds and lowers it to 0 by 2.1 seconds. FadeLoad still shows Test at 0.9
        // seconds and Title at 1.1.
        Assert.Equal(1f, fade.Range);
        Run("wait 0.2");
        Assert.Equal(0f, fade.Range);
        Run("click FadeClick", "wait 0.9");
        Assert.InRange(fade.Range, 0.85f, 1f);
        Run("wait 1.2");
        Assert.Equal(0f, fade.Range);
        Run("click FadeLoad", "wait 0.9");
        Assert.Equal("Test", Game.Scene);
        Run("wait 0.2");
        Assert.Equal("Title", Game.Scene);
    }

    [Fact]
    public void LogMenuShowsLogLinesWithErrorsInRedSkipsWarningsAndEmptyLinesAndStopsOnceDestroyed()
    {
        Run("load Test");
        Text text = Get<Text>("m_textUI");
        // The text is emptied so only this test's lines count. Warnings and empty lines are
        // dropped, errors and exceptions are wrapped in red, the exception appears as type and
        // message, and each line ends with a newline.
        text.text = "";
        Debug.Log("plain");
        Debug.LogWarning("warned");
        Debug.Log("");
        Debug.LogError("bad");
        Debug.LogException(new InvalidOperationException("boom"));
        Assert.Equal("plain\n<color=red>bad</color>\n<color=red>InvalidOperationException: boom</color>\n", text.text);
        Run("load Title");
        // Once Title is loaded, new log lines no longer reach the old text.
        Debug.Log("after");
        Assert.DoesNotContain("after", text.text);
    }

    [Fact]
    public void HandShowsItsImageAfterItsWaitInRealTimeWhileADragHalvesTime()
    {
        // Holding the press halves the time scale. The hand image is still off at 1.8 seconds and
        // on by 2.1.
        Run("press 10 -25", "wait 1.8");
        Assert.Equal(0.5f, Time.timeScale);
        Assert.False(Obj("HandImage").activeSelf);
        Run("wait 0.3");
        Assert.True(Obj("HandImage").activeSelf);
    }

    [Fact]
    public void ASidewaysDragOnTheVerticalStageListTurnsTheStagePage()
    {
        Restart(("status1_1", 2));
        // A vertical drag of 300 scrolls Panel to y -300. A sideways drag of 300 then turns the
        // page, putting StageContent at x -1650 and saving pageIndex -1.
        Run(CutStartPart, "wait 4", "click UserStage", "wait 3", "drag Viewport 0 -300", "drag Viewport -300 0", "wait 1");
        Assert.Equal(new Vector2(0, -300), Get<RectTransform>("Panel").anchoredPosition);
        Assert.Equal(new Vector2(-1650, 0), Get<RectTransform>("StageContent").anchoredPosition);
        Assert.Equal(-1, PlayerPrefs.GetInt("pageIndex"));
    }

    [Fact]
    public void PointerEnterScriptGrowsTheButtonByATenthWhileHovered()
    {
        Restart(("status1_1", 2));
        Run(CutStartPart, "wait 4", "hover UserStage", "wait 1.5");
        // Hovering scales x and y to 1.1 and keeps z at 1; leaving restores the scale within 0.3
        // seconds.
        Assert.Equal(new Vector3(1.1f, 1.1f, 1), Obj("UserStage").transform.localScale);
        Run("unhover UserStage", "wait 0.3");
        Assert.Equal(Vector3.one, Obj("UserStage").transform.localScale);
    }

    [Fact]
    public void PointerEnterScriptWithBackGrowsTheButtonThenBringsItBackAfterASecond()
    {
        // On Retry the growth undoes itself a second later, even while the pointer stays over it.
        Run(CutStartPart, "wait 4", CutRod, "wait 6", "hover Retry", "wait 0.5");
        Assert.Equal(new Vector3(1.1f, 1.1f, 1), Obj("Retry").transform.localScale);
        Run("wait 1");
        Assert.Equal(Vector3.one, Obj("Retry").transform.localScale);
    }

    [Fact]
    public void RodRotationSpinsThePartAtItsSpeed()
    {
        // After half a second, one second turns TurningRod about 90 degrees; the range from 87 to
        // 93 allows for frame timing.
        Run("load Test", "wait 0.5");
        Transform rod = Obj("TurningRod").transform;
        float z = rod.eulerAngles.z;
        Run("wait 1");
        Assert.InRange(rod.eulerAngles.z - z, 87f, 93f);
    }

    [Theory, InlineData(null), InlineData("Go")]
    public void SetNewButtonActionReplacesTheActionsOptionallyTheTextAndReenables(string label)
    {
        Button b = B.Btn(null, "Reused");
        Text t = B.Txt(b.transform, "Label", "Old");
        int old = 0, now = 0;
        b.onClick.AddListener(() => old++);
        b.enabled = false;
        // The first listener must not fire, the new one fires once, and the button is enabled
        // again. The label changes only through the overload that takes text.
        if (label == null) b.SetNewButtonAction(() => now++); else b.SetNewButtonAction(label, () => now++);
        b.onClick.Invoke();
        Assert.Equal((0, 1, true, label ?? "Old"), (old, now, b.enabled, t.text));
    }

    [Theory, InlineData(10), InlineData(2000)]
    public void GeneratePasswordGivesTheAskedLengthOfDigitsAndLowercaseLetters(int length)
    {
        string s = StringUtils.GeneratePassword(length);
        Assert.Equal(length, s.Length);
        Assert.Matches("^[0-9a-z]*$", s);
        // 2000 characters should cover all 36 digits and lowercase letters; missing one at that
        // length is very unlikely.
        if (length == 2000) Assert.Equal(36, s.Distinct().Count());
    }

    [Theory, InlineData(false), InlineData(true)]
    public void NCMBTestSavesARecordAndFetchesItBackPrintingEachResult(bool offline)
    {
        // Offline decides which pair of log lines is expected and whether a TestClass save record
        // appears.
        NCMB.NCMBSettings.Offline = offline;
        Run("load Test", "wait 0.1");
        Assert.Equal(offline ? new[] { "セーブでエラー", "FetchAsync Error" } : new[] { "セーブできた！", "FetchAsync できた" },
            Log.Where(l => l.StartsWith("セーブ") || l.StartsWith("FetchAsync")));
        Assert.Equal(!offline, Engine.Records.Any(r => r.StartsWith("NCMB saved TestClass")));
    }

    [Theory, InlineData(false), InlineData(true)]
    public void SteamScriptPrintsTheSteamNameOnlyWhileSteamRuns(bool running)
    {
        SteamManager.Initialized = running;
        Run("load Test", "wait 0.1");
        // The persona name reaches the log only when SteamManager.Initialized is true.
        Assert.Equal(running, Log.Contains(Steamworks.SteamFriends.GetPersonaName()));
    }

    [Fact]
    public void TestComponentLogsTheTimeEverySecondOfGameTime()
    {
        Run("load Test");
        // Time scale 0.5 is set before waiting 4.1 seconds, and exactly three Time: lines are
        // expected.
        Time.timeScale = 0.5f;
        Run("wait 4.1");
        Assert.Equal(3, Log.Count(l => l.StartsWith("Time:")));
    }

    [Fact]
    public void BallGizmosOutlineTheStageRect()
    {
        Run(CutStartPart, "wait 4");
        Ball ball = Get<Ball>("Ball_A");
        // The four stored corners are compared with the camera's viewport corners after both are
        // sorted by x then y, so the script's storage order does not matter. The mirrored signs
        // hold because the camera is centred on the origin.
        ball.SendMessage("OnDrawGizmos");
        Vector3 c = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
        Assert.Equal(new[] { new Vector2(-c.x, -c.y), new Vector2(-c.x, c.y), new Vector2(c.x, -c.y), new Vector2(c.x, c.y) },
            new Vector2[] { ball.LowerLeft, ball.UpperLeft, ball.LowerRight, ball.UpperRight }.OrderBy(p => p.x).ThenBy(p => p.y));
    }

    [Fact]
    public void ExImageFillsOneQuadScaledToItsSizeWithTheWholeTexture()
    {
        uGUIExImage img = B.Go("ExImage").AddComponent<uGUIExImage>();
        img.rectTransform.sizeDelta = new Vector2(200, 100);
        List<UIVertex> vbo = new List<UIVertex>();
        // A 200 by 100 rect gives one quad at ±100 by ±50, with UVs from 0 to 1 in the same corner
        // order, so the whole texture fills it.
        img.SendMessage("OnFillVBO", vbo);
        Assert.Equal(new[] { new Vector3(-100, -50), new Vector3(100, -50), new Vector3(100, 50), new Vector3(-100, 50) }, vbo.Select(v => v.position));
        Assert.Equal(new[] { Vector2.zero, Vector2.right, Vector2.one, Vector2.up }, vbo.Select(v => v.uv0));
    }
}
