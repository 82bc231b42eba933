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
  /// Saves the mark when it differs from the state the published stage was opened with.
  /// </summary>
  public void FavoCheckInBack( bool isReload ) {
    UserStageManager usm = UserStageManager.Instance;
    if ( !usm.CurrentIsReleased || isFavo == usm.IsCurrentFovo ) {
      return;
    }
    StageDataSaveSystem.SaveFavo( isFavo );
    usm.IsCurrentFovo = isFavo;
  }
}
