/*
 * Runs the title-screen flow. Start stops the current music and preloads the "Home" scene with
 * activation held back. MoveCutStartUnder starts music, waits one second, slides cutStartUnder to
 * position2's height over two seconds, and 1.8 seconds later calls homeScene. homeScene either
 * releases the preloaded Home scene or fades into stage "1_1", depending on a saved status.
 * Instance points to the most recently awakened object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class StartSceneManager : MonoBehaviour {

	[SerializeField]
	GameObject cutStartUnder;

	[SerializeField]
	GameObject position1;

	[SerializeField]
	GameObject position2;

	public static StartSceneManager Instance;
	private AsyncOperation loadRequest;

	void Awake () {
		Instance = this;
	}



	void Start () {
	    MainSoundScript.Instance.AS.Stop();
    	loadRequest = SceneManager.LoadSceneAsync ("Home");
    	loadRequest.allowSceneActivation = false;
	}

	public void MoveCutStartUnder(){
	    MainSoundScript.Instance.AS.clip = MainSoundScript.Instance.BGMS[0];
	    MainSoundScript.Instance.AS.Play();
		StartCoroutine( moveCutStartUnder() );
	}

	IEnumerator moveCutStartUnder(){
	  yield return new WaitForSeconds(1);
	  cutStartUnder.transform.DOMoveY( position2.transform.position.y,2).SetEase(Ease.InOutQuint);
	  // This wait starts as the two-second tween starts, so homeScene runs slightly before the
	  // slide finishes.
	  yield return new WaitForSeconds(1.8f);
	  homeScene();
	}

	void homeScene(){
		int firstStageStatus = PlayerPrefs.GetInt( "status1_1", 0 );
		// Only a saved "status1_1" of 2 activates the preloaded Home scene; any other value,
		// including the default 0, plays sound 1 and loads "1_1" instead.
		if ( firstStageStatus == 2 ) {
      loadRequest.allowSceneActivation = true;
    } else {
      MainSoundScript.Instance.Play(1);
      SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("1_1");
    }
	}

}
