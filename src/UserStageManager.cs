/*
 * Drives the user-stage browser. Category and ranking buttons set CurrentStageType or the rank
 * filters and ask StageDataSaveSystem for a stage list. Results accumulate through
 * AllClearStageData and AddStageData into nine parallel lists, and ShowStageData copies them into
 * the StageInfoScript slots under stageContentTra. Opening a stage copies its data into the public
 * Current fields, hides the browser canvas and loads the "Editor" scene behind the loading panel;
 * going back clears those fields first. Search filters keep their own state, separate from the
 * browsing rank selection.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UserStageManager : SingletonMonoBehaviourWithDestroy<UserStageManager> {
  [SerializeField]
  Transform stageContentTra;
  [SerializeField]
  GameObject canvas_UserStage;
  [SerializeField]
  GameObject loadingPanel;
  [SerializeField]
  GameObject errorPanel;
  [SerializeField]
  GameObject updatePanel;

  [SerializeField]
  InputField myNameInputField;

  [SerializeField]
  Text myNameInputFieldPlaceholder;

  /// <summary>
  /// CategoryButtons and SelectedMarks are indexed by StageType value in selectedMarkSet, so their
  /// order must match the enum.
  /// </summary>
  [SerializeField]
  Image[] CategoryButtons;
  [SerializeField]
  GameObject[] SelectedMarks;
  /// <summary>
  /// Indexed by RankType value in selectRankType.
  /// </summary>
  [SerializeField]
  GameObject[] RankCategoryButtons;
  /// <summary>
  /// Element 1 is highlighted when play ranking is selected, element 0 otherwise.
  /// </summary>
  [SerializeField]
  GameObject[] IsPlayRankButtons;

  [SerializeField]
	PageScrollRect PSR;

  [SerializeField]
  Color selectedColor;

  // ステージタイプ
  enum StageType {
    HOME,
    RANK,
    NEW,
    SEARCH,
    FAVORITE
  }

  StageType CurrentStageType = StageType.HOME;

  /// <summary>
  /// Cast from an int in selectRankType and sent to the loader as an int, so the member order fixes
  /// the value requested.
  /// </summary>
  enum RankType {
    DAY,
    WEEK,
    MONTH,
    ALL
  }

  RankType CurrentRankType = RankType.DAY;

  bool IsPlayRank;

  [SerializeField]
  Text inputSearchIDText;
  [SerializeField]
  InputField searchInputField;

  [SerializeField]
  Text inputSearchIDText_Name;
  [SerializeField]
  InputField searchInputField_Name;


  /// <summary>
  /// Each index is one stage across all nine lists: AddStageData appends to each list and
  /// AllClearStageData clears each one, so the lists keep equal lengths.
  /// </summary>
  List<string> ObjectIDList = new List<string>();
  List<string> UserNameList = new List<string>();
  List<string> TitleList = new List<string>();
  List<int> Count_PlayedList = new List<int>();
  List<int> Count_CompletedList = new List<int>();
  List<int> Count_FovoriteList = new List<int>();
  List<bool> IsReleasedList = new List<bool>();
  List<System.Collections.ArrayList> StageInfoListList = new List<System.Collections.ArrayList>();
  List<int> PossibleCutList = new List<int>();


  public List<string> FavoIDList = new List<string>();

  public string MyShareName = string.Empty;

  public string CurrentStageID = string.Empty;
  /// <summary>
  /// "No Title" and a possible cut of 10 are the defaults restored by allClearCurrentData and used
  /// by MakeNewStage.
  /// </summary>
  public string CurrentStageTitle = "No Title";
  public System.Collections.ArrayList CurrentStageInfoList = new System.Collections.ArrayList();
  public bool CurrentIsReleased;
  public bool IsCurrentFovo;
  public int CurrentCount_Played;
  public int CurrentCount_Completed;
  public int CurrentPossibleCut = 10;

  /// <summary>
  /// Search-by-ranking filters, set by the _Search change methods and read only by
  /// GetStageList_Search_Rank.
  /// </summary>
  private int rankType_Search;
  private bool isPlayRank_Search;
  private int levelIndex_Search;

  string id_Search = string.Empty;
  string name_Search = string.Empty;

  [SerializeField] Text[] RankTypeButtons_Search;
  [SerializeField] Image[] IsPlayRankButton_Search;
  [SerializeField] Image[] LevelButtons_Search;
  [SerializeField] Text levelPercentText;

  /// <summary>
  /// Indexed by levelIndex_Search, so valid levels run from 0 to 5.
  /// </summary>
  string[] PercentsByLevel = {
    "70%~100%",
    "50%~70%",
    "30%~50%",
    "10%~30%",
    "1%~10%",
    "0%~1%",
  };

  /// <summary>
  /// Acts only while the canvas is hidden, so repeated calls do not reload. The my-stage list is
  /// fetched only when HOME is the current category.
  /// </summary>
  public void Setup2nd(){
    if(canvas_UserStage.activeInHierarchy == false){
      print("Setup2nd");
      canvas_UserStage.SetActive( true );

      if (CurrentStageType == StageType.HOME) {
        StartCoroutine( waitGetStage() );
      }
    }
  }



  /// <summary>
  /// Shows the loading panel for one real-time second, unaffected by timeScale, before requesting
  /// the my-stage list.
  /// </summary>
  IEnumerator waitGetStage(){
		LoadingActive(true);
    yield return new WaitForSecondsRealtime( 1 );
		LoadingActive(false);
    StageDataSaveSystem.LoadMyStageList();
  }

  void LoadStageTypeOf( StageType stageType ) {
  }



  public void GetMyStageList() {
    // Returns when HOME is already current, so only switching from another category reloads;
    // ReloadMyStage skips this guard.
    if (CurrentStageType == StageType.HOME) {
     return;
   }
    selectedMarkSet(0);
    StageDataSaveSystem.LoadMyStageList();
  }


  public void GetStageList_Favo() {
    if (CurrentStageType == StageType.FAVORITE) {
     return;
   }
    selectedMarkSet (4);
    StageDataSaveSystem.LoadStageList_Favo( FavoIDList );
  }


  public void GetStageList_Rank() {
    if (CurrentStageType == StageType.RANK) {
     return;
   }
    selectedMarkSet( 1 );
    // Uses the last rank type and play flag chosen, so the list matches the highlighted buttons.
    StageDataSaveSystem.LoadStageList_Rank( (int)CurrentRankType, IsPlayRank );
  }




  public void GetStageList_New() {
    if (CurrentStageType == StageType.NEW) {
     return;
   }
    selectedMarkSet( 2 );
    StageDataSaveSystem.LoadStageList_New();
  }



  public void InputSearchID( string id ) {
    // Clears the typed field and shows the value in a label; appending string.Empty turns a null
    // id into an empty label.
    searchInputField.text = string.Empty;
    inputSearchIDText.text = id + string.Empty;
    id_Search = id;
  }


  public void InputSearchName( string userName ) {
    searchInputField_Name.text = string.Empty;
    inputSearchIDText_Name.text = userName + string.Empty;
    name_Search = userName;
  }


  public void GetStageList_Search() {
    // Unlike the other categories, there is no already-selected check here, so every search
    // reloads.
    selectedMarkSet( 3 );
    StageDataSaveSystem.LoadStageList_Search( id_Search );
  }

  public void GetStageList_SearchByName() {
    selectedMarkSet( 3 );
    StageDataSaveSystem.LoadStageList_SearchByName(name_Search );
  }

  public void GetStageList_Search_Rank( ) {
    selectedMarkSet( 3 );
    print("GetStageList_Search_Rank |  rankType_Search:" + rankType_Search+ "isPlayRank_Search:" + isPlayRank_Search + "levelIndex_Search:" + levelIndex_Search);
    StageDataSaveSystem.LoadStageList_Search( rankType_Search, isPlayRank_Search, levelIndex_Search );
  }


  void selectedMarkSet( int index ) {
    // The index selects the enum value, the visible mark and the highlighted category button, so
    // it must be valid for all three.
    CurrentStageType = (StageType)index;
    movePage();
    foreach ( GameObject sm in SelectedMarks ) {
      sm.SetActive( false );
    }
    SelectedMarks[index].SetActive( true );

    foreach ( Image categoryImage in CategoryButtons ) {
      // Unselected categories get a half-transparent black tint, and the selected one is set to
      // plain white.
      categoryImage.color = new Color( 0f,0,0,0.5f );
    }
    CategoryButtons[index].color = Color.white;
  }

  public void ChangeRankType(int index ) {
    // Reselecting the current rank type does nothing; any other choice reloads immediately.
    if (index == (int)CurrentRankType) {
      return;
    }
    selectRankType( index, IsPlayRank );
  }

  public void ChangeIsPlayRank(bool isPlayRank ) {
    if ( IsPlayRank == isPlayRank ) {
      return;
    }
    selectRankType( (int)CurrentRankType, isPlayRank );
  }

  /// <summary>
  /// Changes only the rank filter and its button colors, then reloads. CurrentStageType and the
  /// category marks stay as they are.
  /// </summary>
  void selectRankType( int index, bool isPlayRank ) {
    CurrentRankType = (RankType)index;
    IsPlayRank = isPlayRank;
    foreach ( GameObject gm in RankCategoryButtons ) {
      gm.GetComponent<Image>().color = Color.white;
    }
    RankCategoryButtons[index].GetComponent<Image>().color = selectedColor;


    if ( isPlayRank ) {
      IsPlayRankButtons[0].GetComponent<Image>().color = Color.white;
      IsPlayRankButtons[1].GetComponent<Image>().color = selectedColor;
    } else {
      IsPlayRankButtons[0].GetComponent<Image>().color = selectedColor;
      IsPlayRankButtons[1].GetComponent<Image>().color = Color.white;
    }

    StageDataSaveSystem.LoadStageList_Rank( index, isPlayRank );
    movePage();
  }


  /// <summary>
  /// Only records the choice and recolors the buttons; nothing loads until
  /// GetStageList_Search_Rank.
  /// </summary>
  public void ChangeRankType_Search( int index ) {
    if ( index == rankType_Search ) {
      return;
    }
    rankType_Search = index;

    foreach ( Text text in RankTypeButtons_Search ) {
      text.color = colorOfSelected_Search( false );
    }
    RankTypeButtons_Search[index].color = colorOfSelected_Search( true );
  }

  public void ChangeIsPlayRankButton_Search( bool isPlayRank ) {
    if ( isPlayRank_Search == isPlayRank ) {
      return;
    }
    isPlayRank_Search = isPlayRank;

    IsPlayRankButton_Search[0].color = colorOfSelected_Search( !isPlayRank );
    IsPlayRankButton_Search[1].color = colorOfSelected_Search( isPlayRank );
  }

  public void ChangeLevelIndex_Search( int level ) {
    if ( level == levelIndex_Search ) {
      return;
    }
    levelIndex_Search = level;
    // level must be a valid index into both PercentsByLevel and LevelButtons_Search.
    levelPercentText.text = PercentsByLevel[level];
    foreach( Image image in LevelButtons_Search ) {
      image.color = colorOfSelected_Search( false );
    }
    LevelButtons_Search[level].color = colorOfSelected_Search( true );
  }


  private Color colorOfSelected_Search( bool isSelected ) {
    if ( isSelected ) {
      return Color.white;
    } else {
      // Unselected search buttons are white at alpha 50/255, about 0.2.
      return new Color( 1f, 1f, 1f, 50f / 255f );
    }
  }

  void movePage() {
		// pageNum is fixed at 0, so pageX is always -550 and the content snaps back to the first
		// page while keeping its vertical position.
		var pageNum = 0;
		var pageX = -550f + pageNum * PSR.pageWidth;
		PSR.content.anchoredPosition = new Vector2(pageX, PSR.content.anchoredPosition.y);
    // The page mark is reset only when a PageMarkManager instance exists.
    if ( SingletonMonoBehaviour<PageMarkManager>.Instance ) {
      SingletonMonoBehaviour<PageMarkManager>.Instance.ChangeMark( 0 );
    }
  }

  public void MoveSceneWithoutAnim(string path) {
    SEManager.Instance.StagePressed.Play();
    SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel(path);
  }

  /// <summary>
  /// Only updates local state and the placeholder, whereas ChangeMyName also saves the name through
  /// StageDataSaveSystem.
  /// </summary>
  public void SetMyName( string myName ) {
    MyShareName = myName;
    myNameInputFieldPlaceholder.text = myName;
  }

  public void ChangeMyName( string newName ) {
    // An empty entry is stored and sent as "No Name".
    if ( newName.Length == 0 ) {
      newName = "No Name";
    }
    MyShareName = newName;
    myNameInputField.text = string.Empty;
    myNameInputFieldPlaceholder.text = newName;
    StageDataSaveSystem.ChangeMyName(newName);
  }

  /// <summary>
  /// Empties every stage list and resets the Current fields, giving a clean state before new
  /// results are added.
  /// </summary>
  public void AllClearStageData() {
    ObjectIDList.Clear();
    UserNameList.Clear();
    TitleList.Clear();
    Count_PlayedList.Clear();
    Count_CompletedList.Clear();
    Count_FovoriteList.Clear();
    IsReleasedList.Clear();
    StageInfoListList.Clear();
    PossibleCutList.Clear();
    allClearCurrentData();
  }

  void allClearCurrentData() {
    CurrentStageID = string.Empty;
    CurrentStageInfoList = new System.Collections.ArrayList();
    CurrentStageTitle = "No Title";
    CurrentIsReleased = false;
    IsCurrentFovo = false;
    CurrentCount_Played = 0;
    CurrentCount_Completed = 0;
    CurrentPossibleCut = 10;
  }

  public void AddStageData(
    string objectID,
    string UserName,
    string Title,
    int Count_Played,
    int Count_Completed,
    int Count_Fovorite,
    bool  IsReleased,
    System.Collections.ArrayList StageInfoList,
    int possibleCut
  ) {
    ObjectIDList.Add( objectID );
    UserNameList.Add( UserName );
    TitleList.Add( Title );
    Count_PlayedList.Add( Count_Played );
    Count_CompletedList.Add( Count_Completed );
    Count_FovoriteList.Add( Count_Fovorite );
    IsReleasedList.Add( IsReleased );
    StageInfoListList.Add( StageInfoList );
    PossibleCutList.Add( possibleCut );
  }

  public void SetFavoData( System.Collections.ArrayList FavoIDArray ) {
    FavoIDList = Utility.ArrayListToStringList(FavoIDArray);
  }

  public bool isAlreadyFavo( string id ) {
    return FavoIDList.Contains( id );
  }



  /// <summary>
  /// Fills slots in hierarchy order with list entries by position; slots beyond the data count are
  /// switched to the empty state.
  /// </summary>
  public void ShowStageData() {
    int dataCount = UserNameList.Count;

    int i = 0;
    // Slots are found four levels down: group, viewport, panel, then slot.
    foreach ( Transform group in stageContentTra ) {
      foreach ( Transform viewport in group ) {
        foreach ( Transform panel in viewport ) {
          foreach( Transform stageInfoTra in panel ) {
            StageInfoScript sis = stageInfoTra.GetComponent<StageInfoScript>();
            if ( sis ) {
              if ( dataCount <= i ) {
                // Empty slots show the plus image only on HOME, where isNotMyStage is false.
                sis.SetStageData( CurrentStageType != StageType.HOME );

              } else {
                sis.SetStageData( ObjectIDList[i],
                                  UserNameList[i],
                                  TitleList[i],
                                  Count_PlayedList[i],
                                  Count_CompletedList[i],
                                  Count_FovoriteList[i],
                                  IsReleasedList[i],
                                  StageInfoListList[i],
                                  PossibleCutList[i]
                                );
              }
            } else {
              print( "stageInfoScriptがない" );
            }
            // The counter advances for every fourth-level child, whether or not it has a
            // StageInfoScript.
            i++;


          }
        }
      }
    }
  }

  public void ReloadMyStage() {
    selectedMarkSet(0);
    StageDataSaveSystem.LoadMyStageList();
  }

  public void MakeNewStage() {
    // Opens the editor with an unpublished, untitled stage and the same defaults as
    // allClearCurrentData.
    MoveToEditorScene( false, string.Empty, "No Title", new System.Collections.ArrayList(), 0, 0, 10 );
  }


  public void LoadingActive( bool isLoading ) {
		loadingPanel.SetActive( isLoading );
  }
  /// <summary>
  /// Also resets StageEdditorManager.IsBackLoading when that manager exists.
  /// </summary>
  public void ErrorActive( bool isError ) {

    if ( StageEdditorManager.Instance ) {
      StageEdditorManager.Instance.IsBackLoading = false;
    }

  	errorPanel.SetActive( isError );
  }

  public void PleaseUpdateActive( bool b ) {
    updatePanel.SetActive( b );
  }

  public void ErrorOK() {
    errorPanel.SetActive( false );

    // Acknowledging an error returns to Home only when the active scene is "UserStage".
    if ( SceneManager.GetActiveScene().name == "UserStage" ) {
      BackToHome();
    }
  }

  public void MovePlayToCurrentEditorScene() {
    LoadSceneWithPanel( "Editor" );
  }

  /// <summary>
  /// Stores the chosen stage in the Current fields, checks FavoIDList to set whether it is a
  /// favourite, hides the browser canvas and loads the editor.
  /// </summary>
  public void MoveToEditorScene( bool isReleased, string objectID, string title, System.Collections.ArrayList StageInfoList, int currentCount_Played, int currentCount_Completed, int currentPossibleCut ) {
    CurrentStageID = objectID;
    CurrentStageInfoList = StageInfoList;
    CurrentStageTitle = title;
    CurrentIsReleased = isReleased;
    IsCurrentFovo = isAlreadyFavo( CurrentStageID );
    CurrentCount_Played = currentCount_Played;
    CurrentCount_Completed = currentCount_Completed;

    CurrentPossibleCut = currentPossibleCut;

    canvas_UserStage.SetActive( false );


    LoadSceneWithPanel( "Editor" );
  }

  /// <summary>
  /// Clears the current stage before returning to the browser.
  /// </summary>
  public void BackToUserStageScene() {
    allClearCurrentData();
    LoadSceneWithPanel( "UserStage" );
  }
  /// <summary>
  /// Clears the current stage and hides both the loading panel and the browser canvas before
  /// leaving for Home. It also shows the banner if ApplovinManager exists.
  /// </summary>
  public void BackToHome() {
    allClearCurrentData();
		LoadingActive(false);

    canvas_UserStage.SetActive(false);
    if(ApplovinManager.Instance){
      ApplovinManager.Instance.ShowBanner();
    }
    SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("Home", 0.1f);
  }


  public void LoadSceneWithPanel( string sceneName ) {
    StartCoroutine( loadSceneWithPanel( sceneName ) );
  }

  /// <summary>
  /// Hides the banner and keeps the loading panel up while the scene loads with activation held. It
  /// then hides the panel and lets the scene switch.
  /// </summary>
  IEnumerator loadSceneWithPanel( string sceneName ) {
    LoadingActive( true );

    if(ApplovinManager.Instance){
      ApplovinManager.Instance.HideBanner();
    }

    AsyncOperation async = Application.LoadLevelAsync(sceneName);
    async.allowSceneActivation = false;
    // While activation is held, progress stops at 0.9, so this loop ends once loading is done.
    while ( async.progress <0.9f) {
      yield return new WaitForEndOfFrame();
    }//ロードが終わるまで待機
    LoadingActive( false );
    async.allowSceneActivation = true;//ロード完了後に切り替え
  }





}
