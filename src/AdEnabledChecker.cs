/*
 * Runs its check once per install. The first Awake sets a PlayerPrefs flag, then turns ads off
 * only when status1_1 equals 2. Later launches return at once.
 */
using UnityEngine;

public class AdEnabledChecker : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
        // GetInt returns 0 for a missing key, so the first launch always gets past this check.
        if(PlayerPrefs.GetInt("AdEnabledCheckerNotFirst") == 1)
        {
            print("AdEnabledCheckerが初めて行われたのではない！");
            return;
        }

        PlayerPrefs.SetInt("AdEnabledCheckerNotFirst", 1);

        int show_ad_days = PlayerPrefs.GetInt("status1_1");

        if(show_ad_days == 2)
        {
            print("もう広告出さないよ");
            PlayerPrefs.SetInt("IsNotAdEnabled", 1);
            // The saved pref and the live ApplovinManager flag are both set, so the current
            // session also stops ads.
            ApplovinManager.Instance.IsNotAdEnabled = true;
        }
        else
        {
            print("もう広告出すよ");
        }
	}
}
