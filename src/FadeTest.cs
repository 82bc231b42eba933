/*
 * Wraps a Fade component for the scene. In game scenes Awake calls FadeOut for 0.1 seconds.
 * Loading a scene waits for a one-second FadeIn to finish.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FadeTest : MonoBehaviour {

    public static	FadeTest Instance;
        
    [SerializeField]
    Fade fade;

	[SerializeField]
	bool isGameScene;

	// Use this for initialization
	void Awake () {
        Instance = this;

		if (isGameScene) {
			fade.FadeOut (0.1f);
		}
	}

	public void FadeOutAndLoadScene(string name){

		fade.FadeIn (1f, () => {
			SceneManager.LoadScene(name);
		});
	}
	

	public void OnClick () {
		// Runs FadeIn, then FadeOut once it completes, each for one second.
		fade.FadeIn (1f, () => {
			fade.FadeOut (1f);
		});
	}
}
