/*
 * Writes a stage label into this object's Text with underscores turned into hyphens: after a
 * cleared scene it uses the saved "preStageIndex" string, otherwise the active scene name, so
 * "1_3" shows as "1-3".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StageIndex : MonoBehaviour {

	void Start () {
		if ( SpriteSlicer2DDemoManager.Instance.isClearedScene ){
          var indexNameStage = PlayerPrefs.GetString( "preStageIndex" ).Replace( "_", "-");
	        gameObject.GetComponent<Text>().text = indexNameStage;
		} else {
	        gameObject.GetComponent<Text>().text = SceneManager.GetActiveScene().name.Replace( "_", "-" );
		}
	}
}
