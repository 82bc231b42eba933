/*
 * Drives AppLovin rewarded ads directly. Start loads one and registers this GameObject's name as
 * the listener for SDK events. ShowAdReward plays the loaded ad, and each HIDDENREWARDED event
 * loads the next one.
 */
using UnityEngine;

public class AdRewardManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        try
        {
            AppLovin.LoadRewardedInterstitial();
            // Events are sent to the GameObject by name, so the object must keep the name it has
            // when Start runs.
            AppLovin.SetUnityAdListener(this.name);
            print("Applovin初期化した リワード");
        }
        catch
        {
            print("Applovin初期化エラー リワード");
        }
    }


    #region reward
    public void ShowAdReward()
    {
        print("リワード いきます");
        if (AppLovin.IsIncentInterstitialReady())
        {
            AppLovin.ShowRewardedInterstitial();
        }
        else
        {
            print("準備されてないのでもう一回やる リワード");
            AppLovin.LoadRewardedInterstitial();
            AppLovin.ShowRewardedInterstitial();
        }
    }

    /// <summary>
    /// Only HIDDENREWARDED changes anything, by loading again. REWARDAPPROVEDINFO only logs, so no
    /// reward is granted from this class.
    /// </summary>
    void onAppLovinEventReceived(string ev)
    {
        if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            print("動画が再生された リワード");
        }
        else if (ev.Contains("LOADEDREWARDED"))
        {
            print("読み込み完了 リワード");
        }
        else if (ev.Contains("LOADREWARDEDFAILED"))
        {
            print("読み込み失敗 リワード");
        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
            print("動画の表示し終わり、非表示にされた リワード");
            // 再度動画広告の読み込みを行う
            AppLovin.LoadRewardedInterstitial();
        }
    }

    #endregion
}
