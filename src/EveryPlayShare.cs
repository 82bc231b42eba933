/*
 * Plays back the last recorded session, tagged with the stage name. The button destroys itself
 * when nothing is being recorded.
 */
using UnityEngine;

public class EveryPlayShare : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        if (!Everyplay.IsRecording()) Destroy(this.gameObject);


    }


    public void Share()
    {
        print("録画みるで");

        string stageName = LevelLockChecker.PreSceneName;

        

        // The name "Editor" is sent as an empty stage name.
        if (stageName != "Editor")
        {
            Everyplay.SetMetadata("stagename", stageName);

        }
        else
        {
            Everyplay.SetMetadata("stagename", string.Empty);

        }




        // Recording must stop before the last recording can be played.
        Everyplay.StopRecording();
        Everyplay.PlayLastRecording();



    }

}
