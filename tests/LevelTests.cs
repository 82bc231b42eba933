/*
 * Plays the first world's levels through the host and checks what a player would see: camera size,
 * time scale, the current scene, saved PlayerPrefs, UI objects, and the host's Engine.Records and
 * Log. Each test calls Start, feeds Run input strings such as "click Next", "key Space" or "wait
 * 1.2", and then asserts. Until returns whether a condition came true, and its optional second
 * argument bounds the wait. Saved level status follows one rule across the tests: 1 marks a level
 * unlocked and 2 marks it cleared.
 */
using Host;
using UnityEngine;
using Xunit;

public class LevelTests : PlayTest
{
    [Fact]
    public void BallAFallingOntoBallBZoomsSlowsTimeAndClearsTheLevel()
    {
        Start();
        Run(CutRod);
        // The zoom below size 35 comes first. The slow-down to 0.05 is then awaited with a bound
        // of 1, and only after both does the scene reach Cleared.
        Assert.True(Until(() => Camera.main.orthographicSize < 35));
        Assert.True(Until(() => Time.timeScale == 0.05f, 1));
        Assert.True(Until(() => Game.Scene == "Cleared"));
        // Slow motion must not carry into the Cleared scene.
        Assert.Equal(1f, Time.timeScale);
        // Clearing 1_1 saves its status as 2 and leaves a cut count of 2, which the Cleared scene
        // later shows as "2".
        Assert.Equal(2, PlayerPrefs.GetInt("status1_1"));
        Assert.Equal(2, PlayerPrefs.GetInt("cutRemain"));
        Assert.Contains("screenshot image.png", Engine.Records);
    }

    [Fact]
    public void BallsMovingApartBeforeTouchingPutCameraAndTimeBack()
    {
        Start();
        Rigidbody2D a = Get<Rigidbody2D>("Ball_A");
        // A kinematic body ignores gravity and collisions, so the velocity of -10 along x moves
        // Ball_A steadily away instead of onto Ball_B.
        a.isKinematic = true;
        a.transform.position = new Vector3(-1.2f, -10, 0);
        a.velocity = new Vector2(-10, 0);
        // Zoom and slow-down must both start within 0.1. Moving apart must then undo both without
        // clearing the level.
        Assert.True(Until(() => Camera.main.orthographicSize < 35 && Time.timeScale == 0.05f, 0.1f));
        Assert.True(Until(() => Camera.main.orthographicSize == 35));
        // The camera also returns to its resting position, not only to size 35.
        Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("1_1", Game.Scene);
    }

    [Fact]
    public void ClearedSceneSplitsTheScreenshotAndShowsCutsAndStage()
    {
        Start();
        // After one more second, the two halves of the screenshot are read at (-20, 40) and (20,
        // -40).
        Clear();
        Run("wait 1");
        Assert.Equal(new Vector3(-20, 40, 0), Obj("ScreenImage1").transform.position);
        Assert.Equal(new Vector3(20, -40, 0), Obj("ScreenImage2").transform.position);
        Assert.Equal("2", Text("CutRemain"));
        // Scene 1_1 is shown as "1-1".
        Assert.Equal("1-1", Text("StageIndex"));
        Assert.Contains("analytics LevelPer3 level_id_per_3=0", Engine.Records);
    }

    // From 1_1, `rights` presses of the right arrow reach the level that is then cleared.
    [Theory]
    [InlineData(0, 0, true, false)]
    [InlineData(4, 0, true, true)]
    [InlineData(4, 1, true, false)]
    [InlineData(6, 0, false, false)]
    public void ClearedSceneHidesNextAfterTheLastLevelAndAsksForAReviewOnceAfter1_5(int rights, int reviewed, bool next, bool rateMe)
    {
        // Restart saves showedPleaseReview0 before Start, so each row begins with the review flag
        // at 0 or 1.
        Restart(("showedPleaseReview0", reviewed));
        Start();
        // Four presses reach 1_5 (1_2, 1_3, 1_4, 1_5). Only that row, with the flag still 0, shows
        // rateMe. Six presses land where Next is hidden.
        for (int i = 0; i < rights; i++) Run("key RightArrow");
        Clear();
        Assert.Equal(next, Obj("Next").activeSelf);
        Assert.Equal(rateMe, Obj("rateMe").activeSelf);
        // Clearing 1_5 sets the flag to 1 whatever it was; other levels keep the restarted value.
        Assert.Equal(rights == 4 ? 1 : reviewed, PlayerPrefs.GetInt("showedPleaseReview0"));
    }

