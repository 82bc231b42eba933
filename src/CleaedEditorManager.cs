using UnityEngine;

/// <summary>
/// The Cleared_Editor scene, shown after a clear in the editor. A clear of a published stage is
/// counted; the player's own unpublished stage can be published from here.
/// </summary>
public class CleaedEditorManager : MonoBehaviour {
  public static CleaedEditorManager Instance;

  [SerializeField]
  GameObject releaseButton;

  void Awake() {
    Instance = this;
  }

  void Start() {
    bool isReleased = UserStageManager.Instance.CurrentIsReleased;
    releaseButton.SetActive( !isReleased );
    if ( isReleased ) {
      StageDataSaveSystem.AddCount( "Count_Completed", 1 );
    }
  }

  public void AndroidBack() {
    UserStageManager.Instance.MovePlayToCurrentEditorScene();
  }

  /// <summary>
  /// Publishes the stage as it was cleared, then goes back to the list.
  /// </summary>
  public void ReleaseStage() {
    releaseButton.SetActive( false );
    StageDataSaveSystem.ReleaseStage();
  }
}
