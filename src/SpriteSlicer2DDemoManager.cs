/*
 * Runs the cutting gameplay of a stage scene. Awake spawns the shared manager prefabs and saves
 * the scene's index and name. Start builds the button UI and the drag guide. Each frame, Update
 * turns a mouse press, drag and release into one line passed to SpriteSlicer2D.SliceAllSprites,
 * and a slice that hits anything counts as one cut from possibleCount. Navigation methods all read
 * the "nowIndex" saved in Awake. The hint methods spend the "remainHint" PlayerPrefs count at most
 * once per scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Rendering;
using System.Linq;

/// <summary>
/// Provided mainly to show how sprite slicing works. Note that the Slicer2D magic
/// is the SpriteSlicer2D.SliceAllSprites method. The rest of the code just handles
/// updating the UI
/// </summary>
public class SpriteSlicer2DDemoManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently woken manager wins; other scripts such as UnderEdge reach
    /// the manager through it.
    /// </summary>
    public static SpriteSlicer2DDemoManager Instance;

    /// <summary>
    /// When true, each frame's non-kinematic fragments get a FadeAndDestroy component right after
    /// slicing.
    /// </summary>
    public bool m_FadeFragments = false;

    private struct MousePosition
    {
        public Vector3 m_WorldPosition;
        public float m_Time;
    }

    
    /// <summary>
    /// SliceAllSprites fills this on a release and every Update ends by clearing it, so it only
    /// ever holds the current frame's slices.
    /// </summary>
    private List<SpriteSlicer2DSliceInfo> m_SlicedSpriteInfo = new List<SpriteSlicer2DSliceInfo>();

    public float m_MouseRecordInterval = 0.05f;
    public int m_MaxMousePositions = 5;

    /// <summary>
    /// Cuts left: PlusCount lowers it by one per successful cut and turns cutting off once it
    /// reaches zero or below; possibleText shows it.
    /// </summary>
    [SerializeField]
    public int possibleCount;
    /// <summary>
    /// Counts successful cuts; it is only ever increased.
    /// </summary>
    [HideInInspector]
    public int CutCount;

    GameObject restartButton;

    Transform possibleTextTra;
    Text possibleText;

    [HideInInspector]
    public GameObject Buttons;

    GameObject hintButton;
    public Transform hintsTra;
    [SerializeField]
    public GameObject inputSupporter;

    
    
    /// <summary>
    /// Marks stage-editor scenes: Awake deactivates the object, the x-range check applies, some
    /// buttons are hidden and the restart button is held back.
    /// </summary>
    [SerializeField]
    private bool inEditor;

    /// <summary>
    /// Cleared by PlusCount when no cuts remain and set again by ChangeRemainBefore; while false,
    /// each release shows the restart button and pulses the counter.
    /// </summary>
    public bool isCutEnable = true;
    /// <summary>
    /// Makes the start-scene step in PlusCount run for the first cut only.
    /// </summary>
    private bool isFirstCut = true;

    

    Transform startDot;
    Transform endDot;

    LineRenderer line;

    public bool isClearedScene;

    public bool IsStartScene;

    /// <summary>
    /// Set on every held frame and cleared on release; a release with no held frame before it is
    /// ignored.
    /// </summary>
    public bool OkDuration;

    [SerializeField]
    private bool isFirstScene;//一番最初の操作シーンのばあいtrue
    [SerializeField]
    private GameObject hand;//画面を隠すボタンをタップしてる間表示

    

    

    /// <summary>
    /// Press point and last dragged point; together they form the slice line given to
    /// SliceAllSprites.
    /// </summary>
    Vector3 cutStartVec = Vector3.zero;
    Vector3 cutEndVec = Vector3.zero;

    /// <summary>
    /// While true, every scene-navigation method returns without doing anything.
    /// </summary>
    public bool IsBallBumped;

    Text hintRemainText;//残りのヒントを表示するテキスト

    /// <summary>
    /// While true, Update stops right after the debug keys, so no cutting input is read.
    /// </summary>
    public bool MenuShowing;
    public bool StoreShowing;

    /// <summary>
    /// Set by infinityMode; hints are then shown without spending the remaining count.
    /// </summary>
    private bool isHintInfinity;

    public bool IsCantCutArea;
    



    /// <summary>
    /// The five prefabs are created before either early return, so editor scenes and cleared scenes
    /// get them too.
    /// </summary>
    void Awake()
    {
        Instance = this;

       
        GameObject applovinManagerPrefab = (GameObject)Resources.Load("Prefabs/ApplovinManager");
        Instantiate(applovinManagerPrefab);

        GameObject fadeManagerPrefab = (GameObject)Resources.Load("Prefabs/FadeManager");
        Instantiate(fadeManagerPrefab);

        GameObject bgmPrefab = (GameObject)Resources.Load("Prefabs/BGM");
        Instantiate(bgmPrefab);

        GameObject seManagerPrefab = (GameObject)Resources.Load("Prefabs/SEManager");
        Instantiate(seManagerPrefab);

        GameObject backCameraPrefab = (GameObject)Resources.Load("Prefabs/BackCamera");
        Instantiate(backCameraPrefab);



        // Deactivating the object here keeps Start and Update from running on stage-editor scenes.
        if (inEditor)
        {
            this.gameObject.SetActive(false);//ステージエディタ上では機能しないように
            return;
        }




        // A disabled component gets no Start or Update calls, so a cleared scene keeps the spawned
        // managers but no cutting.
        if (isClearedScene)
        {
            //これ以上アタッチされてるスクリプトが動かないようにしてる
            this.enabled = false;

            return;
        }

        // NextScene, NextScene2, BackScene and ResetScene all start from this saved index.
        PlayerPrefs.SetInt("nowIndex", SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.SetString("preStageIndex", SceneManager.GetActiveScene().name);

    }

    //指定された変数が始点・終点どちらの白丸を動かすか
    public void MoveWhiteDot(bool isStart, Vector3 position)
    {
        if (isStart)//falseなら終点
        {
            startDot.position = position;

        }
        else
        {
            endDot.position = position;
        }

    }

    public void DeleteWhiteDots()
    {
    }

    //マウスを使いきった時
    public void PlusCount()
    {
        isFirstScene = false;//これでボールの落ちるスピードを加速させる指示を出さないようにしてる
        Destroy(hand);

        // The cut sound plays for every successful cut, before any count changes.
        SEManager.Instance.Cut.Play();

        // Runs only on the start scene's first cut: it tells StartSceneManager and removes the
        // tutorial hand under Canvas.
        if (this.IsStartScene && isFirstCut)
        {
            print("StartFirstCut");
            isFirstCut = false;
            StartSceneManager.Instance.MoveCutStartUnder();
            Destroy(GameObject.Find("Canvas/Hand"));
        }


        CutCount += 1;

        possibleCount -= 1;
        UpdateText();

        // For example, possibleCount 1 becomes 0 here and cutting stops; a count already below
        // zero stays disabled.
        if (possibleCount <= 0)
        {

            isCutEnable = false;

        }
    }

    /// <summary>
    /// possibleText is unassigned until Start runs, so the null check keeps early calls from
    /// throwing.
    /// </summary>
    private void UpdateText()
    {
        if (possibleText != null)
        {
            possibleText.text = "" + possibleCount;
        }


    }

    /// <summary>
    /// Looks up Buttons children by fixed index, so the Buttons prefab must keep its child order.
    /// </summary>
    void Start()
    {

        GameObject buttonsPrefab = (GameObject)Resources.Load("Prefabs/Buttons");
        Buttons = Instantiate(buttonsPrefab,GameObject.Find("Canvas").transform);
        Buttons.transform.localScale=Vector2.one;
        Buttons.transform.localPosition=Vector2.zero;
        if(IsStartScene){
            Buttons.SetActive(false);
        }else{
            GameObject bg = (GameObject)Resources.Load("Prefabs/BackGround");
            Instantiate(bg);
        }
        
        // Child 0 is the cut counter, 4 the restart button, 5 the hint button and 6 the hint
        // container; children 1, 3 and 5 are hidden in the editor.
        possibleText = Buttons.transform.GetChild(0).GetComponent<Text>();
        possibleTextTra = Buttons.transform.GetChild(0);
        restartButton = Buttons.transform.GetChild(4).gameObject;
        hintButton = Buttons.transform.GetChild(5).gameObject;
        hintsTra=Buttons.transform.GetChild(6);
        // Defaults to 3 hints when nothing is saved; a value above 1000 means unlimited, and then
        // hintRemainText is left unassigned.
        int remainHint = PlayerPrefs.GetInt("remainHint",3);
        if(remainHint>1000){
            infinityMode();
        }else{
            hintRemainText = hintButton.transform.GetChild(0).GetComponent<Text>();
            hintRemainText.text = ""+remainHint;
        }
        
        if(inEditor){
            Buttons.transform.GetChild(1).gameObject.SetActive(false);
            Buttons.transform.GetChild(3).gameObject.SetActive(false);
            Buttons.transform.GetChild(5).gameObject.SetActive(false);//ヒントボタン表示しない
        }
        UpdateText();

        // Replaces the serialized prefab reference with a scene copy, so later SetActive calls act
        // on the copy; its children 0, 1 and 2 are the start dot, end dot and line.
        this.inputSupporter = Instantiate(inputSupporter);
        inputSupporter.SetActive(false);

        startDot = inputSupporter.transform.GetChild(0);
        endDot = inputSupporter.transform.GetChild(1);
        line = inputSupporter.transform.GetChild(2).GetComponent<LineRenderer>();


    }

    void Update()
    {
        //デバッグ中使うキーの入力処理
        if(!IsStartScene){
        if (Input.GetKeyDown("space"))
        {
            ResetScene();
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            NextScene2();
        }



        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            BackScene();
        }

       



        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
             HomeScene();
        }
        }

        // Returns before mouse handling and fragment processing while a menu is open.
        if(MenuShowing){
            return;
        }

        // This simple demo just uses a mouse to generate the input positions
        if (Input.GetMouseButtonDown(0))
        {
            //一度でもタッチしたらオフ
            if(isFirstScene){
                hand.SetActive(false);
            }

            // ScreenToWorldPoint keeps the camera's z, which is zeroed only in the valid branch
            // below.
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // In the editor, a press beyond x ±20 raises the alert and skips the guide, but the
            // press point is still stored so the release check can reject the cut.
            if (inEditor && isCantCutArea(mousePos.x))
            {
                cantCutAlert();
                cutStartVec = mousePos;
            }
            else
            {
                mousePos.z = 0;
                cutStartVec = mousePos;

                //一旦二つの点を始点に
                MoveWhiteDot(true, cutStartVec);
                // Both dots and both line ends start on the press point, so the guide begins with
                // zero length.
                MoveWhiteDot(false, cutStartVec);

                line.SetPosition(0, cutStartVec);
                line.SetPosition(1, cutStartVec);

                inputSupporter.SetActive(true);

                SEManager.Instance.Cutter.Play();
            }

        }
        else if (Input.GetMouseButton(0))
        {
            // Halves game speed while dragging; the release branch sets it back to 1.
            Time.timeScale = 0.5f;

            OkDuration = true;
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = 0;
            cutEndVec = mousePos;
            MoveWhiteDot(false, cutEndVec);

            line.SetPosition(1, cutEndVec);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if(isFirstScene){
            hand.SetActive(true);//一旦タッチを止めたら画面がカットできなくなる
            }
            //線を削除
            inputSupporter.SetActive(false);


            // A press released before any held frame returns here, before slicing and before any
            // speed reset, which is not needed because speed was never halved.
            if (!OkDuration)
            {
                return;
            }

            OkDuration = false;

            if (!isCutEnable)
            {
                if(!inEditor){
                restartButton.SetActive(true);
                }
                

                // Stretches the counter to 1.3×1.4, squashes it to 1.2×0.8, then restores it, 0.2
                // s per step and 0.6 s in total.
                Sequence sequenceScale = DOTween.Sequence();
                sequenceScale.Append(possibleTextTra.DOScale(new Vector3(1.3f, 1.4f), 0.2f));
                sequenceScale.Append(possibleTextTra.DOScale(new Vector3(1.2f, 0.8f), 0.2f));
                sequenceScale.Append(possibleTextTra.DOScale(Vector2.one, 0.2f));
            }

            // The same x-range check, applied to the press and the release point.
            Vector3 upPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Rejects the cut if either end lies outside x −20..20, for example a press at 5 and a
            // release at 21.
            if (inEditor && (isCantCutArea(cutStartVec.x) || isCantCutArea(upPos.x)))
            {
                // Skips the alert while the mistake sound is still playing, so repeated rejections
                // don't stack sounds.
                if(!SEManager.Instance.Mistake.isPlaying){
                    cantCutAlert();
                }
                
                
            }
            else
            {

                // This static method is the knife that cuts up the game objects.
                SpriteSlicer2D.SliceAllSprites(cutStartVec, cutEndVec, true, ref m_SlicedSpriteInfo);
                // Only a slice that actually split at least one sprite uses up a cut.
                if (m_SlicedSpriteInfo.Count > 0)
                {
                    PlusCount();
                }

                SEManager.Instance.Cutter.Stop();

            }

            // Restores normal speed after the held branch halved it.
            if (Time.timeScale != 1)
            {
                Time.timeScale = 1;
            }


        }




        // Moves each new fragment to z = −1, for example from (2, 3, 0) to (2, 3, −1).
        for (int i = 0; i < m_SlicedSpriteInfo.Count; ++i)
        {
            for (int j = 0; j < m_SlicedSpriteInfo[i].ChildObjects.Count; ++j)
            {
                Vector3 pos = m_SlicedSpriteInfo[i].ChildObjects[j].transform.position;
                pos.z = -1f;

                m_SlicedSpriteInfo[i].ChildObjects[j].transform.position = pos;
            }
        }

        if (m_FadeFragments)
        {
            for (int i = 0; i < m_SlicedSpriteInfo.Count; ++i)
            {
                for (int j = 0; j < m_SlicedSpriteInfo[i].ChildObjects.Count; ++j)
                {
                    // Expects each fragment to carry a Rigidbody2D; kinematic fragments stay
                    // instead of fading.
                    if (!m_SlicedSpriteInfo[i].ChildObjects[j].GetComponent<Rigidbody2D>().isKinematic)
                        m_SlicedSpriteInfo[i].ChildObjects[j].AddComponent<FadeAndDestroy>();
                }
            }
        }

        // Emptying the list keeps the same fragments from being handled again next frame.
        m_SlicedSpriteInfo.Clear();

    }//update

    /// <summary>
    /// Plays the mistake sound and also tells the stage editor when its manager exists.
    /// </summary>
    private void cantCutAlert(){
        SEManager.Instance.Mistake.Play();
        if(StageEdditorManager.Instance){
            StageEdditorManager.Instance.CantCutAlert();
        }

    }

    /// <summary>
    /// The bounds are exclusive: x = 20 is allowed, while 20.5 or −20.5 is rejected.
    /// </summary>
    private bool isCantCutArea(float x){
        
        return x<-20f || 20f<x;
    }

    

    /// <summary>
    /// Wraps past the last build scene: with 10 scenes, index 9 goes to 0. The load goes through
    /// FadeManager.
    /// </summary>
    public void NextScene()
    {
        if (this.IsBallBumped)
        {
            return;
        }

        SEManager.Instance.Cutter.Stop();
        SEManager.Instance.Button.Play();

        int nowIndex = PlayerPrefs.GetInt("nowIndex");
        if (nowIndex + 1 >= SceneManager.sceneCountInBuildSettings)
        {
            nowIndex = 0;
        }
        else
        {
            nowIndex += 1;
        }

        FadeManager.Instance.LoadLevel(nowIndex);
    }

    /// <summary>
    /// Uses the same wrap as NextScene but loads directly with no fade; the right-arrow key calls
    /// it.
    /// </summary>
    public void NextScene2()
    {
        if (this.IsBallBumped)
        {
            return;
        }

        SEManager.Instance.Cutter.Stop();
        SEManager.Instance.Button.Play();

        int nowIndex = PlayerPrefs.GetInt("nowIndex");
        if (nowIndex + 1 >= SceneManager.sceneCountInBuildSettings)
        {
            nowIndex = 0;
        }
        else
        {
            nowIndex += 1;
        }

        SceneManager.LoadScene(nowIndex);
    }

    

    /// <summary>
    /// Refuses at saved index 3; otherwise it loads the previous index directly, for example 5 goes
    /// to 4.
    /// </summary>
    public void BackScene()
    {
        if (this.IsBallBumped)
        {
            return;
        }

        SEManager.Instance.Cutter.Stop();
        SEManager.Instance.Button.Play();

        int nowIndex = PlayerPrefs.GetInt("nowIndex");
        if (nowIndex == 3)
        {
            print("このシーンでは戻れない");
            return;
        }
        nowIndex -= 1;

        SceneManager.LoadScene(nowIndex);
    }

    /// <summary>
    /// Reloads the saved index with a fade at normal speed; when sped up, it restores timeScale 1
    /// and fixedDeltaTime 0.02 and loads without a fade.
    /// </summary>
    public void ResetScene()
    {
        if (this.IsBallBumped)
        {
            return;
        }

        //デバッグボタンのみ
        SEManager.Instance.Cutter.Stop();
        SEManager.Instance.Button.Play();
        int nowIndex = PlayerPrefs.GetInt("nowIndex");
        if (Time.timeScale == 1)
        {
            FadeManager.Instance.LoadLevel(nowIndex);
        }
        else
        {//スピードアップしてるときにリセットしたときは
         //、処理を軽くするためにフェードアウトはしない
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            SceneManager.LoadScene(nowIndex);

        }






    }

    /// <summary>
    /// Returns to the scene named "Home" with the same speed-dependent choice between fading and
    /// loading directly as ResetScene.
    /// </summary>
    public void HomeScene()
    {
        if (this.IsBallBumped)
        {
            return;
        }


        SEManager.Instance.Cutter.Stop();
        SEManager.Instance.Button.Play();




        //リセットボタン同様
        if (Time.timeScale == 1)
        {
            FadeManager.Instance.LoadLevel("Home");
        }
        else
        {
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            SceneManager.LoadScene("Home");
        }


    }



    /// <summary>
    /// UnderEdge calls this when a ball falls through; it is not shown in the editor.
    /// </summary>
    public void PawnRestButton()
    {
        if(!inEditor){
             restartButton.SetActive(true);
        }
       
    }

    /// <summary>
    /// Checks for null because restartButton is only assigned in Start.
    /// </summary>
    public void DelRestButton()
    {
        if (restartButton)
        {
            restartButton.SetActive(false);
        }
    }

    /// <summary>
    /// Hints are free in infinity mode or in a scene already paid for; otherwise one is spent, and
    /// with none left the hint menu opens.
    /// </summary>
    public void HintButton()
    {
        //シーンごとにフラグは保存して一時消去してもまた選択できるようにしておく
        //ヒントギフトが一つのステージに一度だけ使えるものをヒント残り回数から消費してる
        if(isHintInfinity){
            showHint();
            return;

        }

        // The flag key is "haveHint" plus the scene name, and 1 means this scene's hint was
        // already paid for.
        int selectedHintOfTheScene = PlayerPrefs.GetInt("haveHint" + SceneManager.GetActiveScene().name);
        if (selectedHintOfTheScene == 1)
        {
            //ギフトを使わない状態で表示する
            showHint();

        }
        else
        {
            // For example, 3 hints become 2: the value is saved, the text updated, the hint shown
            // and the scene flagged so later presses cost nothing.
            int remainHint = PlayerPrefs.GetInt("remainHint",3);
            if (remainHint > 0)
            {
                remainHint -= 1;

                PlayerPrefs.SetInt("remainHint", remainHint);
                hintRemainText.text = "" + remainHint;

                showHint();


                PlayerPrefs.SetInt("haveHint" + SceneManager.GetActiveScene().name, 1);


            }
            else
            {

                HintManager.Instance.ShowMenu();


            }
        }

    }

    /// <summary>
    /// Activates every child of hintsTra whose name equals the active scene's name.
    /// </summary>
    private void showHint()
    {
        print("ヒント表示する");
        SEManager.Instance.Cutter.Stop();
        SEManager.Instance.ShowHint.Play();
        //該当フォルダからSceneNameの同じオブジェクトを呼び出して
        foreach(Transform child in hintsTra){
            if(child.name == SceneManager.GetActiveScene().name){
                child.gameObject.SetActive(true);
            }
        }
        
    }

    /// <summary>
    /// Does nothing unless Start assigned hintRemainText; a count above 1000 switches to infinity
    /// mode.
    /// </summary>
    public void UpdateHint(int remainHint)
    {
        if(hintRemainText)
        {
             hintRemainText.text = ""+remainHint;
            if(remainHint > 1000)   
            {
                //無限モード
                infinityMode();
            }
        }
       
        
    }

    /// <summary>
    /// Hides the hint button's count text (child 0) and shows child 1 instead.
    /// </summary>
    private void infinityMode()
    {
        isHintInfinity = true;
        hintButton.transform.GetChild(0).gameObject.SetActive(false);
        hintButton.transform.GetChild(1).gameObject.SetActive(true);
    }

    

    //シーン遷移せずに切るシーン
    public void ChangeRemain(int remainCut)
    {
        // Stores the count in UserStageManager so ChangeRemainBefore can restore it; isCutEnable
        // is left unchanged here.
        UserStageManager.Instance.CurrentPossibleCut = remainCut;
        possibleCount = remainCut;
        UpdateText();

    }

    //シーン遷移せずに切るシーンでリセットボタンが押されたときに、直前の状態に戻す
    public void ChangeRemainBefore()
    {
        // Re-enables cutting only if the restored count is above zero: 2 enables it, 0 keeps it
        // off.
        possibleCount = UserStageManager.Instance.CurrentPossibleCut;
        if (possibleCount > 0)
        {
            isCutEnable = true;
        }
        else
        {
            isCutEnable = false;
        }
        UpdateText();
    }

    
}
