/*
 * Runs the stage editor scene. It builds a stage's parts from a stored list of number rows and
 * lets the user pick, drag, rotate and scale them with the mouse or with touches. It also switches
 * between editing and a physics test play. A press picks the part with the highest sorting order
 * under the point; that part becomes both selectedObj, cleared on release, and preSelectedObj,
 * which the weight and layer controls act on. StartStage writes the current parts back into
 * UserStageManager as rows before any physics runs, and StopStage and RetryStage destroy the parts
 * and rebuild them from that saved list. The shape index of a part chooses its prefab and its
 * parent group, and that group decides how the part is switched on for play.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using DG.Tweening;

public class StageEdditorManager : MonoBehaviour {

    #region (((((変数たち)))))
    /// <summary>
    /// Assigned in Awake, so other scripts can reach the editor only once its object has woken.
    /// </summary>
    public static StageEdditorManager Instance;

    /// <summary>
    /// Parent of the part groups; every child of every child is treated as one part when saving,
    /// deleting and counting against the part limit.
    /// </summary>
    [SerializeField]
    private Transform inGameObjectsTra;
    /// <summary>
    /// Holds rods, uncuttable rods, cubes and specials (shape index 10 and up), as placed by
    /// instantiateShapeOf.
    /// </summary>
    [SerializeField]
    private Transform physicsObjectsTra;
    /// <summary>
    /// Holds axes (shape index 0 to 9).
    /// </summary>
    [SerializeField]
    private Transform axesTra;
    /// <summary>
    /// Holds balls (shape index -1 and -2); parts under it are left out of layer changes.
    /// </summary>
    [SerializeField]
    private Transform ballsTra;

    //各UIObject
    [SerializeField]
    private GameObject[] Balls;

    [SerializeField]
    private GameObject[] Axes;

    /// <summary>
    /// Rods, Rods_Cant, Cubes and Specials are indexed by shape index modulo 10 within their tens
    /// range.
    /// </summary>
    [SerializeField]
    private GameObject[] Rods;

    [SerializeField]
    private GameObject[] Rods_Cant;

    [SerializeField]
    private GameObject[] Cubes;

    [SerializeField]
    private GameObject[] Specials;

    //ゲーム編集中の時にあるObj
    [SerializeField]
    private GameObject InEditUI;

    [SerializeField]
    private GameObject DemoManagerObj;

    //UnderMenu
    [SerializeField]
    private GameObject[] PartsCategory;

    [SerializeField]
    private Image[] PartsCategoryButtons;

    [SerializeField]
    private GameObject weightUI;
    [SerializeField]
    private GameObject[] WeightUIPositions;
    [SerializeField]
    private Image weightUIButton;

    [SerializeField]
    private GameObject trashBox;

    [SerializeField]
    private GameObject underMenu;
    [SerializeField]
    private GameObject topMenu;

    [SerializeField]
    private InputField titleInputField;
    [SerializeField]
    private Text titleInputFieldPlaceholder;

    [SerializeField]
    private GameObject saveCheck;

    [SerializeField]
    private GameObject idButton;
    [SerializeField]
    private Text idText;

    [SerializeField]
    private GameObject playStartButton;
    [SerializeField]
    private GameObject playStopButton;
    [SerializeField]
    private GameObject layerChangeButton;

    [SerializeField]
    private GameObject FavoUI;
    [SerializeField]
    private GameObject shareButton;

    [SerializeField]
    private GameObject remainButton;
    [SerializeField]
    private GameObject quitButton;

    [SerializeField]
    private GameObject panel_CantAdd;

    [SerializeField]
    private GameObject selectMark;

    [SerializeField]
    private GameObject activatePanel;

    /// <summary>
    /// Images darkened briefly by CantCutAlert.
    /// </summary>
    [SerializeField]
    private Image[] CantCutArias;

    //オブジェクト関係
    private GameObject selectedObj;
    /// <summary>
    /// Last part picked or created; unlike selectedObj it outlives the release, so the weight and
    /// layer controls can still edit it. StartStage clears it.
    /// </summary>
    private GameObject preSelectedObj;

    //回転最初の回転角
    private float originalRotationZ;

    //2本指ので最初の角
    private float originalDir;

    //2本指のの距離
    private float originalDisOfFins;

    private Vector3 screenToWorldPointPosition;

    /// <summary>
    /// Offset from the pointer to the part's centre at pick time, kept during the drag so the part
    /// does not jump its centre onto the pointer.
    /// </summary>
    private Vector2 gapToCenter = Vector2.zero;
    private Vector3 originalScale = Vector3.one;
    /// <summary>
    /// Scale change per pixel of change in finger distance: spreading the fingers 100 px further
    /// apart gives 1 + 100 × 0.003 = 1.3 times the starting scale.
    /// </summary>
    private float scaleUpRatio = 0.003f;
    /// <summary>
    /// Sorting order for the next new part; SetObjs raises it above every loaded order, so new
    /// parts draw on top and win the pick in hitCheck.
    /// </summary>
    private int currentSortingOrder;

    /// <summary>
    /// When set, the next release of a held part also reopens the menus, and the flag is cleared.
    /// </summary>
    public bool IsFirstTapByGene;

    /// <summary>
    /// Set when leaving a published stage, so further back presses do nothing.
    /// </summary>
    public bool IsBackLoading;
    /// <summary>
    /// Whether the weight panel sits at its open position; flipped only by SwitchWeightUIPosition.
    /// </summary>
    private bool weightUIOpen;


    #endregion

    #region (((((基本)))))
    void Awake()
    {
        Instance = this;
    }

    void Start () {
        ApplovinManager.Instance.HideBanner();
        MainSoundScript.Instance.Play(2);
        // Parts are built first, then the title and remaining count are shown.
        SetObjs(UserStageManager.Instance.CurrentStageInfoList);
        SetTitle(UserStageManager.Instance.CurrentStageTitle);
        RemainChanger.Instance.ChangeRemain( UserStageManager.Instance.CurrentPossibleCut);


        // A published stage hides the editing buttons and starts play at once; StartStage then
        // shows activatePanel instead of activating the parts, and the play count is increased.
        if (UserStageManager.Instance.CurrentIsReleased)
        {
            playStartButton.SetActive(false);
            layerChangeButton.SetActive(false);
            StartStage();

            idButton.SetActive(true);
            idText.text = "ID : " + UserStageManager.Instance.CurrentStageID;
            FavoUI.SetActive(true);
            FavoriteManager.Instance.SetFavo();
            shareButton.SetActive(true);
            StageDataSaveSystem.AddCount("Count_Played", 1);

            MainSoundScript.Instance.Play(1);
        }
    }
	
	// Update is called once per frame
	void Update () {
        hitCheck();
	}
    #endregion

    #region (((((ボールのHitCheck)))))

    /// <summary>
    /// Per-frame pointer handling: the press frame picks a part, frames while held move it through
    /// objMove, and the release frame drops it.
    /// </summary>
    private void hitCheck()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // This single test only decides whether anything is under the point at all; a press on
            // empty space reopens the menus.
            Collider2D col = Physics2D.OverlapPoint(pos);

            if (col)
            {
                

                // A short upward ray is used to collect every collider near the tap point, not
                // only the first one; of those, only the ones under the tap point are kept.
                RaycastHit2D[] hitObjs =  Physics2D.RaycastAll(pos, Vector2.up, 1.0f);
                print("HitObjects.Length : " + hitObjs.Length);

                // A default hit has no collider and so tests false below, which is the case when
                // no collider passes the filters.
                RaycastHit2D topHit = new RaycastHit2D();
                // Starting at -1 means only sprites with a sorting order of 0 or more can be
                // picked.
                int currentOrder = -1;

                foreach (RaycastHit2D hit in hitObjs)
                {
                    SpriteRenderer hitSR = hit.collider.gameObject.GetComponent<SpriteRenderer>();
                    if (!hitSR || !hit.collider.OverlapPoint(pos))
                    {
                        continue;
                    }

                    if (hitSR.gameObject.name == "no_raycast")
                    {
                        continue;
                    }


                    // The highest sorting order wins; on a tie the earlier hit is kept.
                    int hitOrder = hitSR.sortingOrder;
                    if (hitOrder > currentOrder)
                    {
                        topHit = hit;
                        currentOrder = hitOrder;
                    }
                }

                if (topHit)
                {
                    selectedObj = topHit.collider.gameObject;


                    // Menus slide out of the way while a part is held.
                    SwitchUnderMenuPosition(false);


                    setPreSelectObj(selectedObj);

                    // Taken in the same frame as the pick, so the first objMove frame leaves the
                    // part where it was.
                    gapToCenter = (Vector2)selectedObj.transform.position - (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
                }
           
            }else
            {
                SwitchUnderMenuPosition(true);
            }
            
            
        }
        else if (Input.GetMouseButton(0))
        {
            objMove();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (selectedObj)
            {
                // Dropping a part with its centre below y = -28 destroys it, except an object
                // named "Trash".
                if (selectedObj.transform.position.y < -28 && selectedObj.name != "Trash")
                {
                    Destroy(selectedObj);
                }
                selectedObj = null;

                if (IsFirstTapByGene)
                {
                    IsFirstTapByGene = false;
                    SwitchUnderMenuPosition(true);
                }
            }
        }

    }
    #endregion

    #region (((((WeightManager&LayerManager)))))
    /// <summary>
    /// Pushes the part's weight and layer to WeightManager and LayerManager so their controls show
    /// its values; a part without ObjInfo leaves them as they were.
    /// </summary>
    void setPreSelectObj(GameObject obj)
    {
        preSelectedObj = obj;
        ObjInfo objInfo = preSelectedObj.GetComponent<ObjInfo>();

        if (objInfo)
        {
            int weight = objInfo.Weight;
            WeightManager.Instance.UpdateWeight(weight);

            int layer = objInfo.LayerIndex;
            LayerManager.Instance.UpdateLayer(layer);
        }
        
    }

    /// <summary>
    /// Only stored on ObjInfo; ActivateStageObjs turns it into rigidbody mass when play starts.
    /// </summary>
    public void ChangeWeight(int weight)
    {
        if (preSelectedObj && preSelectedObj.GetComponent<ObjInfo>())
        {
            preSelectedObj.GetComponent<ObjInfo>().Weight = weight;
        }
    }

    /// <summary>
    /// False when nothing is picked, for balls, and for parts carrying OffKineScript.
    /// </summary>
    public bool CanChangeLayer()
    {
        if (!preSelectedObj)
        {
            return false;
        }

        if (preSelectedObj.transform.parent == ballsTra)
        {
            return false;
        }

        if (preSelectedObj.GetComponent<OffKineScript>())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The index is stored even for balls, but balls keep their colour and physics layer.
    /// </summary>
    public void ChangeLayerIndex(int index)
    {
        if (preSelectedObj && preSelectedObj.GetComponent<ObjInfo>())
        {
            preSelectedObj.GetComponent<ObjInfo>().LayerIndex = index;

            if (preSelectedObj.transform.parent == ballsTra)
            {
                return;
            }


            // Index 2 greys the sprite and moves it to layer 10; any other index makes it white on
            // layer 9.
            if (index == 2)
            {
                preSelectedObj.GetComponent<SpriteRenderer>().color = new Color(0.65f, 0.65f, 0.65f);
                preSelectedObj.layer = 10;
            }else
            {
                preSelectedObj.GetComponent<SpriteRenderer>().color = Color.white;
                preSelectedObj.layer = 9;
            }
        }
    }
    #endregion

    #region (((((オブジェクトの移動回転処理)))))
    /// <summary>
    /// In the editor the pointer drags and the arrow keys rotate or scale; on a device one finger
    /// drags and a second finger rotates and pinch-scales.
    /// </summary>
    private void objMove()
    {
        if (selectedObj == null)
        {
            return;
        }

        if (Application.isEditor)
        {
            Vector3 mousePoint = Input.mousePosition;
            mousePoint.z = 0.0f;
            screenToWorldPointPosition = Camera.main.ScreenToWorldPoint(mousePoint);
           
            Vector2 newCenter = new Vector2(screenToWorldPointPosition.x , screenToWorldPointPosition.y) + gapToCenter;

            selectedObj.transform.position = newCenter;

            // Only the first held key in this order acts each frame: 4 degrees of rotation or 0.2
            // of scale per frame.
            if (Input.GetKey("right"))
            {
                selectedObj.transform.Rotate(0, 0, -4);
            }else if (Input.GetKey("left"))
            {
                selectedObj.transform.Rotate(0, 0, 4);
            }else if (Input.GetKey("up"))
            {
                Vector3 localScale = selectedObj.transform.localScale;
                selectedObj.transform.localScale = new Vector3(localScale.x + 0.2f, localScale.y + 0.2f, 1);
            }else if (Input.GetKey("down"))
            {
                Vector3 localScale = selectedObj.transform.localScale;
                // Shrinking stops once the part reaches its minimum from canChangeScaleSmall.
                if (canChangeScaleSmall(selectedObj))
                {
                    selectedObj.transform.localScale = new Vector3(localScale.x - 0.2f, localScale.y - 0.2f, 1);
                }
            }
            
        }else
        {
            //1本指の場合　移動
            if (Input.touchCount < 1)
            {
                return;
            }

            Touch touch1 = Input.GetTouch(0);

            Vector2 fingerPosition = touch1.position;

            // The one-finger drag applies only on frames where the first touch actually moved.
            if (touch1.phase == TouchPhase.Moved)
            {
                Vector3 touchPoint = touch1.position;
                touchPoint.z = 0.0f;
                screenToWorldPointPosition = Camera.main.ScreenToWorldPoint(touchPoint);

                Vector2 newCenter = new Vector2(screenToWorldPointPosition.x, screenToWorldPointPosition.y) + gapToCenter;

                selectedObj.transform.position = newCenter;
            }
            
            //2本指の場合 回転・拡大縮小
            if ( Input.touchCount < 2)
            {
                return;
            }

            Touch touch2 = Input.GetTouch(1);
            Vector2 fingerPosition2 = touch2.position;

            // Angle in degrees of the line from the first finger to the second.
            float dir = getDirection(fingerPosition, fingerPosition2);

            float distanceOfFingers = Vector2.Distance(fingerPosition, fingerPosition2);

            // Changes are applied relative to the state captured when the second finger went down:
            // if that line starts at 30° and turns to 75°, the part ends up 45° past its starting
            // rotation.
            if (touch2.phase == TouchPhase.Began)
            {
                originalDir = dir;
                originalRotationZ = selectedObj.transform.rotation.eulerAngles.z;
                originalDisOfFins = distanceOfFingers;
                originalScale = selectedObj.transform.localScale;
            }
            else if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
            {
                //回転
                selectedObj.transform.rotation = Quaternion.Euler(0f, 0f, originalRotationZ + (dir - originalDir));

                //拡大縮小
                float span = distanceOfFingers - originalDisOfFins;

                // canChangeScale only requires ObjInfo, so parts without it never rotate-scale
                // here, though they still rotate.
                if (canChangeScale(selectedObj))
                {

                    // At or below the minimum, only a spread (span > 0) may change the scale, so
                    // the part can grow back but not shrink further.
                    if (canChangeScaleSmall(selectedObj))
                    {
                        selectedObj.transform.localScale = originalScale * (1 + span * scaleUpRatio);
                    }
                    else if (span > 0)
                    {
                        selectedObj.transform.localScale = originalScale * (1 + span * scaleUpRatio);
                    }

                }

            }

        }

    }

    /// <summary>
    /// True for any part with ObjInfo.
    /// </summary>
    private bool canChangeScale(GameObject obj)
    {
        ObjInfo objInfo = obj.GetComponent<ObjInfo>();

        if (!objInfo)
        {
            return false;
        }


        return true;
    }

    /// <summary>
    /// Minimum sizes: shapes 0 and 1 need y above 0.8, balls need y above 1.4, and everything else
    /// needs both x and y above 0.5. Without ObjInfo it returns false.
    /// </summary>
    private bool canChangeScaleSmall(GameObject obj)
    {
        ObjInfo objInfo = obj.GetComponent<ObjInfo>();

        if (!objInfo)
        {
            return false;
        }

        if (objInfo.ShapeIndex == 0 || objInfo.ShapeIndex == 1)
        {
            return obj.transform.localScale.y > 0.8f;
        }else if (objInfo.ShapeIndex == -1 || objInfo.ShapeIndex == -2)
        {
            return obj.transform.localScale.y > 1.4f;
        }else
        {
            return obj.transform.localScale.x > 0.5f && obj.transform.localScale.y > 0.5f;
        }
        
    }

    //画像の角度をとって戻す
    float getDirection(Vector2 p1, Vector2 p2)
    {
        // Atan2 gives -180 to 180 degrees; for example p1 (0,0) and p2 (1,1) give 45.
        float dx = p2.x - p1.x;
        float dy = p2.y - p1.y;

        float rad = Mathf.Atan2(dy, dx);

        return rad * Mathf.Rad2Deg;
    }
    #endregion

    #region (((((Obj生成)))))
    /// <summary>
    /// Used by the parts menu: it respects the part limit, places the new part at the origin and
    /// draws it on top.
    /// </summary>
    public void InstantiateObj(int index)
    {
        if (!IsEnableAddObj())
        {
            return;
        }

        selectedObj = instantiateShapeOf(index);

        setPreSelectObj(selectedObj);

        selectedObj.transform.position = Vector3.zero;
        selectedObj.GetComponent<SpriteRenderer>().sortingOrder = currentSortingOrder;
        currentSortingOrder++;
    }

    /// <summary>
    /// Places the part at posi and, unlike the other overload, skips the part-limit check.
    /// </summary>
    public void InstantiateObj(int index, Vector3 posi)
    {
        selectedObj = instantiateShapeOf(index);
        setPreSelectObj(selectedObj);
        selectedObj.transform.position = posi;
        selectedObj.GetComponent<SpriteRenderer>().sortingOrder = currentSortingOrder;
        currentSortingOrder++;
    }
    #endregion

    #region (((((ステージ開始・停止・再開)))))
    //プレイ開始
    public void StartStage()
    {
        //ごみ箱はtrueになるまでクリック判定ならないように
        trashBox.GetComponent<TrashManager>().IsTrashEnable = false;
        trashBox.SetActive(false);

        preSelectedObj = null;
        SwitchUnderMenuPosition(false);
        if (Everyplay.IsSupported())
        {
            Everyplay.StartRecording();
        }

        ApplovinManager.Instance.ShowBanner();


        if(!UserStageManager.Instance.CurrentIsReleased)
        {
            playStartButton.SetActive(false);
            playStopButton.SetActive(true);
            layerChangeButton.SetActive(false);
            shareButton.SetActive(true);
            quitButton.SetActive(false);
        }
  

        remainButton.SetActive(false);


        SpriteSlicer2DDemoManager.Instance.ChangeRemainBefore();


        // Snapshot of every part as rows, stored where SetObjs later reads it.
        UserStageManager.Instance.CurrentStageInfoList = Utility.DoubleArrayListToArrayList(GetCurrentObjInfoByDoubleArrayList());
        Time.timeScale = 1;
        InEditUI.SetActive(false);
        // Turning off this object stops Update, so no part can be picked during play; the rest of
        // the method still runs.
        this.gameObject.SetActive(false);

        // A published stage only shows activatePanel here; editing stages get physics at once.
        if (UserStageManager.Instance.CurrentIsReleased)
        {
            activatePanel.SetActive(true);
        }else
        {
            ActivateStageObjs();
        }

    }

    /// <summary>
    /// Shows or hides the cutting controls; the input supporter is only ever hidden here, and
    /// passing true leaves it as it is.
    /// </summary>
    private void activateCutSystem(bool active)
    {
        GameObject buttons = SpriteSlicer2DDemoManager.Instance.Buttons;
        if (buttons)
        {
            buttons.SetActive(active);
        }

        GameObject inputSupporter = SpriteSlicer2DDemoManager.Instance.inputSupporter;
        if (inputSupporter)
        {
            if (!active)
            {
                inputSupporter.SetActive(active);
            }
            
        }

        DemoManagerObj.SetActive(active);
    }

    /// <summary>
    /// Gives each group its play behaviour: axes lose their edit collider and are released through
    /// OffKineScript with their weight, balls become dynamic with mass equal to their weight, and
    /// rods and the like are joined to the axes.
    /// </summary>
    public void ActivateStageObjs()
    {
        activateCutSystem(true);
        activatePanel.SetActive(false);

        //軸系
        foreach (Transform obj in axesTra)
        {
            SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
            if (sr)
            {
                sr.color = Color.white;
            }

            ObjInfo objInfo = obj.GetComponent<ObjInfo>();
            objInfo.DeleteForEditCollider();

            OffKineScript offKin = obj.GetComponent<OffKineScript>();
            if (offKin)
            {
                offKin.OffKine();
                offKin.Weight(objInfo.Weight);
            }

        }

        //ボール系
        foreach (Transform obj in ballsTra)
        {
            Rigidbody2D rb = obj.GetComponent<Rigidbody2D>();
            ObjInfo objInfo = obj.GetComponent<ObjInfo>();
            if (rb && objInfo)
            {
                rb.isKinematic = false;
                rb.mass = objInfo.Weight;
            }
        }

        //棒系
        foreach (Transform obj in physicsObjectsTra)
        {
            SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
            if (sr)
            {
                sr.color = Color.white;
            }

            // Parts on layer 30 are whitened but get no physics or joint.
            if (obj.gameObject.layer == 30)
            {
                continue;
            }

            Rigidbody2D rb =obj.GetComponent<Rigidbody2D>();
            ObjInfo objInfo = obj.GetComponent<ObjInfo>();

            if (!objInfo)
            {
                print("objInfoないぞ : " + obj.gameObject.name);
            }
            if (rb && objInfo )
            {
                rb.isKinematic = false;
                rb.mass = objInfo.Weight;
            }

            // Every axis rigidbody is offered as a candidate before MakeJoint runs.
            RodScript rodScr =obj.gameObject.AddComponent<RodScript>();

            foreach (Transform axis in axesTra)
            {
                rodScr.CandidateAxisRigs.Add(axis.GetComponent<Rigidbody2D>());
            }

            rodScr.MakeJoint();

            if (objInfo)
            {
                int shapeindex = objInfo.ShapeIndex;
                // Shapes 20 to 29 are the ones built from Rods_Cant in instantiateShapeOf, and are
                // marked as uncuttable.
                if (20 <= shapeindex && shapeindex < 30)
                {
                    rodScr.CantCut = true;
                }
            }

            // Runs after the mass is set above.
            Fly fly = obj.gameObject.GetComponent<Fly>();
            if (fly)
            {
                fly.SetMass();
            }
        }
    }

    //プレイ停止
    public void StopStage()
    {
        WeightManager.Instance.ChangeWeight(1f);
        if (Everyplay.IsSupported())
        {
            Everyplay.StopRecording();
        }

        ApplovinManager.Instance.HideBanner();

        if (!UserStageManager.Instance.CurrentIsReleased)
        {
            playStartButton.SetActive(true);
            playStopButton.SetActive(false);
            layerChangeButton.SetActive(true);
            shareButton.SetActive(false);
            quitButton.SetActive(true);
        }
      

        remainButton.SetActive(true);

        Time.timeScale = 1;
        // Destroy takes effect at the end of the frame, so the old parts still exist while SetObjs
        // builds the new ones.
        DeleteAllObjs();
        SetObjs(UserStageManager.Instance.CurrentStageInfoList);

        InEditUI.SetActive(true);
        this.gameObject.SetActive(true);

        activateCutSystem(false);
        activatePanel.SetActive(false);

        // The trash only accepts drops again once editing resumes.
        trashBox.GetComponent<TrashManager>().IsTrashEnable = true;
        trashBox.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the saved layout for another try while the editor stays hidden, then waits on
    /// activatePanel again.
    /// </summary>
    public void RetryStage()
    {
        if (Everyplay.IsSupported())
        {
            
        }


        SpriteSlicer2DDemoManager.Instance.ChangeRemainBefore();

        Time.timeScale = 1;

        DeleteAllObjs();
        SetObjs(UserStageManager.Instance.CurrentStageInfoList);

        activateCutSystem(false);
        activatePanel.SetActive(true);
    }

    #endregion

    #region (((((今のステージのObjの情報を取得する)))))

    //今のステージの情報を返す
    public List<double[]> GetCurrentObjInfoByDoubleArrayList()
    {

        List<double[]> objInfoList = new List<double[]>();
        foreach (Transform groupTra in inGameObjectsTra)
        {
            foreach (Transform obj in groupTra)
            {
                objInfoList.Add(obj.GetComponent<ObjInfo>().GetObjInfoByDoubleArray());
            }
        }

        return objInfoList;

    }

    #endregion

    #region (((((Objの生成・削除)))))
    /// <summary>
    /// Clears every part in every group; the group parents themselves stay.
    /// </summary>
    public void DeleteAllObjs()
    {
        foreach (Transform groupTra in inGameObjectsTra)
        {
            foreach (Transform obj in groupTra)
            {
                Destroy(obj.gameObject);
            }
        }
    }

    /// <summary>
    /// Each row is read as: 0 shape, 1 and 2 position, 3 rotation, 4 sorting order, 5 speed, 6
    /// weight, 7 layer, and optionally 8 and 9 scale. A row with more than 10 values or a shape of
    /// 50 or more calls PleaseUpdateActive(true) and stops, while parts already built from earlier
    /// rows stay.
    /// </summary>
    public void SetObjs(ArrayList stageInfoList)
    {
        currentSortingOrder = 0;

        foreach (ArrayList arr in stageInfoList)
        {
            print("array count " + arr.Count);
            if (arr.Count > 10)
            {
                UserStageManager.Instance.PleaseUpdateActive(true);
                return;
            }

            int shapeIndex = (int)System.Convert.ToDouble(arr[0]);
            if (shapeIndex >= 50)
            {
                UserStageManager.Instance.PleaseUpdateActive(true);
                return;
            }

            float posX = (float)System.Convert.ToDouble(arr[1]);
            float posY = (float)System.Convert.ToDouble(arr[2]);
            float rotZ = (float)System.Convert.ToDouble(arr[3]);
            
          
            int sortingOrder = (int)System.Convert.ToDouble(arr[4]);

            float speed = (float)System.Convert.ToDouble(arr[5]);

            int weight = (int)System.Convert.ToDouble(arr[6]);

            int layerIndex = (int)System.Convert.ToDouble(arr[7]);

            GameObject obj = instantiateShapeOf(shapeIndex);

            obj.transform.position = new Vector3(posX, posY, 0);
            obj.transform.rotation = Quaternion.Euler(0, 0, rotZ);

            var spr = obj.GetComponent<SpriteRenderer>();
            spr.sortingOrder = sortingOrder;
            // Tracks the highest order seen plus one: orders 0, 5 and 2 leave currentSortingOrder
            // at 6.
            currentSortingOrder = Mathf.Max(currentSortingOrder, sortingOrder + 1);

            RodRotation rodRot = obj.GetComponent<RodRotation>();
            if (rodRot)
            {
                rodRot.speed = speed;
            }

            OffKineScript offKin = obj.GetComponent<OffKineScript>();
            if (offKin)
            {
                offKin.Rotate(speed);
                offKin.Weight(weight);
            }

            ObjInfo objInfo = obj.GetComponent<ObjInfo>();
            
            objInfo.Weight = weight;
            
            // Balls (negative shapes) keep the prefab's layer and colour. For other parts, only
            // layer index 1 gives layer 9; every other value gives the grey layer 10.
            if (shapeIndex >= 0)
            {
                objInfo.LayerIndex = layerIndex;
                if (layerIndex == 1)
                {
                    obj.layer = 9;
                }else
                {
                    obj.layer = 10;
                    obj.GetComponent<SpriteRenderer>().color = new Color(0.65f, 0.65f, 0.65f);
                }
            }
            

            

            // Longer rows were rejected above, so this branch covers exactly 10 values; shorter
            // rows keep the prefab's scale.
            if (arr.Count >= 10)
            {
                float scaleX = (float)System.Convert.ToDouble(arr[8]);
                float scaleY = (float)System.Convert.ToDouble(arr[9]);
                obj.transform.localScale = new Vector3(scaleX, scaleY, 1);

            }
        }
    }

    /// <summary>
    /// Shape index chooses prefab and parent: -1 and -2 are balls (-2 renamed "Ball_B"), 0 to 9
    /// axes, 10s rods, 20s uncuttable rods, 30s cubes, and 40 and above specials. For example, 23
    /// gives Rods_Cant[3] under physicsObjectsTra.
    /// </summary>
    public GameObject instantiateShapeOf(int index)
    {

        GameObject instantiatedObj = null;

        if(index == -1)
        {
            instantiatedObj = Instantiate(Balls[0], ballsTra);
        }else if (index == -2)
        {
            instantiatedObj = Instantiate(Balls[1], ballsTra);
            instantiatedObj.name = "Ball_B";

        }else if (index < 10)
        {
            instantiatedObj = Instantiate(Axes[index], axesTra);

        }else if (index < 20)
        {
            instantiatedObj = Instantiate(Rods[index % 10], physicsObjectsTra);

        }
        else if (index < 30)
        {
            instantiatedObj = Instantiate(Rods_Cant[index % 10], physicsObjectsTra);

        }
        else if (index < 40)
        {
            instantiatedObj = Instantiate(Cubes[index % 10], physicsObjectsTra);

        }
        else
        {
            instantiatedObj = Instantiate(Specials[index % 10], physicsObjectsTra);
        }

        return instantiatedObj;
    }
    #endregion

    #region (((((UIを押した動作)))))

    //Categoryを切り替える
    public void ChangeCategory(int index)
    {
        SwitchUnderMenuPosition(true);


        foreach (GameObject obj in PartsCategory)
        {
            obj.SetActive(false);
        }

        foreach (Image im in PartsCategoryButtons)
        {
            im.color = new Color(1,1,1,1f/ 255f * 80f);
        }

        PartsCategory[index].SetActive(true);
        PartsCategoryButtons[index].color = Color.white;

        if (weightUIOpen)
        {
            SwitchWeightUIPosition();
        }

    }

    /// <summary>
    /// Slides the panel to WeightUIPositions[1] when opening or [0] when closing over 0.5 s, and
    /// highlights or dims its button to match.
    /// </summary>
    public void SwitchWeightUIPosition()
    {
        if (!weightUIOpen)
        {
            weightUIButton.color = Color.white;
            weightUI.transform.DOLocalMoveY(WeightUIPositions[1].transform.localPosition.y, 0.5f);
        }else
        {
            weightUIButton.color = new Color(1, 1, 1, 1f / 255f * 80f);
            weightUI.transform.DOLocalMoveY(WeightUIPositions[0].transform.localPosition.y, 0.5f);
        }

        weightUIOpen = !weightUIOpen;
    }

    // open、閉じるの座標の管理、
    public void SwitchUnderMenuPosition(bool open)
    {
        // The open positions sit 60 units nearer the centre than the closed ones for both menus;
        // closing also closes the weight panel.
        if (open)
        {
            underMenu.transform.DOLocalMoveY(-300f, 0.5f);
            topMenu.transform.DOLocalMoveY(270f, 0.5f);
        }
        else
        {
            underMenu.transform.DOLocalMoveY(-360f, 0.5f);
            topMenu.transform.DOLocalMoveY(330f, 0.5f);

            if (weightUIOpen)
            {
                SwitchWeightUIPosition();
            }
        }
    }

    /// <summary>
    /// Counts parts across all groups and refuses, showing panel_CantAdd, only above 100; a stage
    /// with 100 parts still gets a 101st, and the next add is refused.
    /// </summary>
    public bool IsEnableAddObj()
    {
        int objCount = 0;
        foreach (Transform groupTra in inGameObjectsTra)
        {
            foreach (Transform obj in groupTra)
            {
                objCount++;
            }
        }

        if (objCount > 100)
        {
            panel_CantAdd.SetActive(true);
            return false;
        }
        else
        {
            return true;
        }

    }

    /// <summary>
    /// Shown as the field's placeholder, so the typed text stays empty.
    /// </summary>
    public void SetTitle(string title)
    {
        titleInputFieldPlaceholder.text = title;
    }

    /// <summary>
    /// An empty name becomes "No Title". The field is then cleared so that the placeholder shows
    /// the stored title.
    /// </summary>
    public void ChangeTitle(string newTitle)
    {
        if (newTitle.Length == 0)
        {
            newTitle = "No Title";
        }
        print("ChangeTitle");
        UserStageManager.Instance.CurrentStageTitle = newTitle;
        titleInputField.text = string.Empty;
        titleInputFieldPlaceholder.text = newTitle;

    }



    public void BackToUserStageScene()
    {
        UserStageManager.Instance.BackToUserStageScene();
    }

    /// <summary>
    /// Both save methods hand off to StageDataSaveSystem.
    /// </summary>
    public void SaveStage_Overwrite()
    {
        
        StageDataSaveSystem.SaveStage_Overwrite();
  
    }

    public void SaveStage_New()
    {
        StageDataSaveSystem.SaveStage_New();
    }

    public void BackButtonPressed()
    {
        // Runs before the guard, so the sound stops on every press.
        SEManager.Instance.Roll.Stop();
        if (IsBackLoading)
        {
            return;
        }

        FavoriteManager.Instance.FavoCheckInBack(false);
        if (UserStageManager.Instance.CurrentIsReleased)
        {
            IsBackLoading = true;
            BackToUserStageScene();
        }
        else
        {
            // Stages still being edited ask about saving first. Published ones leave at once. A
            // test play is stopped first, so the parts are saved where they were placed.
            if (!InEditUI.activeSelf)
            {
                StopStage();
            }
            saveCheck.SetActive(true);
        }

    }

    /// <summary>
    /// Each image darkens to black at alpha 150/255 over 0.2 s, ignoring Time.timeScale, then eases
    /// back to 100/255 over 0.5 s on scaled time.
    /// </summary>
    public void CantCutAlert()
    {
        foreach (Image img in CantCutArias)
        {
            DOTween.To(() => img.color, color => img.color = color, new Color(0, 0, 0, 1f / 255f * 150f), 0.2f).SetUpdate(true).OnComplete(() => {
                DOTween.To(() => img.color, color => img.color = color, new Color(0, 0, 0, 1f / 255f * 100f), 0.5f);
            });
        }
    }
    #endregion
}
