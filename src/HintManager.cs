/*
 * Drives the hint and store menus of a level scene. Each panel snaps to a start marker, tweens to
 * an end marker on unscaled time, and tweens back on close, while a backdrop is toggled and the
 * slicing manager is flagged so play knows a menu is open. The hint count lives in PlayerPrefs
 * under "remainHint" with a default of 3; GetHint adds to it and passes the new total to the
 * slicing manager. One-time alerts are armed through PlayerPrefs flags and shown on the next
 * Start. A loading panel is shown before a rewarded ad is requested and stays up until
 * CloseLoadingPanel hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CompleteProject;

public class HintManager : MonoBehaviour
{
    //ヒントメニューに関わる変数
    [SerializeField]
    private GameObject startPosi;
    [SerializeField]
    private GameObject endPosi;
    [SerializeField]
    private GameObject hintMenu;
    [SerializeField]
    private GameObject hintMenuBackground;
    [SerializeField]
    private Button hintButton;

    //ストアメニューに関わる変数
    [SerializeField]
    private GameObject startPosi_Store;
    [SerializeField]
    private GameObject endPosi_Store;
    [SerializeField]
    private GameObject storeMenu;
    [SerializeField]
    private GameObject storeMenuBackground;
    [SerializeField]
    private GameObject errorObj;
    [SerializeField]
    private GameObject restoredObj;

    //広告に関するアラート
    [SerializeField]
    private GameObject alertWatchAd;
    [SerializeField]
    private GameObject alertRemoveAds;

    [SerializeField]
    private GameObject loadingPanel;

    /// <summary>
    /// Assigned in Awake, so a later instance replaces an earlier one as the shared reference.
    /// </summary>
    public static HintManager Instance;

    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start() //アラート表示の設定
    {   //リワード広告のアラート
        int overAlert = PlayerPrefs.GetInt("alertWatchAd", 0);
        // The flag is cleared as soon as the alert is shown, so each arming by AlertWatchAd shows
        // the alert only once.
        if (overAlert == 1)
        {
            alertWatchAd.SetActive(true);
            PlayerPrefs.SetInt("alertWatchAd", 0);
        }

        // The shine loop runs only when this object carries an Image.
        if (this.GetComponent<Image>())
            StartCoroutine(waitAndHintShine());

        //アドメニューのアラート表示
        string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName == "1_6")
        {
            int alert = PlayerPrefs.GetInt("watchedAlert_RemoveAds", 0);
            // The stored flag makes the remove-ads alert appear on the first visit to scene "1_6"
            // only.
            if (alert == 0)
            {
                PlayerPrefs.SetInt("watchedAlert_RemoveAds", 1);
                alertRemoveAds.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Endless loop that runs until the object is disabled or destroyed. It waits 20 real seconds,
    /// which still elapse while timeScale is 0, then plays 1 + 8 + 1 = 10 seconds of tweens, so
    /// each round ends before the next begins. The eight yoyo loops start at alpha 0, and an even
    /// loop count ends back at alpha 0. The last tween is needed to leave the image opaque.
    /// </summary>
    IEnumerator waitAndHintShine()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(20);
            var image = GetComponent<Image>();
            image.color = new Color(1, 1, 1, 1);
            DOTween.To(() => image.color, (x) => image.color = x, new Color(1, 1, 1, 0), 1).OnComplete(() =>
            {
                DOTween.To(() => image.color,
                (x) => image.color = x, new Color(1, 1, 1, 1), 1).SetLoops(8, LoopType.Yoyo).OnComplete(() =>
                {
                    DOTween.To(() => image.color, (x) => image.color = x, new Color(1, 1, 1, 1), 1);
                });

            });
        }
    }

    public void ShowAdReward()
    {
        if (loadingPanel)
        {
            loadingPanel.SetActive(true);
        }
        ApplovinManager.Instance.ShowAdReward();
    }

    public void GetHint(int num)
    {
        print(num + "ヒントゲット");
        // With no stored value, the count starts from 3.
        int hintAmount = PlayerPrefs.GetInt("remainHint", 3);
        hintAmount = hintAmount + num;

        PlayerPrefs.SetInt("remainHint", hintAmount);

        // The stored total changes even when no slicing manager is present; only the on-screen
        // count depends on it.
        if (SpriteSlicer2DDemoManager.Instance)
        {
            SpriteSlicer2DDemoManager.Instance.UpdateHint(hintAmount);
        }
    }

    public void ShowMenu()
    {
        SEManager.Instance.Cutter.Stop();
        SEManager.Instance.Slide.Play();

        // Disabling the hint button stops the menu from being opened again while it is out;
        // CloseMenu turns it back on.
        hintButton.enabled = false;
        SpriteSlicer2DDemoManager.Instance.MenuShowing = true;

        hintMenuBackground.SetActive(true);

        // Snapping to the start marker first makes every open animate along the same path, even if
        // a previous close did not finish.
        hintMenu.transform.position = startPosi.transform.position;
        hintMenu.transform.rotation = startPosi.transform.rotation;

        // SetUpdate(true) runs the tweens on unscaled time, so the panel still moves while the
        // game is paused.
        hintMenu.transform.DOMove(endPosi.transform.position, 0.3f).SetUpdate(true);
        hintMenu.transform.DORotate(endPosi.transform.rotation.eulerAngles, 0.3f).SetUpdate(true);
    }


    public void CloseMenu()
    {
        SEManager.Instance.Cutter.Stop();
        SEManager.Instance.Slide2.Play();

        hintButton.enabled = true;
        SpriteSlicer2DDemoManager.Instance.MenuShowing = false;

        hintMenu.transform.DOMove(startPosi.transform.position, 0.2f).SetUpdate(true);
        // The backdrop is hidden only when the 0.2 s rotation tween completes, so it stays visible
        // while the panel slides out.
        hintMenu.transform.DORotate(startPosi.transform.rotation.eulerAngles, 0.2f).SetUpdate(true).OnComplete(
            () =>
            {
                hintMenuBackground.SetActive(false);
            }
        );
    }

    /// <summary>
    /// Unlike ShowMenu, this leaves the hint button enabled and runs the purchaser's store setup on
    /// every open.
    /// </summary>
    public void ShowMenu_Store()
    {
        SEManager.Instance.Cutter.Stop();
        SEManager.Instance.Slide.Play();

        SpriteSlicer2DDemoManager.Instance.StoreShowing = true;
        CompleteProject.Purchaser.Instance.StoreSetup();
        storeMenuBackground.SetActive(true);

        storeMenu.transform.position = startPosi_Store.transform.position;
        storeMenu.transform.rotation = startPosi_Store.transform.rotation;

        storeMenu.transform.DOMove(endPosi_Store.transform.position, 0.3f).SetUpdate(true);
        storeMenu.transform.DORotate(endPosi_Store.transform.rotation.eulerAngles, 0.3f).SetUpdate(true);
    }

    public void CloseMenu_Store()
    {
        SEManager.Instance.Cutter.Stop();
        SEManager.Instance.Slide2.Play();

        SpriteSlicer2DDemoManager.Instance.StoreShowing = false;

        storeMenu.transform.DOMove(startPosi_Store.transform.position, 0.2f).SetUpdate(true);
        storeMenu.transform.DORotate(startPosi_Store.transform.rotation.eulerAngles, 0.2f).SetUpdate(true).OnComplete(
            () =>
            {
                storeMenuBackground.SetActive(false);
            }
        );
    }

    public void NetworkError()
    {
        errorObj.SetActive(true);
    }

    public void Restored()
    {
        restoredObj.SetActive(true);
    }

    public void AlertWatchAd()
    {
        int remainHint = PlayerPrefs.GetInt("remainHint", 3);
        // The flag is set only when no hints remain; the next Start of this manager shows the
        // alert and clears the flag.
        if (remainHint <= 0)
        {
            PlayerPrefs.SetInt("alertWatchAd", 1);
        }
    }

    public void CloseLoadingPanel()
    {
        if (loadingPanel)
        {
            loadingPanel.SetActive(false);
        }
    }
}
