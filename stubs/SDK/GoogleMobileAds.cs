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

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        bool loaded;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            SdkRunner.Later(() =>
            {
                loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Engine.Record("admob interstitial shown");
            SdkRunner.Later(() => { if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); });
        }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        static RewardBasedVideoAd() { Engine.OnReset += () => instance = null; }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        bool loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            SdkRunner.Later(() =>
            {
                loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        // Plays as a fully watched video: rewarded, then closed.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Engine.Record("admob rewarded video shown");
            SdkRunner.Later(() =>
            {
                if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }
    }
}
