/*
 * Holds level-progress handlers that clear or fill the PlayerPrefs level status keys. Each one
 * then reloads the current scene so that scene reads the new values.
 */
using UnityEngine;

public class DebugManager : MonoBehaviour
{


    public void PrefDel()
    {
        PlayerPrefs.DeleteAll();

        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);


    }

    public void PrefSet()
    {

        // Covers worlds 1 to 18 and levels 1 to 6, which is 108 keys from "status1_1" to
        // "status18_6".
        for (int world = 1; world < 19; world++)
        {




            for (int level = 1; level < 7; level++)
            {

                PlayerPrefs.SetInt("status" + world + "_" + level, 1);
            }


        }

        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);





    }


    public void PrefSet2()
    {
        for (int world = 1; world < 19; world++)
        {




            for (int level = 1; level < 7; level++)
            {

                // 2 is the value Ball writes when a level is cleared.
                PlayerPrefs.SetInt("status" + world + "_" + level, 2);
            }


        }

        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);



    }

}
