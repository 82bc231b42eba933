/*
 * Drives Title and the first level through script lines given to Run, checking which parts a swipe
 * removes or splits, the cut counter and the scene that follows. Tests that play the level first
 * call Start, which makes the Title cut and waits for the level to load.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class CuttingTests : PlayTest
{
    [Theory]
    [InlineData(0, "1_1")]
    [InlineData(2, "Home")]
    public void FirstCutOnTitleMovesTheStartPartAwayAndOpensTheNextScene(int status, string scene)
    {
        // The status pref picks the destination: 0 leads to level 1_1 and 2 leads to Home, as the
        // two data rows pair them.
        Restart(("status1_1", status));
        // This is taken before the cut so the drop can be measured: more than 5 units below it
        // counts as moved away.
        float under = Obj("CutStartUnder").transform.position.y;
        Run(CutStartPart);
        Assert.Null(Obj("StartPart"));
        Assert.NotNull(Obj("StartPart2"));
        // After 2 seconds the scene is still Title, and only after 4 in all has the next one
        // opened.
        Run("wait 2");
        Assert.Equal("Title", Game.Scene);
        Assert.True(Obj("CutStartUnder").transform.position.y < under - 5);
        Run("wait 2");
        Assert.Equal(scene, Game.Scene);
        if (scene == "1_1") Assert.Equal("BGM_Stage", MainSoundScript.Instance.AS.clip.name);
    }

    [Fact]
    public void SwipeAcrossTheRodCutsItIntoTwoFallingHalvesAndCountsOne()
    {
        Start();
        Assert.Equal("3", Text("Count"));
        Run(CutRod);
        Assert.Null(Obj("Rod"));
        float y = Obj("Rod2").transform.position.y;
        Run("wait 0.3");
        // Rod1 is checked against a fixed 9.5, while Rod2 is checked against its own position just
        // after the cut.
        Assert.True(Obj("Rod1").transform.position.y < 9.5f && Obj("Rod2").transform.position.y < y);
        Assert.Equal("2", Text("Count"));
        Assert.Equal(1, Demo.CutCount);
    }

    [Theory]
    [InlineData("swipe 15 20 15 14")]
    [InlineData("press -3 14", "release")]
    public void InputThatCrossesNoPartCutsAndCountsNothing(params string[] input)
    {
        Start();
        Run(input);
        Assert.NotNull(Obj("Rod"));
        Assert.Equal(0, Count("Rod1"));
        Assert.Equal("3", Text("Count"));
    }

    [Fact]
    public void OnceNoCutsAreLeftASwipeCutsNothingShowsRestartAndBouncesTheCount()
    {
        Start();
        Run(CutRod, "swipe -8 14 -8 6", "swipe -6 14 -6 6");
        Assert.Equal("0", Text("Count"));
        Assert.False(Obj("Restart").activeSelf);
        int parts = Count("Rod");
        // A fourth swipe, after the last cut is spent, must leave the number of rod parts
        // unchanged.
        Run("swipe -9 14 -9 4");
        Assert.Equal(parts, Count("Rod"));
        Assert.Equal("0", Text("Count"));
        Assert.True(Obj("Restart").activeSelf);
        Assert.True(Obj("Count").transform.localScale.y > 1.1f);
        Run("wait 1");
        Assert.Equal(Vector2.one, (Vector2)Obj("Count").transform.localScale);
    }
}
