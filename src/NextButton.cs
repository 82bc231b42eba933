/*
 * Hides the button at start when LevelLockChecker.AblePreNext returns false.
 */
using UnityEngine;

public class NextButton : MonoBehaviour {
    void Start()
    {
        if (!LevelLockChecker.AblePreNext())
        {
            this.gameObject.SetActive(false);
        }

    }
}
