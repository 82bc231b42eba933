using UnityEngine;

/// <summary>
/// The favourite mark of a published stage in the editor. A change is saved only when the editor
/// is left.
/// </summary>
public class FavoriteManager : MonoBehaviour {
  public static FavoriteManager Instance;

  [SerializeField]
  GameObject favoMark;

  bool isFavo;

  void Awake() {
    Instance = this;
  }

  public void SetFavo() {
    isFavo = UserStageManager.Instance.IsCurrentFovo;
    favoMark.SetActive( isFavo );
  }

  public void FavoButtonPressed() {
    isFavo = !isFavo;
    favoMark.SetActive( isFavo );
  }

  /// <summary>
  /// Saves the mark when it differs from the state the published stage was opened with. reloadList
  /// also shows the favourites list again once the change is saved.
  /// </summary>
  public void FavoCheckInBack( bool reloadList ) {
    UserStageManager usm = UserStageManager.Instance;
    if ( !usm.CurrentIsReleased || isFavo == usm.IsCurrentFovo ) {
      return;
    }
    StageDataSaveSystem.SaveFavo( isFavo );
    usm.IsCurrentFovo = isFavo;
    if ( reloadList ) {
      StageDataSaveSystem.LoadStageList_Favo( usm.FavoIDList );
    }
  }
}
