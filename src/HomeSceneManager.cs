/*
 * Runs the level-select home screen. On start it stops the roll sound, shows a banner when the ad
 * manager exists, plays music track 0, and slides the level panel in from the side. The chosen
 * page is stored in PlayerPrefs "pageIndex" as 0 or a negative number, page n being -(n-1). That
 * index selects the button whose running count across LevelButtonsParent's rows equals -pageIndex.
 * Arrow keys and play buttons move the scroll content to the page and swap that button's sprite
 * after all the others are reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HomeSceneManager : MonoBehaviour
{
    [SerializeField]
    private GameObject levels;
    [SerializeField]
    private RectTransform canvasRect;
    [SerializeField]
    public GameObject LevelButtonsParent;
    [SerializeField]
    private PageScrollRect PSR;
    /// <summary>
    /// ResetAllLevelButtonSprite puts index 0 on every button and index 2 on the first button of
    /// the first row. Index 1 marks the selected button, so the array needs at least three sprites.
    /// </summary>
    public Sprite[] ButtonSprites;

    [SerializeField]
    private Text compPerText;

    [HideInInspector]
    public int ClearedStageCount;
    [HideInInspector]
    public int AllStageCount;

    public static HomeSceneManager Instance;
    private void Awake()
    {
        Instance = this;
        
    }

    // Start is called before the first frame update
    void Start()
    {
        SEManager.Instance.Roll.Stop();
        if (ApplovinManager.Instance)
        {
            ApplovinManager.Instance.ShowBanner();
        }
        

        MainSoundScript.Instance.Play(0);

        //レベル選択スライドイン
        float x = levels.transform.localPosition.x;

        // The panel is pushed one canvas width to the side, then tweened back to its saved local x
        // with an overshooting OutBack ease.
        levels.transform.Translate(canvasRect.rect.width, 0, 0);
        levels.transform.DOLocalMoveX(x, 1.0f).SetEase(Ease.OutBack);

        StartCoroutine(sound());
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            // A missing key reads as -1. The right arrow steps to the next page and is clamped at
            // -18, so pages run from 0 to -18 (19 pages); at -18, pressing right stays at -18.
            int pageIndex = PlayerPrefs.GetInt("pageIndex", -1);
            pageIndex--;
            if (pageIndex < -18)
            {
                pageIndex = -18;
            }
            MoveTargetPage(pageIndex);
            PlayerPrefs.SetInt("pageIndex", pageIndex);
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            int pageIndex = PlayerPrefs.GetInt("pageIndex", -1);
            // The left arrow steps back toward the first page and is clamped at 0.
            pageIndex++;
            if (pageIndex > 0)
            {
                pageIndex = 0;
            }
            MoveTargetPage(pageIndex);
            PlayerPrefs.SetInt("pageIndex", pageIndex);
        }
    }

    private IEnumerator sound()
    {
        // The slide sound waits 0.4 s into the 1 s slide-in.
        yield return new WaitForSeconds(0.4f);
        SEManager.Instance.Slide2.Play();
    }

    public void UpdateCompText()
    {
        // Shows a count such as "12/108"; both numbers must be set before this is called.
        compPerText.text = ClearedStageCount + "/" + AllStageCount;
    }

    public void ActiveAllLevelButtonSprite()
    {
        // With no default, a missing key gives 0, which selects the first button. Buttons are
        // counted row by row; for pageIndex -7, the eighth button is changed and the method
        // returns.
        int pageIndex = PlayerPrefs.GetInt("pageIndex");

        int buttonIndex = 0;
        foreach (Transform rows in LevelButtonsParent.transform)
        {
            foreach (Transform button in rows)
            {
                if (buttonIndex == -pageIndex)
                {
                    button.GetComponent<Image>().sprite = ButtonSprites[1];
                    button.transform.DOLocalRotate(new Vector3 (0,0,360), 0.2f, RotateMode.FastBeyond360);

                    return;
                }

                buttonIndex++;
            }
        }
    }

    public void ResetAllLevelButtonSprite()
    {
        foreach (Transform rows in LevelButtonsParent.transform)
        {
            foreach (Transform button in rows)
            {
                button.GetComponent<Image>().sprite = ButtonSprites[0];
            }
        }
        // After the reset, the first row's first button gets sprite 2, so there must be at least
        // one row holding one button.
        LevelButtonsParent.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = ButtonSprites[2];

    }

    /// <summary>
    /// The reset runs first, so only the target differs from the defaults. With isNormal true and
    /// the target being the first button, the sprite-2 mark is replaced with sprite 0.
    /// </summary>
    public void ChangeSprite(int pageIndex, bool isNormal)
    {
        ResetAllLevelButtonSprite();

        int buttonIndex = 0;
        foreach (Transform rows in LevelButtonsParent.transform)
        {
            foreach (Transform button in rows)
            {
                if (buttonIndex == -pageIndex)
                {
                    if (isNormal)
                    {
                        button.GetComponent<Image>().sprite = ButtonSprites[0];
                    }
                    else
                    {
                        button.GetComponent<Image>().sprite = ButtonSprites[1];
                        button.transform.DOLocalRotate(new Vector3(0, 0, 360), 0.2f, RotateMode.FastBeyond360);
                    }

                    return;
                }

                buttonIndex++;
            }
        }
    }

    //プレイボタンから呼び出す
    public void MoveTargetPageForButton(GameObject obj)
    {
        // The button's name must parse as an int and is read as a 1-based page number: a name of
        // "5" gives pageIndex -4. Any other name makes int.Parse throw.
        int pageIndex = -(int.Parse(obj.name) - 1);
        PlayerPrefs.SetInt("pageIndex", pageIndex);
        ChangeSprite(pageIndex, false);

        // Page 0 sits at x = -550, and each later page lies one pageWidth further left; with
        // pageWidth 1000 and pageIndex -4, x = -4550.
        float x = -550 + pageIndex * PSR.pageWidth;
        DOTween.To(() => PSR.content.anchoredPosition, (v) => PSR.content.anchoredPosition = v,  new Vector2(x, PSR.content.anchoredPosition.y), 0.2f);

        // Compares the target x with the content's x at the moment the tween is created. Plays
        // Slide when the target is to the right, otherwise Slide2.
        if (x > PSR.content.anchoredPosition.x)
        {
            SEManager.Instance.Slide.Play();
        }
        else
        {

            SEManager.Instance.Slide2.Play();
        }

    }

    /// <summary>
    /// Sets the position at once, with no tween and no sound; the arrow keys use this.
    /// </summary>
    public void MoveTargetPage(int pageIndex)
    {
        ChangeSprite(pageIndex, false);

        float x = -550 + pageIndex * PSR.pageWidth;
        PSR.content.anchoredPosition = new Vector2(x, PSR.content.anchoredPosition.y);
    }

}
