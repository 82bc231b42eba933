/*
 * Represents one slot in the user-stage list. SetStageData either fills the slot's labels from one
 * stage's data and keeps that data, or switches the slot to an empty state. LoadStage then acts on
 * whichever state was set: it opens the stored stage in the editor through UserStageManager,
 * starts a new stage, or does nothing. The noData object doubles as the record of which state the
 * slot is in.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StageInfoScript : MonoBehaviour {

  [SerializeField] private GameObject publishedObj;
  [SerializeField] private GameObject inEditObj;

  [SerializeField] private Text userNameText;
  [SerializeField] private Text titleText;
  [SerializeField] private Text favoText;
  [SerializeField] private Text playText;
  [SerializeField] private Text percentText;

  [SerializeField] private GameObject noData;
  [SerializeField] private GameObject plusImage;
  [SerializeField] private Transform copyPanelTra;
  public string ObjectID = string.Empty;
  string Title = string.Empty;

  bool IsReleased;
  bool IsNotMyStage = false;

  System.Collections.ArrayList StageInfoList = new System.Collections.ArrayList();

  int CurrentCount_Played;
  int CurrentCount_Completed;

  int CurrentPossibleCut = 10;

  /// <summary>
  /// Fills the slot from one stage record. The published and in-edit markers are mutually
  /// exclusive, and the stored values are passed back unchanged when LoadStage opens the editor.
  /// </summary>
  public void SetStageData( string objectID, string userName, string title, int count_Played, int count_Completed, int count_Fovorite, bool isReleased, System.Collections.ArrayList stageInfoList, int possibleCut ) {

    SingletonMonoBehaviour<CopyManager>.Instance.SetUICopy( stageInfoList, copyPanelTra );

    if ( isReleased ) {
      publishedObj.SetActive( true );
      inEditObj.SetActive( false );
    } else {
      publishedObj.SetActive( false );
      inEditObj.SetActive( true );
    }

    ObjectID = objectID;
    Title = title;
    // "No Title" is the default title for new stages, so it is shown as a blank label while Title
    // keeps the original value.
    if ( title == "No Title" ) {
      titleText.text = string.Empty;

    } else {
      titleText.text = title;
    }

    userNameText.text = userName;
    favoText.text = count_Fovorite + string.Empty;
    playText.text = count_Played + string.Empty;

    IsReleased = isReleased;
    StageInfoList = stageInfoList;
    CurrentCount_Played = count_Played;
    CurrentCount_Completed = count_Completed;

    CurrentPossibleCut = possibleCut;

    // With zero plays the division would be by zero, so a fixed zero rate is shown instead.
    if ( count_Played == 0 ) {
      percentText.text = "0.0000%";
    } else {
      // Example: 3 completions out of 8 plays gives 0.375, which P4 formats with four decimals as
      // 37.5000 percent.
      float clearRate = (float)count_Completed / count_Played;

      percentText.text = clearRate.ToString( "P4" );
    }

    // An empty object ID leaves noData active, which LoadStage reads as an empty slot.
    if ( objectID.Length != 0 ) {
      noData.SetActive( false );
    } else {
      noData.SetActive( true );
    }
  }

  /// <summary>
  /// Sets the empty-slot state. The plus image appears only when isNotMyStage is false, and that
  /// makes a tap create a new stage.
  /// </summary>
  public void SetStageData( bool isNotMyStage ) {
    IsNotMyStage = isNotMyStage;
    noData.SetActive( true );
    plusImage.SetActive( !isNotMyStage );
  }

  public void LoadStage() {
    // Reads activeInHierarchy, so the branch taken also depends on the parents of noData and
    // plusImage being active.
    if ( !noData.activeInHierarchy ) {
      SingletonMonoBehaviourWithDestroy<UserStageManager>.Instance.MoveToEditorScene( IsReleased, ObjectID, Title, StageInfoList, CurrentCount_Played, CurrentCount_Completed, CurrentPossibleCut );
    } else {
      if ( plusImage.activeInHierarchy ) {
        SingletonMonoBehaviourWithDestroy<UserStageManager>.Instance.MakeNewStage();
      } else {
        return;
      }
    }
  }
}
