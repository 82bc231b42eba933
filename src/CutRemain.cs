using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the remaining cut count that Ball saved at clear, but only in the cleared scene. It shows
/// 0 if none was saved.
/// </summary>
public class CutRemain : MonoBehaviour {

	// Use this for initialization
	void Start () {
        if (!SpriteSlicer2DDemoManager.Instance.isClearedScene) return;

        int cutRemain = PlayerPrefs.GetInt("cutRemain");
        this.GetComponent<Text>().text = string.Empty + cutRemain; //カット残機保存






    }


}
