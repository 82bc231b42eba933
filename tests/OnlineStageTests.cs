/*
 * Tests the user-stage browser by writing ncmb.json in the data folder with StageData and UserData
 * tables, restarting with saved prefs, and walking from Title to the UserStage scene. S builds one
 * stage record whose createDate lies a given number of days back, so ranking periods can be tested
 * at their edges. Cards joins the titles of the non-empty cards 1 to 12 in slot order, so one
 * expected string checks both which stages are listed and their order. Finds counts StageData
 * queries. Some tests call StageDataSaveSystem or Usm directly instead of clicking.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Player-made stages online: other players' stages are seeded as records in the NCMB stand-in's store (ncmb.json).
public class OnlineStageTests : GameTest
{
    /// <summary>
    /// This is the default StageInfoList; the opening test finds it rebuilt as Ball_A, Ball_B and
    /// Rod, with the Rod turned 30 degrees.
    /// </summary>
    static readonly object[][] Parts = { new object[] { -1, 0, 10, 0, 0, 0, 1, 1, 1, 1 }, new object[] { -2, 3, -10, 0, 1, 0, 1, 1 }, new object[] { 10, -4, 5, 30, 2, 0, 1, 2, 1.5, 1 } };

    /// <summary>
    /// The record is a dictionary so that key names, including "Count_Fovorite", reach the JSON
    /// exactly as written. By default a record is released, half a day old, by Alice of user
    /// "other", titled with its id, with three possible cuts.
    /// </summary>
    static object S(string id, int played, int completed, int favo, bool released = true, double days = 0.5, string name = "Alice", string user = "other", string title = null, object info = null)
    {
        // The date is UTC with milliseconds and a Z suffix. A row 6.9 days old falls inside a
        // seven-day period, and one 7.1 days old falls outside.
        return new Dictionary<string, object> { ["objectId"] = id, ["createDate"] = DateTime.UtcNow.AddDays(-days).ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'"),
            ["UserID"] = user, ["UserName"] = name, ["Title"] = title ?? id, ["Count_Played"] = played, ["Count_Completed"] = completed,
            ["Count_Fovorite"] = favo, ["IsReleased"] = released, ["StageInfoList"] = info ?? Parts, ["PossibleCut"] = 3 };
    }

    // The store, with the player "me" named "Me" who favours stage B; then the game from Title to the UserStage scene.
    void Open(params object[] stages)
    {
        // The user record gives the placeholder name "Me" and a favourites list holding only B.
        var user = new { objectId = "u", createDate = "2020-01-01T00:00:00.000Z", UserID = "me", UserName = "Me", FavoIDList = new[] { "B" } };
        File.WriteAllText(Path.Combine(Data, "ncmb.json"), JsonSerializer.Serialize(new { StageData = stages, UserData = new[] { user } }));
        // The saved UserID "me" matches records whose UserID is "me", which makes them own stages.
        Restart(("status1_1", 2), ("UserID", "me"));
        Run(CutStartPart, "wait 4", "click UserStage", "wait 2.5");
        Assert.Equal("UserStage", Game.Scene);
    }

    static object[] Others()
    {
        // Seven stages: "mine" owned by me, five released stages from others, and E, which is
        // unreleased and never listed. Completion rates are A 80%, B 40%, C 10%, D 0.4%, F 100%
        // and mine 75%.
        return new[] { S("mine", 4, 3, 2, days: 10, name: "Me", user: "me"), S("A", 100, 80, 1), S("B", 50, 20, 9, days: 3, name: "Bob"),
            S("C", 10, 1, 5, days: 20), S("D", 500, 2, 50, days: 100, name: "Carol"), S("E", 999, 999, 99, false), S("F", 1, 1, 0, days: 2, name: "Dave") };
    }

    /// <summary>
    /// Plus uses activeInHierarchy, so it is false whenever noData itself is hidden.
    /// </summary>
    static bool Empty(int card) { return Obj("Card" + card + "/noData").activeSelf; }
    static bool Plus(int card) { return Obj("Card" + card + "/noData/plusImage").activeInHierarchy; }
    static string Cards() { return string.Join(",", Enumerable.Range(1, 12).Where(i => !Empty(i)).Select(i => Text("Card" + i + "/titleText"))); }
    static int Finds() { return Engine.Records.Count(r => r == "NCMB find StageData"); }

    [Fact]
    public void OpeningShowsLoadingThenOwnCardsWithPicturesAndPlusSlots()
    {
        Open(S("mine", 4, 3, 2, name: "Me", user: "me"), S("draft", 0, 0, 0, false, name: "Me", user: "me", title: "No Title"), S("A", 100, 80, 1));
        // Reopening after Back makes the loading panel visible at 1.5 seconds and gone by 2.5
        // seconds.
        Run("click Back", "wait 1", "click UserStage", "wait 1.5");
        Assert.True(Obj("loadingPanel").activeInHierarchy);
        Run("wait 1");
        Assert.False(Obj("loadingPanel").activeInHierarchy);
        // Two finds, one for each opening.
        Assert.Equal(2, Finds());
        // The percentage is completed over played: 3 / 4 = 75.0000%.
        Assert.Equal(new[] { "Me", "2", "4", "75.0000%" }, new[] { "userNameText", "favoText", "playText", "percentText" }.Select(t => Text("Card1/" + t)));
        Assert.Equal("mine", Text("Card1/titleText"));
        Assert.True(Obj("Card1/publishedObj").activeSelf);
        Transform copy = Obj("Card1/copyPanelTra").transform;
        Assert.Equal(new[] { "Ball_A", "Ball_B", "Rod" }, copy.Cast<Transform>().Select(t => t.name));
        Assert.Equal(30, copy.GetChild(2).localEulerAngles.z, 3);
        Assert.Equal(new Vector2(-40, 50), ((RectTransform)copy.GetChild(2)).anchoredPosition);
        // A draft titled "No Title" shows an empty title, and 0 over 0 is shown as 0.0000%.
        Assert.Equal(new[] { "", "0.0000%" }, new[] { Text("Card2/titleText"), Text("Card2/percentText") });
        Assert.True(Obj("Card2/inEditObj").activeSelf && !Obj("Card2/publishedObj").activeSelf);
        // Slots after the last own stage are empty and carry a plus image, up to card 12.
        Assert.True(Empty(3) && Plus(3) && Plus(12) && !Plus(1));
        Run("click Reload", "wait 0.1");
        Assert.Equal(3, Finds());
    }

    [Fact]
    public void ListsShowNewRankingAndFavouritesWithMarksColoursAndFirstPage()
    {
        Open(Others());
        // Dragging the pager 1200 left reaches the second page: Mark1 dims to alpha 0.3 and Mark2
        // turns white.
        Run("drag StagePSR -1200 0", "wait 0.5");
        Assert.Equal(new Color(1, 1, 1, 0.3f), Get<Image>("Mark1").color);
        Assert.Equal(Color.white, Get<Image>("Mark2").color);
        Run("click Cat_New");
        // New lists released stages newest first: A at 0.5 days, then F 2, B 3, mine 10, C 20 and
        // D 100. Changing category returns the pager to the first page at x -550.
        Assert.Equal("A,F,B,mine,C,D", Cards());
        Assert.Equal(-550, Get<RectTransform>("StageContent").anchoredPosition.x);
        Assert.Equal(Color.white, Get<Image>("Mark1").color);
        Assert.True(Obj("Cat_New/Mark").activeSelf && !Obj("Cat_My/Mark").activeSelf);
        Assert.Equal(Color.white, Get<Image>("Cat_New").color);
        Assert.Equal(0.5f, Get<Image>("Cat_My").color.a);
        Run("click Cat_Rank");
        // The default period keeps only A, the one stage under a day old.
        Assert.Equal("A", Cards());
        Run("click Rank_Week");
        // The week ranking orders by favourites: B 9, A 1, F 0.
        Assert.Equal("B,A,F", Cards());
        Run("click Rank_ByPlay");
        Assert.Equal("A,B,F", Cards());
        Assert.Equal(new Color(1f, 0.8f, 0.26f), Get<Image>("Rank_ByPlay").color);
        Run("click Rank_All");
        // All keeps the by-play order chosen earlier: D 500, A 100, B 50, C 10, mine 4, F 1.
        Assert.Equal("D,A,B,C,mine,F", Cards());
        Assert.Equal(Color.white, Get<Image>("Rank_Week").color);
        Run("click Cat_Favo");
        Assert.Equal("B", Cards());
        Assert.True(Obj("Cat_Favo/Mark").activeSelf && !Obj("Cat_Rank/Mark").activeSelf && !Plus(2));
    }

    [Fact]
    public void SearchFindsByIdByNameAndByBandWithItsText()
    {
        Open(Others());
        Run("type SearchID B", "click Search");
        Assert.Equal("B", Cards());
        Assert.True(Obj("Cat_Search/Mark").activeSelf);
        Run("type SearchID nothing", "click Search");
        Assert.True(Cards() == "" && !Plus(1));
        // Search by name finds A and C; E is also Alice's but is unreleased.
        Run("type SearchName Alice", "click SearchByName");
        Assert.Equal("A,C", Cards());
        // Band 0 over all time by plays admits F 100%, A 80% and mine 75%, ordered by plays as A
        // 100, mine 4, F 1.
        Run("click SearchRank_All", "click SearchByPlay", "click SearchLevel0", "click SearchByRank");
        Assert.Equal("A,mine,F", Cards());
        // Band 5 is 0% to 1%, which leaves only D at 2 / 500 = 0.4%.
        Run("click SearchLevel5", "click SearchByRank");
        Assert.Equal("0%~1%", Text("levelPercentText"));
        Assert.Equal("D", Cards());
    }

    [Fact]
    public void NameIsSavedShownAgainAndCarriedByOwnStages()
    {
        Open(Others());
        Assert.Equal("Me", Text("myNameInputFieldPlaceholder"));
        Run("type MyName Zed", "click Back", "wait 1", "click UserStage", "wait 2.5");
        Assert.Equal(new[] { "Zed", "Zed" }, new[] { Text("myNameInputFieldPlaceholder"), Text("Card1/userNameText") });
        // Typing an empty name turns the shared name into "No Name", and reopening shows it on the
        // placeholder and on the own card.
        Run("type MyName");
        Assert.Equal("No Name", Usm.MyShareName);
        Run("click Back", "wait 1", "click UserStage", "wait 2.5");
        Assert.Equal(new[] { "No Name", "No Name" }, new[] { Text("myNameInputFieldPlaceholder"), Text("Card1/userNameText") });
    }

    [Fact]
    public void OpeningACardPlaysEditsMakesNewOrDoesNothing()
    {
        Open(S("pub", 4, 3, 2, name: "Me", user: "me"), S("draft", 0, 0, 0, false, name: "Me", user: "me"));
        // An own published card opens the editor with Start hidden. The draft opens with Start
        // shown and is not released.
        Run("click Card1", "wait 1");
        Assert.Equal("Editor", Game.Scene);
        Assert.Equal("ID : pub", Text("IdText"));
        Assert.False(Obj("Start").activeInHierarchy);
        Run("key Escape", "wait 3", "click Card2", "wait 1");
        Assert.True(Game.Scene == "Editor" && Obj("Start").activeInHierarchy && !Usm.CurrentIsReleased);
        Assert.Equal("draft", Usm.CurrentStageID);
        // Card3 is an empty own slot, so it opens a new stage with an empty id titled "No Title".
        // In the New list the same slot does nothing.
        Run("key Escape", "click NoSave", "wait 3", "click Card3", "wait 1");
        Assert.Equal("Editor", Game.Scene);
        Assert.Equal(new[] { "", "No Title" }, new[] { Usm.CurrentStageID, Usm.CurrentStageTitle });
        Run("key Escape", "click NoSave", "wait 3", "click Cat_New", "click Card3", "wait 1");
        Assert.Equal("UserStage", Game.Scene);
    }

    [Fact]
    public void BackendFailureShowsErrorPanelAndOkGoesHome()
    {
        Restart(("status1_1", 2));
        // Offline makes the backend calls fail, so the error panel appears instead of any list.
        NCMB.NCMBSettings.Offline = true;
        Run(CutStartPart, "wait 4", "click UserStage", "wait 2.5");
        Assert.True(Obj("errorPanel").activeInHierarchy);
        Run("click ErrorOK", "wait 1");
        Assert.Equal("Home", Game.Scene);
        Assert.False(Obj("errorPanel").activeInHierarchy);
    }

    [Theory]
    [InlineData(1, false, "d,w,w2")]
    [InlineData(2, true, "m2,m,w2,w,d")]
    [InlineData(3, true, "a,m2,m,w2,w,d")]
    [InlineData(3, false, "d,w,w2,m,m2,a")]
    public void RankingKeepsPeriodAndOrders(int rankType, bool byPlays, string expected)
    {
        // Ages straddle 1, 7 and 30 days, and favourites fall as plays rise, so the two orders are
        // reversed. Type 1 takes d, w and w2, type 2 adds m and m2, and type 3 adds a. x is
        // unreleased and never appears.
        Open(S("d", 1, 0, 6, days: 0.9), S("w", 2, 0, 5, days: 1.1), S("w2", 3, 0, 4, days: 6.9), S("m", 4, 0, 3, days: 7.1),
            S("m2", 5, 0, 2, days: 29.9), S("a", 6, 0, 1, days: 30.1), S("x", 9, 0, 9, false));
        StageDataSaveSystem.LoadStageList_Rank(rankType, byPlays);
        Assert.Equal(expected, Cards());
    }

    [Theory]
    [InlineData(0, "p100,p70")]
    [InlineData(1, "p69,p50")]
    [InlineData(5, "p0,none")]
    public void ClearRateBandsTakeTheirLowerEdge(int level, string expected)
    {
        // The rates are 100%, 70%, 69.99%, 50%, 30%, 10%, 1% and 0.9%, and "none" has no plays.
        // Band 0 includes 70% itself, band 1 takes 69.99% and 50%, and band 5 takes 0.9% and the
        // unplayed stage. Within a band, more plays come first.
        Open(S("p100", 11, 11, 0), S("p70", 10, 7, 0), S("p69", 10000, 6999, 0), S("p50", 2, 1, 0), S("p30", 20, 6, 0),
            S("p10", 30, 3, 0), S("p1", 100, 1, 0), S("p0", 1000, 9, 0), S("none", 0, 0, 0));
        StageDataSaveSystem.LoadStageList_Search(3, true, level);
        Assert.Equal(expected, Cards());
    }

    [Theory]
    [InlineData("name")]
    [InlineData("band")]
    public void SearchWithNoMatchShowsEmptySlots(string by)
    {
        Open(Others());
        // Band 1 (50% to 70%) holds none of Others, whose rates are 100, 80, 75, 40, 10 and 0.4
        // percent.
        if (by == "name") { Usm.InputSearchName("Nobody"); Usm.GetStageList_SearchByName(); } else { Usm.ChangeLevelIndex_Search(1); Usm.GetStageList_Search_Rank(); }
        Assert.True(Cards() == "" && !Plus(1) && !Plus(12));
    }

    [Fact]
    public void ShowStageDataFillsTheTwelveCardsFromMoreRecords()
    {
        Open();
        // After 15 records are added directly, only the first 12 fill the cards, in the order they
        // were added, and card 12 gets no plus.
        Usm.AllClearStageData();
        for (int i = 1; i <= 15; i++) Usm.AddStageData("id" + i, "Me", "s" + i, 0, 0, 0, false, new System.Collections.ArrayList(), 3);
        Usm.ShowStageData();
        Assert.Equal(string.Join(",", Enumerable.Range(1, 12).Select(i => "s" + i)), Cards());
        Assert.False(Plus(12));
    }
}
