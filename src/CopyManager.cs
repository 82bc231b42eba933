using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws a small picture of a stage on a card, one UI Image for each part record.
/// </summary>
public class CopyManager : SingletonMonoBehaviour<CopyManager> {
  /// <summary>
  /// Sprites by shape index + 2: the balls -2 and -1, then axes 0-9, rods 10-19, uncuttable rods
  /// 20-29, cubes 30-39 and specials from 40.
  /// </summary>
  [SerializeField]
  Sprite[] shapeSprites;

  // The world area of a stage, centred on the origin, that fits the panel.
  const float WORLD_WIDTH = 40f;
  const float WORLD_HEIGHT = 70f;

  /// <summary>
  /// Replaces the panel's children with the stage's parts, read as StageEdditorManager.SetObjs
  /// reads them. Parts go in by sorting order, as later children are drawn on top. Records of a
  /// newer version, and shapes without a sprite, are left out.
  /// </summary>
  public void SetUICopy( ArrayList stageInfoList, Transform copyPanelTra ) {
    foreach ( Transform child in copyPanelTra ) {
      Destroy( child.gameObject );
    }

    Rect panelRect = ( (RectTransform)copyPanelTra ).rect;
    float ratio = Mathf.Min( panelRect.width / WORLD_WIDTH, panelRect.height / WORLD_HEIGHT );

    foreach ( ArrayList arr in stageInfoList.Cast<ArrayList>().OrderBy( a => Convert.ToDouble( a[4] ) ) ) {
      int shapeIndex = (int)Convert.ToDouble( arr[0] );
      if ( arr.Count > 10 || shapeIndex + 2 < 0 || shapeIndex + 2 >= shapeSprites.Length || shapeSprites[shapeIndex + 2] == null ) {
        continue;
      }
      Sprite sprite = shapeSprites[shapeIndex + 2];

      GameObject copy = new GameObject( sprite.name, typeof( RectTransform ), typeof( Image ) );
      RectTransform rt = copy.GetComponent<RectTransform>();
      rt.SetParent( copyPanelTra, false );
      rt.anchoredPosition = new Vector2( (float)Convert.ToDouble( arr[1] ), (float)Convert.ToDouble( arr[2] ) ) * ratio;
      rt.localEulerAngles = new Vector3( 0, 0, (float)Convert.ToDouble( arr[3] ) );
      rt.sizeDelta = (Vector2)sprite.bounds.size * ratio;
      if ( arr.Count >= 10 ) {
        rt.localScale = new Vector3( (float)Convert.ToDouble( arr[8] ), (float)Convert.ToDouble( arr[9] ), 1 );
      }

      Image image = copy.GetComponent<Image>();
      image.sprite = sprite;
      // As in the editor, parts other than balls that are not on layer 1 are drawn grey.
      if ( shapeIndex >= 0 && (int)Convert.ToDouble( arr[7] ) != 1 ) {
        image.color = new Color( 0.65f, 0.65f, 0.65f );
      }
    }
  }
}
