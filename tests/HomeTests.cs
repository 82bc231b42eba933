/*
 * Checks Home and the scenes around it: level pages and their buttons, sound settings, the update
 * announcement that moves old clears to new stage keys, debug progress buttons, the back key in
 * each scene, and links in the device language. Home restarts with prefs and cuts through Title.
 * Cleared lists every status key whose value is 2, so assertions compare the whole cleared set.
 * OnPage requires the saved pref, the TitleSetting position and the lit level button to agree.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests : GameTest
{
    /// <summary>
    /// Gold marks a cleared stage or a sound that is on. Dim marks a locked stage, and white marks
    /// an open stage or a sound that is off.
    /// </summary>
    static readonly Color Gold = new Color32(0xFD, 0xCD, 0x43, 0xFF), Dim = new Color(1, 1, 1, 0.5f);

    // Restarts as a player who cleared 1_1 in this version, with these prefs, and cuts through Title to Home.
    void Home(params (string, object)[] prefs)
    {
        // Restart sets prefs in order, and the caller's pairs come after these two, so they win on
        // a duplicate key.
        Restart(prefs.Prepend(("isAnnounced", 1)).Prepend(("status1_1", 2)).ToArray());
        ToHome();
    }

    void ToHome()
    {
        Run(CutStartPart);
        Assert.True(Until(() => Game.Scene == "Home"));
        Run("wait 1.5");
    }

    static Color Tint(string name) { return Get<Image>(name).color; }
    /// <summary>
    /// Pages lie 1100 units apart and are numbered downwards: x = -3850 gives (-3850 + 550) / 1100
    /// = -3.
    /// </summary>
    static int Page { get { return Mathf.RoundToInt((Get<RectTransform>("TitleSetting").anchoredPosition.x + 550) / 1100); } }
    /// <summary>
    /// Substring(6) drops the "status" prefix. Keys are sorted as text, so 10_4 comes before 3_3,
    /// which is why the expected lists are written in that order.
    /// </summary>
    static string Cleared { get { return string.Join(" ", Engine.Prefs.Where(p => p.Key.StartsWith("status") && 2.Equals(p.Value)).Select(p => p.Key.Substring(6)).OrderBy(k => k)); } }

    // The saved page, the content there and its level button lit.
    static void OnPage(int page)
    {
        Assert.Equal(page, PlayerPrefs.GetInt("pageIndex", -1));
        Assert.Equal(page, Page);
        // The level button is named 1 - page, so page -3 lights button 4.
        Assert.Equal("selected", Get<Image>((1 - page).ToString()).sprite.name);
    }

    [Fact]
    public void ChoosingALevelOnHome()
    {
        // Starts with a saved pageIndex of -3 to check that Home opens on that page.
        Restart(("status1_1", 2), ("status1_2", 2), ("isAnnounced", 1), ("pageIndex", -3));
        Run(CutStartPart);
        Assert.True(Until(() => Game.Scene == "Home"));
        Game.Frame();
        // One frame after arrival the Levels panel is still off to the right, and by 1.5 seconds
        // later it has slid to 0.
        Assert.True(Obj("Levels").transform.localPosition.x > 1000);
        Run("wait 1.5");
        Assert.Equal(0, Obj("Levels").transform.localPosition.x, 1);
        Assert.Equal("BGM_Home", MainSoundScript.Instance.AS.clip.name);
        Assert.True(MainSoundScript.Instance.AS.isPlaying);
        OnPage(-3);
        Assert.Equal(Gold, Tint("1_2"));
        Assert.Equal(Color.white, Tint("1_3"));
        Assert.Equal(Dim, Tint("1_4"));
        Assert.Equal("2/108", Get<Text>("compPerText").text);

        // RightArrow and a leftward drag move one page on, to a lower number. A 300-unit drag to
        // the right moves back.
        Run("key RightArrow");
        OnPage(-4);
        Run("drag PSR 300 0", "wait 1");
        OnPage(-3);
        // A drag a little longer than a page moves one page.
        Run("drag PSR -1200 0", "wait 1");
        OnPage(-4);
        // Button 19 opens page 1 - 19 = -18. That page is kept after a level and a return to Home.
        Run("click 19", "wait 1");
        OnPage(-18);
        Run("click 1_2", "wait 2");
        Assert.Equal("1_2", Game.Scene);
        Run("click HomeButton", "wait 3");
        Assert.Equal("Home", Game.Scene);
        OnPage(-18);
    }

    static void Sound(bool bgm, bool se)
    {
        // Volumes are exactly 0 or 1. The BGM and SE buttons exist only on Home, so their
        // gold-or-white tint is checked only there.
        Assert.Equal(bgm ? 1 : 0, MainSoundScript.Instance.AS.volume);
        Assert.Equal(se ? 1 : 0, SEManager.Instance.Slide.volume);
        if (Game.Scene != "Home") return;
        Assert.Equal(bgm ? Gold : Color.white, Tint("BGM"));
        Assert.Equal(se ? Gold : Color.white, Tint("SE"));
    }

    [Fact]
    public void SoundSettingsAreKeptAcrossScenesAndARestartAndShownOnTheButtons()
    {
        Home();
        Sound(true, true);
        Run("click BGM", "click SE");
        Sound(false, false);
        Run("click 1_1", "wait 2");
        Assert.Equal("1_1", Game.Scene);
        Sound(false, false);
        // The sound choices survive a Restart and stay off until BGM is clicked again.
        Restart();
        ToHome();
        Sound(false, false);
        Run("click BGM");
        Sound(true, false);
    }

    [Fact]
    public void AnOlderSaveIsAnnouncedOnceMovedToTheNewAreasAndMarkedAdFree()
    {
        // A fresh save and a save with only 1_1 cleared show no announcement, and IsNotAdEnabled
        // stays 0.
        Run("wait 1");
        Assert.False(Obj("announcePanel").activeSelf);
        Restart(("status1_1", 2));
        Run("wait 1");
        Assert.False(Obj("announcePanel").activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("IsNotAdEnabled"));

        PlayerPrefs.DeleteAll();
        // A save with the old key 8_2 cleared is announced, moved to 7_2 and marked with
        // IsNotAdEnabled 1.
        Restart(("status1_1", 2), ("status8_2", 2));
        Run("wait 1");
        Assert.True(Obj("announcePanel").activeSelf);
        Assert.Equal("1_1 7_2", Cleared);
        Assert.Equal(1, PlayerPrefs.GetInt("IsNotAdEnabled"));
        Assert.True(ApplovinManager.Instance.IsNotAdEnabled);
        // Quit before the panel is closed: the stages were moved once and are not moved again.
        Restart();
        Run("wait 1");
        Assert.False(Obj("announcePanel").activeSelf);
        Assert.Equal("1_1 7_2", Cleared);
    }

    [Fact]
    public void TheDebugMenuReloadsHomeWithTheNewProgress()
    {
        Home();
        // PrefSet2 reloads Home with 108 of 108 cleared. PrefSet leaves none cleared but 1_4 open,
        // and PrefDel removes every status key so 1_4 is locked again.
        Run("click PrefSet2", "wait 1");
        Assert.Equal("Home", Game.Scene);
        Assert.Equal("108/108", Get<Text>("compPerText").text);
        Run("click PrefSet", "wait 1");
        Assert.Equal("0/108", Get<Text>("compPerText").text);
        Assert.Equal(Color.white, Tint("1_4"));
        Run("click PrefDel", "wait 1");
        Assert.Equal("Home", Game.Scene);
        Assert.Equal("", Cleared);
        Assert.Equal(Dim, Tint("1_4"));
    }

    [Fact]
    public void TheBackKeyAsOnAndroid()
    {
        // On Title the back key asks to exit, and answering no leaves no quit record.
        Run("key Escape", "answer no");
        Assert.Contains("dialog Exit App [Yes/No]", Engine.Records);
        Assert.DoesNotContain("quit", Engine.Records);
        Home();
        Engine.Language = SystemLanguage.Japanese;
        Run("key Escape", "answer yes");
        Assert.Contains("dialog アプリを終了しますか？ [はい/いいえ]", Engine.Records);
        Assert.Contains("quit", Engine.Records);

        // From a level and from UserStage the back key returns Home. From Editor it opens
        // SaveCheck, and from Cleared_Editor it goes back to Editor.
        foreach (string scene in new[] { "1_2", "UserStage" })
        {
            Run("click " + scene, "wait 3");
            Assert.Equal(scene, Game.Scene);
            Run("key Escape", "wait 3");
            Assert.Equal("Home", Game.Scene);
        }
        Run("load Editor", "wait 1", "key Escape");
        Assert.True(Obj("SaveCheck").activeInHierarchy);
        Run("load Cleared_Editor", "wait 1", "key Escape", "wait 3");
        Assert.Equal("Editor", Game.Scene);

        Engine.Records.Clear();
        // Here the level is loaded straight after the Test scene, and its back key ends in a quit.
        Run("load Test", "wait 1", "load 1_2", "key Escape");
        Assert.Contains("quit", Engine.Records);
    }

    [Fact]
    public void LinksAndTextsInTheDeviceLanguage()
    {
        Restart(("status1_1", 2), ("isAnnounced", 1));
        Engine.Language = SystemLanguage.Japanese;
        ToHome();
        Assert.Equal("ステージを選んでね", Get<Text>("HomeTitle").text);
        // Each button only records the link it would open, which the assertions below match.
        Run("click Mail", "click ReviewStore", "click OtherApp", "click DevTwitter", "click RateMe");
        // The Japanese subject: percent-encoded, not the English one.
        Assert.Contains(Engine.Records, r => System.Text.RegularExpressions.Regex.IsMatch(r, "^open url mailto:support@studio.example\\?subject=(%[0-9A-F]{2})+&body=%0A%0A------------------%0A%0A"
            + "Device%20%20%20%3A%20Stand-in%20Phone%0AOS%20%20%20%20%20%20%20%3A%20Android%20OS%20%28stand-in%29%0ALanguage%20%3A%20Japanese%0A$"));
        Assert.Contains("open url https://play.google.com/store/apps/details?id=com.examplestudio.game&hl=ja", Engine.Records);
        Assert.Contains("open url https://play.google.com/store/apps/developer?id=ExampleStudio", Engine.Records);
        Assert.Contains("open url https://twitter.com/example_studio", Engine.Records);
        Assert.Contains("open url market://details?id=com.examplestudio.game", Engine.Records);
        // Clicking RateMe also hides the rateMe panel.
        Assert.False(Obj("rateMe").activeSelf);

        Restart();
        Engine.Language = SystemLanguage.German;
        ToHome();
        // In German the title falls back to English, and so does the mail subject below.
        Assert.Equal("Home title", Get<Text>("HomeTitle").text);
        Run("click Mail");
        Assert.Contains(Engine.Records, r => r.StartsWith("open url mailto:support@studio.example?subject=Opinions%20of%20"));
    }

    [Theory]
    [InlineData("3_3 6_2 8_3 9_1 10_4 11_6 14_5 16_5", "10_6 13_5 14_2 15_5 3_3 7_3 8_1 9_4")]
    [InlineData("7_2 7_5 13_2 13_5", "16_2 16_5 6_2 6_5")]
    [InlineData("15_1 15_2 15_3 15_4 15_5 15_6 17_1 17_2 17_3 17_4 17_5 17_6", "11_1 11_2 11_3 11_4 11_5 11_6 15_4 15_5 17_1 17_2 17_3 17_6")]
    public void AnnounceUpdateMovesClearedStagesToTheNewLayout(string old, string now)
    {
        // Every old key is set to 2 along with 1_1, and one boot must turn the cleared set into
        // 1_1 plus the new keys.
        Restart(old.Split(' ').Select(k => ("status" + k, (object)2)).Prepend(("status1_1", 2)).ToArray());
        Run("wait 1");
        Assert.Equal("1_1 " + now, Cleared);
    }

    [Theory]
    [InlineData(0, "key LeftArrow", 0)]
    [InlineData(-1, "key LeftArrow", 0)]
    [InlineData(-17, "key RightArrow", -18)]
    [InlineData(-18, "key RightArrow", -18)]
    [InlineData(0, "drag PSR 300 0", 0)]
    [InlineData(-1, "drag PSR 300 0", 0)]
    [InlineData(-17, "drag PSR -300 0", -18)]
    [InlineData(-18, "drag PSR -300 0", -18)]
    public void PagesStayWithinTheFirstAndLastPage(int from, string input, int to)
    {
        // Pages run from 0 to -18. A key press or a 300-unit drag past either end leaves the page
        // where it was.
        Home(("pageIndex", from));
        Run(input, "wait 1");
        OnPage(to);
    }

    [Fact]
    public void TitleSettingCountsWhenAllStagesAreUnlocked()
    {
        // Without isAnnounced the announcement opens and is closed first. The 5_5 clear counts,
        // and distant stages such as 1_3 and 18_4 show white, not dimmed.
        Restart(("status1_1", 2), ("status5_5", 2));
        Run("click CloseAnnounce");
        ToHome();
        Assert.Equal("2/108", Get<Text>("compPerText").text);
        Assert.Equal(Gold, Tint("5_5"));
        Assert.Equal(Color.white, Tint("1_3"));
        Assert.Equal(Color.white, Tint("18_4"));
    }
}
