// Stand-in for the AppLovin Unity plugin (AppLovin static API): plain, not the real SDK; ads "play" locally, no networking.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppLovin
{
    static string listener;
    static bool interReady, rewardedReady;

    static AppLovin() { Engine.OnReset += () => { listener = null; interReady = rewardedReady = false; }; }

    public static void InitializeSdk() { }

    public static void HideAd() { }

    public static void SetUnityAdListener(string gameObjectName) { listener = gameObjectName; }

    public static void PreloadInterstitial() { SdkRunner.Later(() => { interReady = true; Send("LOADEDINTER"); }); }

    public static bool HasPreloadedInterstitial() { return interReady; }

    public static void ShowInterstitial()
    {
        interReady = false;
        Engine.Record("applovin interstitial shown");
        Send("DISPLAYEDINTER");
        SdkRunner.Later(() => Send("HIDDENINTER"));
    }

    public static void LoadRewardedInterstitial() { SdkRunner.Later(() => { rewardedReady = true; Send("LOADEDREWARDED"); }); }

    public static bool IsIncentInterstitialReady() { return rewardedReady; }

    public static void ShowRewardedInterstitial()
    {
        rewardedReady = false;
        Engine.Record("applovin rewarded shown");
        SdkRunner.Later(() => { Send("REWARDAPPROVEDINFO"); Send("HIDDENREWARDED"); });
    }

    public static void TrackEvent(string name, IDictionary<string, string> parameters)
    {
        Engine.Record("applovin event " + name + (parameters == null ? "" : string.Concat(parameters.Select(p => " " + p.Key + "=" + p.Value))));
    }

    static void Send(string ev)
    {
        var go = listener == null ? null : GameObject.Find(listener);
        if (go) go.SendMessage("onAppLovinEventReceived", ev, SendMessageOptions.DontRequireReceiver);
    }
}
