/*
 * Persistent singleton that decides whether and when ads play, and passes the actual ad work to
 * AdmobManager. It holds the ad-free purchase flag loaded from PlayerPrefs, a retry counter that
 * triggers an interstitial on every fifth retry, a counter that limits interstitials on
 * Japanese-language devices to one in three, and IsAdShowing, which blocks a second ad while one
 * is up. When an ad closes or a reward is earned, AdmobManager calls back into AdClosedListener or
 * RewardGive. These restore audio, clear IsAdShowing after one second and, for a reward, grant a
 * hint and reload the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ApplovinManager : MonoBehaviour
{
    /// <summary>
    /// シングルトン
    /// </summary>
    public static ApplovinManager Instance;

    void Awake()
    {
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

    int missCount = 0;
    /// <summary>
    /// 課金しているか
    /// </summary>
    public bool IsNotAdEnabled = false;
    private int interCount = 0;

    /// <summary>
    /// Set true by AdmobManager when an ad loads and shows, and cleared one second after
    /// AdClosedListener. While it is true, ShowInterstitial, ShowInterstitial_Must and ShowAdReward
    /// return without doing anything.
    /// </summary>
    public bool IsAdShowing = false;

    private int inJapanInterRatio = 3;//何回に一回出すか

    // Start is called before the first frame update
    void Start()
    {
        //課金済みか
        if (PlayerPrefs.GetInt("IsNotAdEnabled") == 1)
        {
            IsNotAdEnabled = true;
         
        }
        else
        {
            IsNotAdEnabled = false;
        }



        appFlyerSetup();
    }
    void appFlyerSetup()
    {
        AppsFlyer.setAppID ("YOUR_APPSFLYER_APP_ID");
        AppsFlyer.init ("YOUR_APPSFLYER_DEV_KEY");
    }

    #region basic

    public void ShowBanner()
    {
        if (IsNotAdEnabled)
        {
            print("IsNotAdEnabled");
            return;
        }
       AdmobManager.Instance.BannerShow();
    }

    /// <summary>
    /// Hides the banner even when IsNotAdEnabled is false.
    /// </summary>
    public void HideBanner()
    {
        AdmobManager.Instance.BannerHide();
    }

    public void RetryAndInterstitialCheck()
    {
        missCount++;

        print(missCount + "回目のリトライ");

        // The fifth call makes missCount 5, shows the hint alert, requests an interstitial and
        // resets the count to 0. ShowInterstitial may still decline through its own checks.
        if (missCount > 4)
        {
            missCount = 0;

            HintManager.Instance.AlertWatchAd();
            ShowInterstitial();
        }
    }

    private bool isEnabledAdStage(string stageName)
    {
        // Compares against the exact names 1_1 to 1_5; any other name allows ads.
        if (stageName == "1_1" || stageName == "1_2" || stageName == "1_3" || stageName == "1_4" || stageName == "1_5")
        {
            //　esc用インタースティシャル出さないステージ
            return false;
        }
        else
        {
            return true;
        }
    }

    public void StageCleared()
    {

        print("クリア後のインタースティシャル");
        // Resetting here means retries are counted afresh after each clear.
        missCount = 0;

        ShowInterstitial();
    }



    #endregion



    #region reward

    public void ShowAdReward()
    {

        print("リワード いきます");

        //二重再生さけ
        if (IsAdShowing)
        {
            print("広告再生中につきキャンセル");
            return;
        }

        AdmobManager.Instance.RewardShow();
    }

    #endregion


    #region inter

    public void ShowInterstitial()
    {

        print("インター いきます");

        //二重再生さけ
        if (IsAdShowing)
        {
            print("広告再生中につきキャンセル");
            return;
        }

        if (SpriteSlicer2DDemoManager.Instance.StoreShowing)
        {
            print("購入中なんでインタースティシャルはださない");
            return;
        }

        // The stage name is read from the PlayerPrefs key preStageIndex and checked against the
        // no-ad list.
        var stageName = PlayerPrefs.GetString("preStageIndex");
        if (!isEnabledAdStage(stageName))
        {
            print("このステージは広告なし");
            return;
        }

        if (IsNotAdEnabled)
        {
            print("adが出ないデータです (課金済み)");
            return;
        }





        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            // With a ratio of 3, the request fires when interCount is 2, 5, 8 and so on, so the
            // first two calls show nothing and every third call does. The count rises only on
            // Japanese-language devices, and only for calls that passed the checks above.
            if(interCount % inJapanInterRatio == inJapanInterRatio - 1)
            {
                //admob 1/3回の確率で
                AdmobManager.Instance.InterstitialShow();
            }
            interCount++;
        }
        else
        {
            AdmobManager.Instance.InterstitialShow();

        }

    }

    /// <summary>
    /// Skips the stage list and the Japanese ratio but keeps the showing, store and purchase
    /// checks. It also tolerates a missing SpriteSlicer2DDemoManager instance.
    /// </summary>
    public void ShowInterstitial_Must()
    {

        print("インター いきます");

        //二重再生さけ
        if (IsAdShowing)
        {
            print("広告再生中につきキャンセル");
            return;
        }

        if (SpriteSlicer2DDemoManager.Instance && SpriteSlicer2DDemoManager.Instance.StoreShowing)
        {
            print("購入中なんでインタースティシャルはださない");
            return;
        }

        if (IsNotAdEnabled)
        {
            print("adが出ないデータです (課金済み)");
            return;
        }


        AdmobManager.Instance.InterstitialShow();

    }
    #endregion


    /// <summary>
    /// Called from AdmobManager.Update after a reward. It grants one hint, restores audio, starts
    /// the IsAdShowing timer and then reloads the active scene. The coroutine keeps running because
    /// this object survives the reload through DontDestroyOnLoad.
    /// </summary>
    public void RewardGive()
    {

        HintManager.Instance.GetHint(1);
        AdClosedListener();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void TrackingPurchases(string ID,int money)
    {
        IDictionary<string, string> eventParams = new Dictionary<string, string>();
        // Concatenating with string.Empty turns money into its decimal text, for example 120
        // becomes "120", and it is always labelled USD.
        eventParams.Add("amount", string.Empty + money);
        eventParams.Add("currency", "USD");

        string receipt_sig = "YOUR_RECEIPT_SIGNATURE_KEY";

        eventParams.Add("receipt_data", ID);
        eventParams.Add("receipt_data_signature", receipt_sig);

        AppLovin.TrackEvent("iap", eventParams);


    }

    public void AdClosedListener()
    {
        print("AdClosedListener");
        StartCoroutine(_adShowingFalse());

        // Audio comes back at once, while IsAdShowing stays true for one more second.
        AudioListener.volume = 1;
    }

    IEnumerator _adShowingFalse()
    {
        print("1秒待つ");
        // Uses real time, so the wait still ends while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(1.0f);
        print("1秒たったのでIsAdShowing = false");
        IsAdShowing = false;
    }


}