    [Theory]
    [InlineData("click Next", "1_2")]
    [InlineData("click Retry", "1_1")]
    [InlineData("click Home", "Home")]
    [InlineData("key RightArrow", "1_2")]
    [InlineData("key LeftArrow", "Cleared")]
    [InlineData("key Space", "1_1")]
    [InlineData("key DownArrow", "Home")]
    public void ClearedSceneButtonsAndKeys(string input, string scene)
    {
        Start();
        Clear();
        // LeftArrow has no earlier target from Cleared, so the scene stays Cleared.
        Run("wait 1", input, "wait 2");
        Assert.Equal(scene, Game.Scene);
        // A present Rod shows 1_1 was loaded anew rather than left as it was cleared.
        if (scene == "1_1") Assert.NotNull(Obj("Rod"));
    }

    // From 1_2; Back and the arrow keys load at once, the other inputs fade.
    [Theory]
    [InlineData("click Next", "1_3", true)]
    [InlineData("click Back", "1_1", false)]
    [InlineData("click Reset", "1_2", true)]
    [InlineData("click HomeButton", "Home", true)]
    [InlineData("key RightArrow", "1_3", false)]
    [InlineData("key LeftArrow", "1_1", false)]
    [InlineData("key Space", "1_2", true)]
    [InlineData("key DownArrow", "Home", true)]
    public void MovingBetweenLevels(string input, string scene, bool fade)
    {
        Start();
        // The first RightArrow moves to 1_2, so each input starts from a level that has both a
        // previous and a next level.
        Run("key RightArrow", input);
        // The fade flag is read straight after the input and must match the row.
        Assert.Equal(fade, FadeManager.Instance.isFading);
        Run("wait 1.2");
        Assert.Equal(scene, Game.Scene);
        Assert.False(FadeManager.Instance.isFading);
    }

    [Fact]
    public void ARequestDuringAFadeIsDropped()
    {
        Start();
        // Space comes 0.2 seconds into the fade started by Next. It is refused with a log line,
        // and a second later the scene is still 1_2, so nothing was queued.
        Run("click Next", "wait 0.2", "key Space", "wait 1.5");
        Assert.True(Logged("今Fadingだからダメ"));
        Assert.Equal("1_2", Game.Scene);
        Run("wait 1");
        Assert.Equal("1_2", Game.Scene);
    }

