/*
 * Static helpers that read and write stage progress in PlayerPrefs under keys
 * "status{level}_{stage}", plus an "unlocked" flag. A missing key reads as 0, a value of 2 lets
 * the next stage open, and the unlock methods write 1. IsAvailable gates a stage on its
 * predecessor. AblePreNext decides from the scene named in PreSceneName whether moving on is
 * allowed. The unlock methods open stages 1–6 of levels 2–17 plus stage 18_1.
 */
using UnityEngine;
using UnityEngine.UI;

public static class LevelLockChecker
{
    public static string PreSceneName = string.Empty;
    public static bool IsSteam;
    
    /// <summary>
    /// Stage 1 of any level is always open. For level 3, stage 4, the key "status3_3" must hold 2.
    /// </summary>
    public static bool IsAvailable(int level, int stage)
    {
        if (stage == 1)
        {
            return true;
        }

        int previousStageStatus = PlayerPrefs.GetInt("status" + level + "_" + (stage - 1));
        
        return previousStageStatus == 2;
    }

    public static bool AblePreNext()
    {
        
        // Checked before the unlocked flag, so "18_1" returns false even after everything is
        // unlocked.
        if (PreSceneName == "18_1"){
            return false;
        }
        
        if (PlayerPrefs.GetInt("unlocked") == 1)
        {
            return true;
        }

        // An empty name returns false unless the unlocked flag is set.
        if (PreSceneName == string.Empty)
        {
            return false;
        }

        int status = PlayerPrefs.GetInt("status" + PreSceneName, 0); //まだ値が入ってないときは0

        if (status == 2)
        {
            return true;
        }

        int level;
        int stage;

        // Names are parsed as "L_S" or "LL_S" with a one-digit stage. For "12_6", level is 12 and
        // stage is 6, so the method returns true whatever the status. Names of any other length
        // fall through to false.
        if(PreSceneName.Length == 3){

            level = int.Parse(PreSceneName.Substring(0, 1));
            stage = int.Parse(PreSceneName.Substring(2, 1));

            if (stage == 6) //前のレベルの最終ステージの場合常に進める
            {
                return true;
            }
        }
        else if (PreSceneName.Length == 4)
        {
            level = int.Parse(PreSceneName.Substring(0, 2));
            stage = int.Parse(PreSceneName.Substring(3, 1));

            if (stage == 6) //前のレベルの最終ステージの場合常に進める
            {
                return true;
            }
        }
        

        return false; //最後の判定としてfalseを返しておく
    }

    public static void UnlockAllStages()
    {
        // Covers 16 levels × 6 stages = 96 keys. Only zeros are raised to 1, so stages holding 2
        // stay at 2.
        for (int innerLevel = 2; innerLevel < 18; innerLevel++)
        {
            for (int innerStage = 1; innerStage < 7; innerStage++)
            {
                if (PlayerPrefs.GetInt("status" + innerLevel + "_" + innerStage) == 0)
                {
                    PlayerPrefs.SetInt("status" + innerLevel + "_" + innerStage, 1);
                }
            }
        }

        if (PlayerPrefs.GetInt("status" + 18 + "_" + 1) == 0)
        {
            PlayerPrefs.SetInt("status" + 18 + "_" + 1, 1);
        }

        PlayerPrefs.SetInt("unlocked", 1);
        PlayerPrefs.Save();
    }

    public static void UnlockAllStagesWithoutCleared()
    {
        for (int innerLevel = 2; innerLevel < 18; innerLevel++)
        {
            for (int innerStage = 1; innerStage < 7; innerStage++)
            {
                // Writes 1 over every status, including any 2.
                PlayerPrefs.SetInt("status" + innerLevel + "_" + innerStage, 1);

            }
        }

        PlayerPrefs.SetInt("status" + 18 + "_" + 1, 1);

        PlayerPrefs.SetInt("unlocked", 1);
        PlayerPrefs.Save();
    }

    public static bool IsAllUnlocked()
    {
        // Returns false at the first status that reads 0; a value of 1 or 2 counts as open.
        for (int innerLevel = 2; innerLevel < 18; innerLevel++)
        {
            for (int innerStage = 1; innerStage < 7; innerStage++)
            {
                if (PlayerPrefs.GetInt("status" + innerLevel + "_" + innerStage) == 0)
                {
                    return false;
                }
            }
        }

        if (PlayerPrefs.GetInt("status" + 18 + "_" + 1) == 0)
        {
            return false;
        }


        return true;
    }
}
