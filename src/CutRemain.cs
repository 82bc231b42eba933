using UnityEngine;
using UnityEngine.UI;

public class CutRemain : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Only in the cleared scene. A missing key shows 0.
        if (!SpriteSlicer2DDemoManager.Instance.isClearedScene) return;

        int i = PlayerPrefs.GetInt("cutRemain");
        this.GetComponent<Text>().text = string.Empty + i; //カット残機保存






    }


}
