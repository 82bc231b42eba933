// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): plain, not the real SDK; ads "play" locally, no networking.
using System;
using System.Collections;
using UnityEngine;

internal class SdkRunner : MonoBehaviour
{
    static SdkRunner runner;

    // Runs the action about 0.5 s of real time later, on a hidden object that outlives scene loads.
    internal static void Later(Action action)
    {
        if (!runner)
        {
            var go = new GameObject("[SDK]");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<SdkRunner>();
        }
        runner.StartCoroutine(Wait(action));
    }

    static IEnumerator Wait(Action action)
    {
        yield return new WaitForSecondsRealtime(0.5f);
        action();
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class Reward : EventArgs { }

    public class BannerView
    {
        bool shown;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        public void LoadAd(AdRequest request) { }

        public void Show()
        {
            if (shown) return;
            shown = true;
            Engine.Record("admob banner shown");
        }

        public void Hide()
        {
            if (!shown) return;
            shown = false;
            Engine.Record("admob banner hidden");
        }
    }

    // What both full-screen ads share: loaded a moment after asked, shown once a load, closed a moment after shown.
    public abstract class FullScreenAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        bool loaded;

        protected void load()
        {
            SdkRunner.Later(() =>
            {
                loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        // Records what was shown; `watched` runs just before the ad closes.
        protected void show(string what, Action watched = null)
        {
            if (!loaded) return;
            loaded = false;
            Engine.Record("admob " + what + " shown");
            SdkRunner.Later(() =>
            {
                watched?.Invoke();
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }
    }

    public class InterstitialAd : FullScreenAd
    {
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { load(); }
        public void Show() { show("interstitial"); }
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        static RewardBasedVideoAd() { Engine.OnReset += () => instance = null; }

        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) { load(); }

        // Plays as a fully watched video: rewarded, then closed.
        public void Show() { show("rewarded video", () => { if (OnAdRewarded != null) OnAdRewarded(this, new Reward()); }); }
    }
}
