/*
 * Holds the AdMob unit id strings and picks one for each ad type. Debug builds, detected by
 * Debug.isDebugBuild, get the *_TEST values, and every other build gets the *_Android values.
 * AdmobManager reads these when it builds each banner, interstitial or rewarded request.
 */
using UnityEngine;

public static class Constant
{
    //実機用
    public static string SDK_ADMOB_BANNER_UNIT_ID_Android = "YOUR_ADMOB_BANNER_UNIT_ID_ANDROID";
    /// <summary>
    /// These are plain static fields rather than constants, so other code could replace them before
    /// an ID_ method reads them.
    /// </summary>
    public static string SDK_ADMOB_BANNER_UNIT_ID_iOS = "YOUR_ADMOB_BANNER_UNIT_ID_IOS";
    public static string SDK_ADMOB_INSTI_UNIT_ID_Android = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID_ANDROID";
    public static string SDK_ADMOB_INSTI_UNIT_ID_iOS = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID_IOS";
    public static string SDK_ADMOB_VIDEO_REWARD_AD_UNIT_ID_Android = "YOUR_ADMOB_REWARD_UNIT_ID_ANDROID";
    public static string SDK_ADMOB_VIDEO_REWARD_AD_UNIT_ID_iOS = "YOUR_ADMOB_REWARD_UNIT_ID_IOS";

    public static string BANNER_TEST = "ca-app-pub-3940256099942544/6300978111";
    public static string INTER_TEST = "ca-app-pub-3940256099942544/1033173712";
    public static string REWARD_TEST = "ca-app-pub-3940256099942544/5224354917";


    /// <summary>
    /// AdmobManager.RequestBanner calls this each time it builds a banner view.
    /// </summary>
    public static string ID_BANNER()
    {
        if (Debug.isDebugBuild)
        {
            return BANNER_TEST;
        }
        else
        {

            return SDK_ADMOB_BANNER_UNIT_ID_Android;
        }
    }
    /// <summary>
    /// Read once for each interstitial request, because AdmobManager builds a new InterstitialAd
    /// every time.
    /// </summary>
    public static string ID_INTER()
    {
        if (Debug.isDebugBuild)
        {
            return INTER_TEST;
        }
        else
        {

            return SDK_ADMOB_INSTI_UNIT_ID_Android;
        }
    }
    /// <summary>
    /// The result is passed to RewardBasedVideoAd.LoadAd in AdmobManager.RequestRewardBasedVideo.
    /// </summary>
    public static string ID_REWARD()
    {
        if (Debug.isDebugBuild)
        {
            return REWARD_TEST;
        }
        else
        {

            return SDK_ADMOB_VIDEO_REWARD_AD_UNIT_ID_Android;
        }
    }

}
