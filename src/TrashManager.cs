/*
 * Acts as a trash-can drop zone. While a 2D collider overlaps, the open-lid sprite replaces the
 * closed one. If the left mouse button is released in the same frame as an overlap event while
 * IsTrashEnable is true, the overlapping object is destroyed and the lid closes.
 */
using UnityEngine;
using DG.Tweening;
public class TrashManager : MonoBehaviour {

  [SerializeField] private SpriteRenderer close;
  [SerializeField] private SpriteRenderer open;
  public bool IsTrashEnable = true;

  void OnTriggerEnter2D( Collider2D other )
  {
    close.enabled = false;
    open.enabled = true ;
    // Release is checked on the entry frame too, so a drop that arrives and releases in one frame
    // is still handled.
    if ( Input.GetMouseButtonUp( 0 ) && IsTrashEnable ) {
      Destroy( other.gameObject );
      close.enabled = true;
      open.enabled = false;
    }
  }

  void OnTriggerStay2D( Collider2D other )
  {
    if ( Input.GetMouseButtonUp( 0 ) && IsTrashEnable ) {
      Destroy( other.gameObject );
      close.enabled = true;
      open.enabled = false;
    }
  }

  /// <summary>
  /// Leaving restores the closed lid, but a release on the exit frame still destroys the object.
  /// </summary>
  void OnTriggerExit2D( Collider2D other ) {
    close.enabled = true;
    open.enabled = false;
    if ( Input.GetMouseButtonUp( 0 ) && IsTrashEnable ) {
      Destroy( other.gameObject );
    }
  }
}