    [Fact]
    public void AResetWhileTimeIsSlowedReloadsAtOnceAtNormalSpeed()
    {
        Start();
        Run(CutRod);
        Assert.True(Until(() => Time.timeScale == 0.05f));
        // A reset during slow motion reloads without a fade and restores both time scale 1 and the
        // fixed step of 0.02.
        Run("key Space");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime);
        Assert.NotNull(Obj("Rod"));
        Assert.False(FadeManager.Instance.isFading);
    }

    [Fact]
    public void NothingMovesOnceTheBallHasBumped()
    {
        Start();
        // The static flag blocks every navigation input below: after 1.5 seconds the scene is
        // still 1_1 and no fade began.
        Demo.IsBallBumped = true;
        Run("click Next", "click Back", "click Reset", "click HomeButton", "key RightArrow", "key Space", "key DownArrow", "wait 1.5");
        Assert.Equal("1_1", Game.Scene);
        Assert.False(FadeManager.Instance.isFading);
    }

    [Fact]
    public void ABallFallingOffShowsRestartWhichReloadsOnceASecondLater()
    {
        Start();
        Run("swipe 3 -16 3 -8", "wait 3");
        Assert.True(Obj("Restart").activeSelf);
        // Log is emptied so that the later count of "scene: 1_1" covers only this restart.
        Log.Clear();
        Run("click Restart", "wait 0.2", "click Restart");
        Assert.NotEqual(0f, Obj("Restart/Icon").transform.eulerAngles.z);
        // Timed from the first click: there is no fade at 0.9 seconds and a fade at 1.1, so the
        // second click does not push the reload back.
        Run("wait 0.7");
        Assert.False(FadeManager.Instance.isFading);
        Run("wait 0.2");
        Assert.True(FadeManager.Instance.isFading);
        Run("wait 1.5");
        // Exactly one reload, and no refusal line, because the second click never asked for
        // another one.
        Assert.Single(Log, l => l == "scene: 1_1");
        Assert.False(Logged("今Fadingなのでノーカン"));
        Assert.False(Obj("Restart").activeSelf);
        // Ball_B is back at y -10, to one decimal place.
        Assert.Equal(-10, Obj("Ball_B").transform.position.y, 1);
    }

    [Fact]
    public void LocksOpenStageOneAndTheStageAfterACleared()
    {
        Start();
        Clear();
        Run("click Home", "wait 2");
        Assert.Equal("Home", Game.Scene);
        // Opaque means open and alpha 0.5 means locked. Clearing 1_1 opens 1_2 but not 1_3, while
        // 5_1, a world's first level, is open anyway.
        Assert.Equal(1f, Get<UnityEngine.UI.Image>("1_2").color.a);
        Assert.Equal(0.5f, Get<UnityEngine.UI.Image>("1_3").color.a);
        Assert.Equal(1f, Get<UnityEngine.UI.Image>("5_1").color.a);
        PlayerPrefs.SetInt("status2_2", 2);
        Assert.True(LevelLockChecker.IsAvailable(2, 3));
        Assert.False(LevelLockChecker.IsAllUnlocked());
        // UnlockAllStages writes 1 for locked levels up to 18_1 and keeps a saved 2, after which
        // IsAllUnlocked holds.
        LevelLockChecker.UnlockAllStages();
        Assert.Equal(2, PlayerPrefs.GetInt("status2_2"));
        Assert.Equal(1, PlayerPrefs.GetInt("status2_3"));
        Assert.Equal(1, PlayerPrefs.GetInt("status18_1"));
        Assert.True(LevelLockChecker.IsAllUnlocked());
    }

    [Theory]
    [InlineData("18_1", "unlocked", false)]
    [InlineData("1_3", "unlocked", true)]
    [InlineData("1_3", "status1_3", true)]
    [InlineData("1_3", "", false)]
    [InlineData("1_6", "", true)]
    [InlineData("12_6", "", true)]
    [InlineData("12_3", "", false)]
    [InlineData("Editor", "", false)]
    [InlineData("", "", false)]
    public void AblePreNext(string level, string saved, bool able)
    {
        // Saves either the literal key "unlocked" as 1 or a level status as 2. 1_3 is able with
        // either of these but not with nothing saved. 1_6 and 12_6 are able with nothing saved.
        // 18_1 is not able even with the flag, and neither are "Editor" or an empty name.
        if (saved != "") PlayerPrefs.SetInt(saved, saved == "unlocked" ? 1 : 2);
        LevelLockChecker.PreSceneName = level;
        Assert.Equal(able, LevelLockChecker.AblePreNext());
    }

    // Saved index 3 (the first level) refuses Back; Next past the last build index wraps to 0 (Title).
    [Theory]
    [InlineData(3, "key LeftArrow", "1_2")]
    [InlineData(13, "key RightArrow", "Title")]
    [InlineData(13, "click Next", "Title")]
    public void SceneIndexRefusalAndWrap(int nowIndex, string input, string scene)
    {
        Start();
        Run("key RightArrow");
        // nowIndex is overwritten after reaching 1_2, so navigation works from the stored index: 3
        // refuses LeftArrow, and 13 sends RightArrow or Next to Title.
        PlayerPrefs.SetInt("nowIndex", nowIndex);
        Run(input, "wait 1.2");
        Assert.Equal(scene, Game.Scene);
    }
}
