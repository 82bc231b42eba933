using System.Collections.Generic;
using System.Linq;
using CompleteProject;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class AdsAndStoreTests : GameTest
{
    // A returning player (not ad-free) with these hints (none stored if null), from Title through Home into a level.
    void Play(int? hints, string level = "1_6", params (string, object)[] prefs)
    {
        var all = new List<(string, object)>(prefs) { ("status1_1", 2), ("AdEnabledCheckerNotFirst", 1) };
        // A null count leaves remainHint unstored, so Hints reads the default of 3.
        if (hints != null) all.Add(("remainHint", hints.Value));
        Restart(all.ToArray());
        Run(CutStartPart, "wait 4", "click " + level, "wait 3");
        Assert.Equal(level, Game.Scene);
    }

    /// <summary>
    /// The fallback of 3 matches a player who never had remainHint stored.
    /// </summary>
    static int Hints { get { return PlayerPrefs.GetInt("remainHint", 3); } }
    /// <summary>
    /// Matches by prefix, so "purchase " counts asked, paid and restore records together.
    /// </summary>
    static int Count(string record) { return Engine.Records.Count(r => r.StartsWith(record)); }
    static bool Active(string name) { return Obj(name).activeInHierarchy; }
    const string Inter = "admob interstitial shown";

    [Fact]
    public void HintCostsOneOnFirstUseIsFreeAgainAndOpensTheMenuAtZero()
    {
        // With 1 hint, the first click spends it and shows this level's hint. A second click on
        // the same level costs nothing. At 0 hints on another level (1_2), the click opens the
        // menu instead.
        Play(1);
        Run("click Hint");
        Assert.True(Active("Hints/1_6"));
        Assert.Equal("0", Get<Text>("HintCount").text);
        Run("click Hint", "wait 1");
        Assert.Equal(0, Hints);
        Assert.False(Active("hintMenuBackground"));
        Run("click HomeButton", "wait 3", "click 1_2", "wait 3", "click Hint", "wait 1");
        Assert.True(Active("hintMenuBackground"));
        Assert.False(Active("Hints/1_2"));
        Run("click Hint");
        // While the menu is open the Hint button is inactive or disabled, so the click is only
        // logged.
        Assert.True(Logged("(Hint is not active and enabled)"));
        Run("click CloseHint", "wait 1");
        Assert.False(Active("hintMenuBackground"));
        Assert.True(Get<Button>("Hint").isActiveAndEnabled);
    }

    [Fact]
    public void MoreThanAThousandHintsShowInfinityAndSpendNothing()
    {
        Play(2000);
        Assert.True(Active("Infinity"));
        Assert.False(Active("HintCount"));
        Run("click Hint");
        Assert.True(Active("Hints/1_6"));
        Assert.Equal(2000, Hints);
    }

    [Fact]
    public void RewardedAdGivesAHintRestoresSoundReloadsAndRefusesASecondRequest()
    {
        Play(0);
        // The video loads 0.5 s after WatchAd, so at 0.6 s it is playing with sound muted. A
        // second WatchAd is refused. About 0.5 s later it closes: hints go 0→1, volume is back to
        // 1, and the level loads a second time.
        Run("click Hint", "click WatchAd");
        Assert.True(Active("loadingPanel"));
        Run("wait 0.6");
        Assert.Equal(0f, AudioListener.volume);
        Run("click WatchAd");
        Assert.True(Logged("広告再生中につきキャンセル"));
        Run("wait 1.5");
        Assert.Equal(1, Count("admob rewarded video shown"));
        Assert.Equal(1, Hints);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(2, Log.Count(l => l == "scene: 1_6"));
        Assert.False(Active("loadingPanel"));
        Assert.Equal("1", Get<Text>("HintCount").text);
    }

    [Fact]
    public void StoreSetsUpAndUnpaidBuysGiveNothing()
    {
        Play(0);
        Run("click Hint", "click OpenStore", "wait 1");
        Assert.True(Logged("OnInitialized: PASS"));
        Assert.False(Active("Restore"));
        // No approval was given, so each of the five buys is asked for and declined.
        Run("click Buy5", "click Buy25", "click Buy50", "click BuyInfinity", "click BuyRemoveAds");
        foreach (string id in new[] { "5hints", "25hints", "50hints", "infinitehints", "removeads" })
            Assert.Equal(1, Count("purchase " + id + " asked"));
        // Five in all means only the asked records exist: none paid or restored.
        Assert.Equal(5, Count("purchase "));
        Assert.Equal(0, Count("applovin event iap"));
        Assert.Equal(0, Hints);
        Assert.False(ApplovinManager.Instance.IsNotAdEnabled);
    }

    [Theory]
    [InlineData("Buy5", 5, 1)]
    [InlineData("Buy25", 25, 4)]
    [InlineData("Buy50", 50, 7)]
    [InlineData("BuyInfinity", 2000, 10)]
    public void ApprovedHintPackAddsItsHintsAndIsTracked(string button, int added, int amount)
    {
        Play(0);
        Run("click Hint", "click OpenStore", "wait 1");
        // The approval covers only the next purchase and is then cleared.
        StoreStandIn.ApproveNextPurchase();
        Run("click " + button);
        Assert.Equal(added, Hints);
        // The trailing space keeps "amount=5 " from also matching amount=50.
        Assert.Equal(1, Count("applovin event iap amount=" + amount + " "));
    }

    [Fact]
    public void ApprovedRemoveAdsAddsTenHidesTheBannerAndMakesAdFreeOnlyOnce()
    {
        Play(0);
        Run("click Hint", "click OpenStore", "wait 1");
        // Two approved removeads buys add 5 hints each (0→5→10), but the iap event with amount 5
        // is recorded only once.
        for (int i = 0; i < 2; i++)
        {
            StoreStandIn.ApproveNextPurchase();
            Run("click BuyRemoveAds");
        }
        Assert.Equal(2, Count("purchase removeads paid"));
        Assert.Equal(10, Hints);
        Assert.Equal(1, Count("applovin event iap amount=5 "));
        Assert.Equal("admob banner hidden", Engine.Records.Last(r => r.Contains("banner")));
        Assert.True(ApplovinManager.Instance.IsNotAdEnabled);
        Assert.Equal(1, PlayerPrefs.GetInt("IsNotAdEnabled"));
    }

    [Fact]
    public void BannerShowsOnHomeAndInLevelsHidesInTheEditorAndNeverForAdFree()
    {
        Play(3);
        Assert.Equal(1, Count("admob banner shown"));
        Assert.Equal(0, Count("admob banner hidden"));
        // Opening a card in the Editor scene hides the banner once.
        Run("click HomeButton", "wait 3", "click UserStage", "wait 3", "click Cat_My", "wait 2", "click Card1", "wait 3");
        Assert.Equal("Editor", Game.Scene);
        Assert.Equal(1, Count("admob banner hidden"));
        // After a restart with IsNotAdEnabled stored as 1, no banner is shown.
        Play(3, "1_6", ("IsNotAdEnabled", 1));
        Assert.Equal(0, Count("admob banner shown"));
    }

    [Fact]
    public void NextAfterAClearShowsAnInterstitialExceptAfterTheFirstFiveStages()
    {
        // Going 1_5→1_6 shows no interstitial; Next from 1_6 shows one.
        Play(3, "1_5");
        Run(CutRod, "wait 6", "click Next", "wait 3");
        Assert.Equal("1_6", Game.Scene);
        Assert.Equal(0, Count(Inter));
        Run(CutRod, "wait 6", "click Next", "wait 3");
        Assert.Equal(1, Count(Inter));
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(null, false)]
    public void EveryFifthRetryShowsAnInterstitialAndAtZeroHintsTheWatchAdAlertOnce(int? hints, bool alert)
    {
        // Four resets show nothing. The fifth shows an interstitial, plus the watch-ad alert only
        // at 0 hints (null means the default 3). The sixth reset hides the alert again.
        Play(hints);
        for (int i = 0; i < 4; i++) Run("click Reset", "wait 2");
        Assert.Equal(0, Count(Inter));
        Assert.False(Active("alertWatchAd"));
        Run("click Reset", "wait 2");
        Assert.Equal(1, Count(Inter));
        Assert.Equal(alert, Active("alertWatchAd"));
        Run("click Reset", "wait 2");
        Assert.False(Active("alertWatchAd"));
    }

    [Fact]
    public void AppLovinManagersPreloadShowWhenAskedAndReloadAfterHidden()
    {
        // Each AppLovin manager loads at start and again after its ad is hidden, so each load line
        // appears twice.
        Run("wait 1");
        Object.FindObjectOfType<AdInterstitialManager>().ShowInterstitial();
        Object.FindObjectOfType<AdRewardManager>().ShowAdReward();
        Run("wait 1.5");
        Assert.Equal(1, Count("applovin interstitial shown"));
        Assert.Equal(1, Count("applovin rewarded shown"));
        Assert.True(Logged("広告が非表示にされた インタースティシャル") && Logged("動画が再生された リワード"));
        Assert.Equal(2, Log.Count(l => l == "読み込み完了 インタースティシャル"));
        Assert.Equal(2, Log.Count(l => l == "読み込み完了 リワード"));
    }

    [Fact]
    public void ReturnsFromTheBackgroundShowAnAdAndAGiftOnEveryThirdOrAfterNinetySeconds()
    {
        Play(0);
        // The third return shows an ad and the gift, which adds one hint. After that, a 100 s
        // absence shows an ad on only the second return. No ad is shown while the store is open or
        // while IsAdShowing is set.
        Run("background 5", "background 5", "wait 1");
        Assert.Equal(0, Count(Inter));
        Assert.False(Active("GiftCanvas"));
        Run("background 5", "wait 1");
        Assert.Equal(1, Count(Inter));
        Run("click GiftButton", "wait 2");
        Assert.False(Active("GiftCanvas"));
        Assert.Equal(1, Hints);
        Run("background 5", "background 100", "wait 2");
        Assert.Equal(2, Count(Inter));
        Assert.True(Active("GiftCanvas"));
        Run("click GiftButton", "click OpenStore", "background 100", "background 100", "background 100", "click CloseStore", "wait 1");
        ApplovinManager.Instance.IsAdShowing = true;
        Run("background 100", "background 100", "background 100", "wait 1");
        Assert.Equal(2, Count(Inter));
        Assert.False(Active("GiftCanvas"));
    }

    [Theory]
    [InlineData(false, false, false, false, 1, 1)]
    [InlineData(true, false, false, false, 1, 0)]
    [InlineData(false, true, false, false, 1, 0)]
    [InlineData(false, false, true, false, 1, 0)]
    [InlineData(false, false, false, true, 2, 0)]
    [InlineData(false, false, false, true, 3, 1)]
    public void InterstitialGuards(bool adFree, bool store, bool showing, bool japanese, int calls, int shown)
    {
        Play(3);
        ApplovinManager.Instance.IsNotAdEnabled = adFree;
        SpriteSlicer2DDemoManager.Instance.StoreShowing = store;
        ApplovinManager.Instance.IsAdShowing = showing;
        if (japanese) Engine.Language = SystemLanguage.Japanese;
        for (int i = 0; i < calls; i++) ApplovinManager.Instance.ShowInterstitial();
        Run("wait 1");
        Assert.Equal(shown, Count(Inter));
    }

    [Theory]
    [InlineData(null, 1, 4)]
    [InlineData(2, -5, -3)]
    public void GetHintAddsToThreeByDefaultAndTakesNegativeAmounts(int? stored, int num, int expected)
    {
        Play(stored);
        HintManager.Instance.GetHint(num);
        Assert.Equal(expected, PlayerPrefs.GetInt("remainHint"));
        Assert.Equal(expected.ToString(), Get<Text>("HintCount").text);
    }

    [Fact]
    public void AnUnknownProductIsCompletedAndGivesNothing()
    {
        Play(0);
        Product p = new Product { definition = new ProductDefinition { id = "unknown" } };
        // An unknown id is completed without adding hints or sending an iap event.
        Assert.Equal(PurchaseProcessingResult.Complete, Purchaser.Instance.ProcessPurchase(new PurchaseEventArgs(p)));
        Assert.Equal(0, Hints);
        Assert.Equal(0, Count("applovin event iap"));
    }
}
