/*
 * Runs the level-clear screen. On Start it shows the sprite of the object named ScreenImage and
 * slices sprites along the line between two marker cubes. It then tweens the resulting pieces
 * aside, and after that slides the screenshot panel in and sends analytics. ReverseAndLoadScene
 * plays the panel and pieces back and then goes to the next level, a retry or home. After level
 * 1_5 it may ask once for a review, except on Steam.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


using UnityEngine.Analytics;

public class Cleared : MonoBehaviour {

    /// <summary>
    /// Points to the most recent instance; Awake overwrites it.
    /// </summary>
    public static Cleared Instance;

    [SerializeField]
    GameObject testT;
    [SerializeField]
    GameObject testU;
    [SerializeField]
    Image scShoImage;
    [SerializeField]
    GameObject scSho;
    [SerializeField]
    Transform scShoEndPosi;
    [SerializeField]
    Transform scShoStartPosi;

    [SerializeField]
    GameObject cutStartCube;
    [SerializeField]
    GameObject cutEndCube;
    [SerializeField]
    GameObject cutStartUnder;

    [SerializeField]
    GameObject rateMe;

    GameObject screenImage_T;
    GameObject screenImage_U;



    /// <summary>
    /// Reused for each analytics event, so the key is overwritten rather than added.
    /// </summary>
    Dictionary<string, object> dict = new Dictionary<string, object>();


    private void Awake()
    {
        Instance = this;
    }



    // Use this for initialization
    void Start () {

        Time.timeScale = 1;
        cutImage();




    }


    /// <summary>
    /// Keyboard shortcuts for reset, next, back and home.
    /// </summary>
    void Update()
    {

        //DEBUG
        if (Input.GetKeyDown(KeyCode.Space))
        {
            SpriteSlicer2DDemoManager.Instance.ResetScene();
        }


        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            SpriteSlicer2DDemoManager.Instance.NextScene2();


        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            SpriteSlicer2DDemoManager.Instance.BackScene();

        }


        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            SpriteSlicer2DDemoManager.Instance.HomeScene();
        }
    }


    void cutImage()
    {
        MainSoundScript.Instance.Play(3);


        // Without ScreenImage, the method stops here: no slicing, no animation and no review
        // prompt.
        if (GameObject.Find("ScreenImage") != null)
        {
            scShoImage.sprite = GameObject.Find("ScreenImage").GetComponent<SpriteRenderer>().sprite;
        }
        else
        {


            return;
        }





        Vector2 cutStart = cutStartCube.transform.position;
        Vector2 cutEnd = cutEndCube.transform.position;

        if (SpriteSlicer2DDemoManager.Instance)
        {
            // Enables cutting before SliceAllSprites is called.
            SpriteSlicer2DDemoManager.Instance.isCutEnable = true;
        }


        SpriteSlicer2D.SliceAllSprites(cutStart, cutEnd);
        screenImage_T = GameObject.Find("ScreenImage1");
        screenImage_U = GameObject.Find("ScreenImage2");

        // The halves are found by name; if either is missing, nothing moves and scShoMove never
        // runs.
        if ((screenImage_U != null) && (screenImage_T != null))
        {
            SEManager.Instance.Bump.Stop();
            SEManager.Instance.BumpEnd.Play();


            screenImage_T.transform.DOMove(testT.transform.position, 0.4f).SetUpdate(true);
            screenImage_U.transform.DOMove(testU.transform.position, 0.4f).SetUpdate(true).OnComplete(scShoMove);


        }



        if (!LevelLockChecker.IsSteam)
        {
        if (LevelLockChecker.PreSceneName == "1_5")
            {
                int showedPleaseReview0 = PlayerPrefs.GetInt("showedPleaseReview0", 0);

            if (showedPleaseReview0 == 0)
            {
                // The flag is saved before the request, so the prompt appears at most once even if
                // the review fails.
                PlayerPrefs.SetInt("showedPleaseReview0", 1);
                if (ReviewManager.Instance.CanReviewInApp)
                {
                    ReviewManager.Instance.RequestReview();

                }
                else
                {
                    rateMe.SetActive(true);
                }
            }

            }


        }











    }



    void scShoMove()
    {
        scSho.transform.DOMove(scShoEndPosi.position, 0.5f);
        // Rotates along with the move; both tweens last 0.5 seconds.
        scSho.transform.DORotate(scShoEndPosi.rotation.eulerAngles, 0.5f).OnComplete(recStop);

        SendAnalytics();

    }

    void recStop()
    {
    }


    public void SendAnalytics()
    {
        // Groups levels in threes by world number: "4_2" gives world 4 and group 1, "12_3" gives
        // world 12 and group 4.
        string sceneName = LevelLockChecker.PreSceneName;

        try
        {

            // Names of other lengths send nothing.
            if (sceneName.Length == 3)
            {
                int worldNumber = int.Parse(sceneName.Substring(0, 1));


                dict["level_id_per_3"] = worldNumber / 3;
                UnityEngine.Analytics.Analytics.CustomEvent("LevelPer3", dict);
            }

            if (sceneName.Length == 4)
            {
                int worldNumber = int.Parse(sceneName.Substring(0, 2));


                dict["level_id_per_3"] = worldNumber / 3;
                UnityEngine.Analytics.Analytics.CustomEvent("LevelPer3", dict);
            }
        }
        catch
        {
            Debug.Log("error");
        }



    }




    /// <summary>
    /// index 0 counts the clear with the ad manager, unless in Cleared_Editor, and goes to the next
    /// level; 1 retries and 2 goes home. Other values only play the reverse animation.
    /// </summary>
    public void ReverseAndLoadScene(int index)
    {
        scSho.transform.DOMove(scShoStartPosi.position, 0.5f);
        scSho.transform.DORotate(scShoStartPosi.rotation.eulerAngles, 0.5f).OnComplete(() =>
        {
            if ((screenImage_U != null) && (screenImage_T != null))
            {
                screenImage_T.transform.DOMove(Vector2.zero, 1.5f);
                screenImage_U.transform.DOMove(Vector2.zero, 1.5f);
            }

            if(index == 0)
            {
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Cleared_Editor")
                {
                    ApplovinManager.Instance.StageCleared();
                }

                SpriteSlicer2DDemoManager.Instance.NextScene();
               
            }

            if(index == 1)
            {
                SpriteSlicer2DDemoManager.Instance.ResetScene();
            }

            if(index == 2)
            {
                SpriteSlicer2DDemoManager.Instance.HomeScene();
            }




        });


    }
}
