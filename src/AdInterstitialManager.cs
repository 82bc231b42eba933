/*
 * Drives AppLovin interstitials directly. Start preloads one and registers this GameObject's name
 * as the event listener, so SDK events arrive by name at onAppLovinEventReceived. ShowInterstitial
 * plays the preloaded ad, and each HIDDENINTER event starts the next preload so the following call
 * has an ad loading.
 */
using UnityEngine;

public class AdInterstitialManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        try
        {
            AppLovin.PreloadInterstitial();
            // Events are sent to the GameObject by name, so the object must keep the name it has
            // when Start runs.
            AppLovin.SetUnityAdListener(this.name);
            print("Applovin初期化した インタースティシャル");
        }
        catch
        {
            print("Applovin初期化エラー インタースティシャル");
        }
    }

    #region inter

    public void ShowInterstitial()
    {
        print("インター いきます");
        if (AppLovin.HasPreloadedInterstitial())
        {
            AppLovin.ShowInterstitial();
        }
        else
        {
            print("準備されてないのでもういちど インタースティシャル");
            AppLovin.PreloadInterstitial();
            AppLovin.ShowInterstitial();
        }
    }

    /// <summary>
    /// Matches substrings of the event text. Only HIDDENINTER changes anything, by preloading
    /// again; the other branches only log.
    /// </summary>
    void onAppLovinEventReceived(string ev)
    {
        if (ev.Contains("DISPLAYEDINTER"))
        {
            print("広告が表示された インタースティシャル");
        }
        else if (ev.Contains("LOADEDINTER"))
        {
            print("読み込み完了 インタースティシャル");
        }
        else if (ev.Contains("LOADINTERFAILED"))
        {
            print("読み込み失敗 インタースティシャル");
        }
        else if (ev.Contains("HIDDENINTER"))
        {
            print("広告が非表示にされた インタースティシャル");
            // 再度呼び出す
            AppLovin.PreloadInterstitial();
        }
    }

    #endregion

}
