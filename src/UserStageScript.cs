/*
 * Plays sound 0 and shows the user-stage browser when the scene starts.
 */
using UnityEngine;

public class UserStageScript : MonoBehaviour {

	void Start () {
    MainSoundScript.Instance.Play( 0 );
    SingletonMonoBehaviourWithDestroy<UserStageManager>.Instance.Setup2nd();
  }
}
