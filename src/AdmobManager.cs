/*
 * Persistent singleton that loads and shows AdMob banner, interstitial and rewarded video ads, and
 * hands their outcomes back to ApplovinManager. Ad callbacks only set the flags is_ad_closed_just,
 * is_rewarded and volumeOff. Update reads and clears those flags on the next frame and then calls
 * ApplovinManager or AudioListener, so that work happens inside Update rather than inside the
 * callback. Interstitial and reward requests show the ad as soon as it loads and set
 * ApplovinManager.IsAdShowing, which the close path later clears.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobManager : MonoBehaviour
{
    /// <summary>
    /// シングルトン
    /// </summary>
    public static AdmobManager Instance;

    BannerView bannerView;
    InterstitialAd interstitial;
    RewardBasedVideoAd rewardBasedVideo;


    /// <summary>
    /// Set by the reward callback and consumed once by Update, which then grants the reward through
    /// ApplovinManager.RewardGive.
    /// </summary>
    bool is_rewarded = false;
    /// <summary>
    /// Set when either ad type closes or fails to load. Update turns it into one AdClosedListener
    /// call, which restores volume and later clears IsAdShowing.
    /// </summary>
    bool is_ad_closed_just = false;
    /// <summary>
    /// Set when an ad starts showing, so Update mutes AudioListener on the next frame.
    /// </summary>
    bool volumeOff = false;

    private void Awake()
    {
        // The first instance to wake keeps the static slot and survives scene loads; any later
        // copy destroys its whole GameObject.
        if (!Instance)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        AdSetup();
    }
    private void Update()
    {
        if (is_ad_closed_just)
        {
            is_ad_closed_just = false;

            ApplovinManager.Instance.AdClosedListener();

            print("広告とじた");
            
        }

        // If a reward and a close arrive in the same frame, both branches run. Close runs first,
        // then RewardGive, which calls AdClosedListener again and reloads the scene.
        if (is_rewarded)
        {
            is_rewarded = false;

            ApplovinManager.Instance.RewardGive();
            print("報酬を与える");

           
        }

        if (volumeOff)
        {
            volumeOff = false;
            AudioListener.volume = 0;
        }

    }


    public void AdSetup()
    {
        AppLovin.InitializeSdk();

        //wake時のcallbackだとinitしてないのか失敗する。
        RequestBanner();
        // ApplovinManager.Instance must already be set here. ShowBanner returns early when
        // IsNotAdEnabled, so for those users the banner stays hidden after RequestBanner.
        ApplovinManager.Instance.ShowBanner();
    }

    #region banner
    public void RequestBanner()
    {

        string bannerId = Constant.ID_BANNER();

        bannerView = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().Build();
        
         bannerView.LoadAd(request);
        // The banner is hidden straight after the load call, so it only appears once BannerShow is
        // called.
        bannerView.Hide();
  
    }

    public void BannerHide()
    {
        if (bannerView != null)
        {

            bannerView.Hide();

        }


        // Also calls AppLovin.HideAd, so hiding covers the AppLovin side as well as the AdMob
        // banner.
        AppLovin.HideAd();
    }
    public void BannerShow()
    {
        
        if (bannerView != null)
        {
            bannerView.Show();
        }
        else
        {
            print("バナービューがないぞ！");

        }
    }


    #endregion

    #region inter

    /// <summary>
    /// Only starts a request; the ad appears later from the OnAdLoaded handler.
    /// </summary>
    public void InterstitialShow()
    {

        RequestInterstitial();
    }
    public void RequestInterstitial()
    {
        string interstitialId = Constant.ID_INTER();

        // Each request builds a new InterstitialAd, so the handlers below attach to this fresh
        // object.
        interstitial = new InterstitialAd(interstitialId);
       
        AdRequest.Builder builder = new AdRequest.Builder();


        AdRequest request = builder.Build();

        interstitial.OnAdClosed += (object sender, System.EventArgs args) =>
        {
            interClosed();
            return;
        };
        interstitial.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) =>
        {
            interFailed();
            return;
        };

        // Shows as soon as loading finishes, so the ad appears after a network delay rather than
        // at the call. Setting volumeOff mutes audio on the next Update.
        interstitial.OnAdLoaded += (object sender, System.EventArgs args) =>
        {
            volumeOff = true;
            interstitial.Show();
            ApplovinManager.Instance.IsAdShowing = true;
            return;
        };

        interstitial.LoadAd(request);


    }
    private void interClosed()
    {
        is_ad_closed_just = true;
        print("interClosed");
    }

    /// <summary>
    /// A failed load takes the same path as a close, so volume is restored and IsAdShowing cleared
    /// through Update.
    /// </summary>
    private void interFailed()
    {
        is_ad_closed_just = true;
        print("interFailed");
    }


    #endregion


    #region reward

    public void RewardShow()
    {

        RequestRewardBasedVideo();
    }

    public void RequestRewardBasedVideo()
    {
        print("RequestRewardBasedVideo");
        string rewardId = Constant.ID_REWARD();

        // The rewarded ad comes from a shared instance, and the unit id goes to LoadAd rather than
        // to a constructor.
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        AdRequest.Builder builder = new AdRequest.Builder();

        AdRequest request = builder.Build();


        rewardBasedVideo.OnAdRewarded += (object sender, Reward reward) =>
        {
            rewarded();
            return;
        };
        rewardBasedVideo.OnAdClosed += (object sender, System.EventArgs args) =>
        {
            rewardClosed();
            return;
        };
        rewardBasedVideo.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) =>
        {
            rewardFailed();
            return;
        };

        rewardBasedVideo.OnAdLoaded += (object sender, System.EventArgs args) =>
        {
            ApplovinManager.Instance.IsAdShowing = true;
            volumeOff = true;
            rewardBasedVideo.Show();
            return;
        };

        rewardBasedVideo.LoadAd(request, rewardId);

    }
    private void rewarded()
    {
        is_rewarded = true;
        print("rewarded");
    }
    /// <summary>
    /// The HintManager check lets this run in scenes without one; when one exists, its loading
    /// panel is closed along with the ad.
    /// </summary>
    private void rewardClosed()
    {
        //loadingpanel閉じる
        is_ad_closed_just = true;

        if (HintManager.Instance)
        {
            HintManager.Instance.CloseLoadingPanel();
        }
       

        print("rewardClosed");

    }

    private void rewardFailed()
    {
        is_ad_closed_just = true;

        if (HintManager.Instance)
        {
            HintManager.Instance.CloseLoadingPanel();
        }
        print("rewardFailed");
    }

    #endregion

 
}
