/*
 * Decides, each time the app comes back from the background, whether to show an interstitial ad
 * and the gift canvas. A resume is skipped while the store or an ad is showing. Other resumes are
 * counted, and the first counted one does nothing. After that, every third resume, or any resume
 * more than 90 seconds after the last show, triggers it. BackGift grants one hint.
 */
using UnityEngine;

public class AppStoping : MonoBehaviour
{
    /// <summary>
    /// Realtime of the last show. It is zero until the first show, so until then diff is the time
    /// since startup.
    /// </summary>
    float preTime;
    int backCount;
    // Start is called before the first frame update
    void Start()
    {
    	
    }

    public void SetNotification(string message , int delayTime , int badgeNumber = 1)
    {
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
        } else
        {
            print("バックグラウンド復帰時 インタースティシャルの確認");

            float diff = Time.realtimeSinceStartup - preTime;
            if (SpriteSlicer2DDemoManager.Instance && SpriteSlicer2DDemoManager.Instance.StoreShowing == true)
            {
                print("購入中でスルー");
                return;
            }
            
            if (ApplovinManager.Instance.IsAdShowing)
            {
                print("広告が再生中でスルー");
                return;
            }

            // Only resumes that pass the store and ad checks are counted.
            backCount++;
            print("backCount : " + backCount + "  diff : " + diff);
            // The counter is reset to 0 after each show, so the first resume after a show is also
            // skipped.
            if (backCount == 1
                )
            {
                print("最初ならなし");
                return;
            }

            // Example: count 2 with diff 120 shows; count 2 with diff 30 waits; count 3 shows
            // whatever diff is.
            if (backCount % 3 == 0 || diff > 90)
            {
                print("バックグラウンド復帰時 行きます");
                if(ApplovinManager.Instance)ApplovinManager.Instance.ShowInterstitial_Must();
                preTime = Time.realtimeSinceStartup;
                backCount = 0;

                var giftCanvas = this.transform.GetChild(1).gameObject;
                if (giftCanvas)
                {
                    giftCanvas.SetActive(true);
                }else
                {
                    print("giftCanvasがねえ！");
                }

            }
        }
    }

    public void BackGift()
    {
        if (HintManager.Instance)
        {
            HintManager.Instance.GetHint(1);
        }
        else
        {
            // Without HintManager the saved count is raised directly. It defaults to 3 when never
            // saved, so the first such gift stores 4.
            int remainHint = PlayerPrefs.GetInt("remainHint", 3);
            PlayerPrefs.SetInt("remainHint", remainHint + 1);
        }
    }
}
