using Host;
using UnityEngine;
using Xunit;

public class CuttingTests : GameTest
{
    [Fact]
    public void FirstCutOnTitlePlaysTheFirstLevelOnAFreshSave()
    {
        Assert.Equal("Title", Game.Scene);
        Run("swipe 5 6 5 -6");
        Assert.NotNull(Obj("StartPart1"));
        Run("wait 4");
        Assert.Equal("1_1", Game.Scene);
    }
}
