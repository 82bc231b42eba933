/*
 * Runs the two-ball bump for a level; Ball sits on the moving ball and watches the object named
 * Ball_B. Each Update, while the two are within 5 units and have not yet touched, cameraMove zooms
 * in on their midpoint and may slow time. Leaving that range restores the camera, time scale and
 * hints. The first collision with Ball_B clears the inEditor-independent state, tweens the camera
 * back and then calls clearMethod. clearMethod saves progress to PlayerPrefs and starts the
 * screenshot coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Ball : MonoBehaviour
{

    /// <summary>
    /// When true, recording, music and the zoom in Update are skipped, and clearMethod checks
    /// StageEdditorManager instead.
    /// </summary>
    [SerializeField]
    bool inEditor = false;

    /// <summary>
    /// Stays true until the first contact with Ball_B; Update and OnCollisionEnter2D do nothing
    /// once it is false.
    /// </summary>
    bool isFirst = true;
    /// <summary>
    /// True while the balls are outside the zoom range, so the roll sound and hint hiding fire once
    /// per entry into range.
    /// </summary>
    bool rollFirst = true;
    GameObject ball_B;
    Rigidbody2D ball_A_Rig;
    Rigidbody2D ball_B_Rig;

    /// <summary>
    /// Marks that a zoom is active, so leaving range resets the camera only once.
    /// </summary>
    bool isRolling;

    /// <summary>
    /// World-space area the camera may show; Start replaces this default with a rectangle built
    /// from the camera.
    /// </summary>
    Rect StageRect = new Rect(-19.5f, -35f, 39.0f, 70.0f);
    public Vector3 LowerLeft;
    public Vector3 UpperLeft;
    public Vector3 LowerRight;
    public Vector3 UpperRight;


    void Awake()
    {
        // Other scenes read this name, for example for analytics and review prompts, after this
        // one unloads.
        LevelLockChecker.PreSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    void Start()
    {
        // Recording and main music only run outside the stage editor.
        if (!inEditor)
        {
            if (Everyplay.IsSupported())
            {
                StartCoroutine(stopStartRecord());
            }


        MainSoundScript.Instance.Play(1);
            

        }

        // Undoes any slow motion left over from an earlier attempt; cameraMove changes both
        // values.
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        SEManager.Instance.Roll.Stop();



        Vector3 cameraBottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, -10f));
        print("cameraBottomLeft : " + cameraBottomLeft);

        float minX = cameraBottomLeft.x;
        float minY = cameraBottomLeft.y;
        // Builds a rectangle symmetric about the world origin: a bottom-left of (-19.5, -35) gives
        // x from -19.5 to 19.5 and y from -35 to 35.
        StageRect = new Rect(minX, minY, minX * -2, minY * -2);


        ball_B = GameObject.Find("Ball_B");

        if (ball_B)
        {
            ball_A_Rig = this.gameObject.GetComponent<Rigidbody2D>();
            ball_B_Rig = ball_B.GetComponent<Rigidbody2D>();
            print("Ball_B あった");

        }
        else
        {
            print("Ball_B なかった");
        }

    }

    void Update()
    {
        // The zoom applies only when Ball_B was found, no bump has happened yet, and the game is
        // not in the editor.
        if (ball_B && isFirst && !inEditor)
        {
            float dis = Vector2.Distance(transform.position, ball_B.transform.position);

            if (dis < 5)
            {

                float mag = ball_A_Rig.velocity.magnitude;
                // Takes the faster of the two balls, so slow motion starts when either one moves
                // fast.
                mag = Mathf.Max(mag,ball_B_Rig.velocity.magnitude);

                if (rollFirst)
                {
                    rollFirst = false;
                    isRolling = true;
                    SEManager.Instance.Roll.Play();
                    SpriteSlicer2DDemoManager.Instance.hintsTra.gameObject.SetActive(false);
                }
                cameraMove(dis, mag);
            }
            else
            {
                // Re-arms the entry actions for the next time the balls come close.
                rollFirst = true;


                if (isRolling)
                {
                    SEManager.Instance.Roll.Stop();

                    isRolling = false;
                    // Returns to the fixed full view that cameraMove zooms away from.
                    Camera.main.transform.position = new Vector3(0, 0, -10);
                    Camera.main.orthographicSize = 35;
                    Time.timeScale = 1;

                    SpriteSlicer2DDemoManager.Instance.hintsTra.gameObject.SetActive(true);

                }





            }


        }


    }




    /// <summary>
    /// Sets slow motion from the speed and zoom from the distance, then centres the camera between
    /// the balls. Both are kept inside StageRect.
    /// </summary>
    void cameraMove(float dis, float mag)
    {

        // Above speed 7, time runs at 5% speed. fixedDeltaTime drops tenfold with it, so physics
        // steps stay fine-grained in game time.
        if (mag > 7f)
        {
            Time.timeScale = 0.05f;
            Time.fixedDeltaTime = 0.002f;
        }
        else
        {
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
        }


        // Zoom shrinks as the balls near: dis 5 gives size 31, dis 1 gives 23, dis 0 gives 21.
        Camera.main.orthographicSize = 35f - (2f * (7f - dis));
        Vector3 point;
        point = Vector2.Lerp(transform.position, ball_B.transform.position, 0.5f);

        Vector3 posVec3 = new Vector3(point.x, point.y, -10f);


        float newPosX = 0f;
        float newPosY = 0f;
        float zDis = -10f;

        // The corners are read after the size change, so the half-width and half-height below
        // match the new zoom.
        Vector3 cameraBottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, zDis));
        Vector3 cameraTopRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, zDis));
        Vector3 cameraTopLeft = new Vector3(cameraBottomLeft.x, cameraTopRight.y, cameraBottomLeft.z);
        Vector3 cameraBottomRight = new Vector3(cameraTopRight.x, cameraBottomLeft.y, cameraTopRight.z);

        float cameraWidthAmount = Vector3.Distance(cameraBottomLeft, cameraBottomRight);
        float cameraHeightAmount = Vector3.Distance(cameraBottomLeft, cameraTopLeft);

        // Keeps the view edges inside StageRect. With a stage from -19.5 to 19.5 and a camera 24
        // wide, x is held between -7.5 and 7.5.
        newPosX = Mathf.Clamp(posVec3.x, StageRect.xMin + (cameraWidthAmount / 2), StageRect.xMax - (cameraWidthAmount / 2));
        newPosY = Mathf.Clamp(posVec3.y, StageRect.yMin + (cameraHeightAmount / 2), StageRect.yMax - (cameraHeightAmount / 2));

        Vector3 newPos = new Vector3(newPosX, newPosY, -10f);
        Camera.main.transform.position = newPos;





    }




    /// <summary>
    /// Stops any running recording, checking again each frame until it has ended, and then starts a
    /// fresh one for this attempt.
    /// </summary>
    IEnumerator stopStartRecord()
    {
        if (Everyplay.IsRecording())
        {
            while (true)
            {
                Everyplay.StopRecording();
                if (!Everyplay.IsRecording())
                {
                    break;
                }

                yield return null;
            }
        }

        Everyplay.StartRecording();
    }





    void OnCollisionEnter2D(Collision2D coll)
    {
        if (!isFirst) return;








        // Only the first contact with the object named Ball_B counts; isFirst is cleared at once
        // so later contacts are ignored.
        if (coll.gameObject.name == "Ball_B")
        {
            isFirst = false;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;

            if (!inEditor)
            {
                print("ズームもどして");
                float goBackSpeed = 0.02f;
                // SetUpdate(true) makes the 0.02-second tweens run on unscaled time, so they
                // finish even if slow motion was active.
                Camera.main.transform.DOMove(new Vector3(0, 0, -10), goBackSpeed).SetUpdate(true);
                // clearMethod runs only after the zoom-back tween completes.
                DOTween.To(() => Camera.main.orthographicSize, x => Camera.main.orthographicSize = x, 35, goBackSpeed).SetUpdate(true).OnComplete(clearMethod);
            }
            else
            {
                clearMethod();


            }
        }

    }


    void clearMethod()
    {
        if (inEditor)
        {
            // In the stage editor, clearing is skipped while it is loading back.
            if (StageEdditorManager.Instance.IsBackLoading)
            {
                return;
            }

        }

        PlayerPrefs.SetInt("cutRemain", SpriteSlicer2DDemoManager.Instance.possibleCount); //カット残機保存
        // Stores 2 under "status" plus the scene name, the same key pattern DebugManager writes
        // for every level.
        PlayerPrefs.SetInt("status" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, 2);
        PlayerPrefs.Save();






        //全ボタン押さないように
        SEManager.Instance.Roll.Stop();
        SEManager.Instance.Bump.Play();
        SpriteSlicer2DDemoManager.Instance.inputSupporter.SetActive(false);
        SpriteSlicer2DDemoManager.Instance.DelRestButton();
        SpriteSlicer2DDemoManager.Instance.IsBallBumped = true;
        goScreenCapture.InEditor = inEditor;
        // Hands the inEditor flag to the screenshot code before starting it.
        StartCoroutine(goScreenCapture.LoadScreenshot());

    }





    /// <summary>
    /// Returns the angle from p1 to p2 in degrees, from -180 to 180: (0,0) to (0,1) gives 90, and
    /// (0,0) to (-1,0) gives 180.
    /// </summary>
    public float GetAim(Vector2 p1, Vector2 p2)
    {
        // 返却用の値を格納する変数
        float kaku;

        // 底辺（sita）を求めます。
        // 右にずれるほど sita は増えます。
        float sita = p2.x - p1.x;  // 指の差を求める

        // 高さ（taka）を求めます。
        // 上にずれるほど taka は増えます。
        float taka = p2.y - p1.y;

        //Mathf.Atanが∠x（ラジアン）を返してきます。
        //タンジェント（TAN対辺（taka）/TAN底辺（sita））の値です。
        float arg = Mathf.Atan2(taka, sita);

        //「ラジアン * 57.29578」で、ディグリー（度）に変換する事ができます。
        kaku = arg * 57.29578f;

        // ∠xの角度を返却
        return kaku;
    }

    IEnumerator waitBump()
    {
        yield return new WaitForEndOfFrame();
    }



    void OnDrawGizmos()
    {
        // The four corners of StageRect, drawn in red as a closed outline at z 0.
        LowerLeft = new Vector3(StageRect.xMin, StageRect.yMax, 0);
        UpperLeft = new Vector3(StageRect.xMin, StageRect.yMin, 0);
        LowerRight = new Vector3(StageRect.xMax, StageRect.yMax, 0);
        UpperRight = new Vector3(StageRect.xMax, StageRect.yMin, 0);

        Gizmos.color = Color.red;
        Gizmos.DrawLine(LowerLeft, UpperLeft);
        Gizmos.DrawLine(UpperLeft, UpperRight);
        Gizmos.DrawLine(UpperRight, LowerRight);
        Gizmos.DrawLine(LowerRight, LowerLeft);
    }



}
