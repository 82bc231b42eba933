/*
 * Shows a one-time announcement panel to players who had cleared stage 1_1, and at that moment
 * rewrites their saved clear flags from one area map layout to another. Progress is kept in
 * PlayerPrefs under keys status{area}_{stage}, where 2 means cleared. Once isAnnounced is 1,
 * neither the panel nor the migration runs again. Players without that clear are marked announced
 * with no other change.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnnounceUpdate : MonoBehaviour
{
    [SerializeField]
    GameObject announcePanel;

    void Start()
    {
        // Anyone without status1_1 == 2 gets isAnnounced = 1 at once, so clearing 1_1 later never
        // triggers the migration.
        if (PlayerPrefs.GetInt("status" + 1 + "_" + 1, 0) != 2)
        {
            //2.0未プレイ者はパネルはださない
            PlayerPrefs.SetInt("isAnnounced", 1);
            return;
        }
        if (PlayerPrefs.GetInt("isAnnounced", 0) == 1)
        {
            return;
        }
        // Marked announced as soon as the stages are moved, so a quit before the panel is closed
        // does not move them a second time.
        announcePanel.SetActive(true);

        changeClearedStatus();
        PlayerPrefs.SetInt("isAnnounced", 1);
    }


    public void CloseAnnouncePanel()
    {
        announcePanel.SetActive(false);
        PlayerPrefs.SetInt("isAnnounced", 1);
    }


    /// <summary>
    /// Reads every clear before writing any, because the remap writes into keys that other areas
    /// are read from. For example, 6 goes to 14 and 14 goes to 13, so a single pass would move a
    /// 6_y clear twice.
    /// </summary>
    void changeClearedStatus()
    {
        // Sized 19 by 7 so area and stage numbers index directly from 1. Row 0, row 18 and column
        // 0 stay unused.
        bool[,] isClears = new bool[19, 7];

        // Covers areas 1 to 17 and stages 1 to 6. A missing key reads as 0 and counts as not
        // cleared.
        for (int i = 1; i < 18; i++)
        {
            for (int y = 1; y < 7; y++)
            {
                if (PlayerPrefs.GetInt("status" + i + "_" + y) == 2)
                {
                    // i y が完了なら
                    isClears[i, y] = true;
                }

            }
        }

        // Runs between the snapshot and the write-back, so whatever it does to the status keys is
        // followed by the clears being written at their new positions.
        LevelLockChecker.UnlockAllStagesWithoutCleared();




        for (int i = 1; i < 18; i++)
        {
            for (int y = 1; y < 7; y++)
            {
                if (isClears[i, y])
                {
                    if (i == 6)//エリアマップ位置替え14
                    {
                        PlayerPrefs.SetInt("status" + 14 + "_" + y, 2);
                    }
                    else if (i == 8)//エリアマップ位置替え7
                    {
                        PlayerPrefs.SetInt("status" + 7 + "_" + y, 2);

                    }
                    else if (i == 9)////エリアマップ位置替え8
                    {
                        PlayerPrefs.SetInt("status" + 8 + "_" + y, 2);

                    }
                    else if (i == 10)////エリアマップ位置替え9
                    {
                        PlayerPrefs.SetInt("status" + 9 + "_" + y, 2);

                    }
                    else if (i == 11)////エリアマップ位置替え10
                    {
                        PlayerPrefs.SetInt("status" + 10 + "_" + y, 2);

                    }
                    else if (i == 14)////エリアマップ位置替え13
                    {
                        PlayerPrefs.SetInt("status" + 13 + "_" + y, 2);
                    }
                    else if (i == 16)////エリアマップ位置替え15
                    {
                        PlayerPrefs.SetInt("status" + 15 + "_" + y, 2);
                    }
                    else if (i == 7 && y < 4)////エリアマップ位置替え6
                    {
                        PlayerPrefs.SetInt("status" + 6 + "_" + (3 + y), 2);
                    }
                    else if (i == 7 && y >= 4)////エリアマップ位置替え16
                    {
                        PlayerPrefs.SetInt("status" + 16 + "_" + (y), 2);
                    }
                    else if (i == 13 && y < 4)////エリアマップ位置替え6
                    {
                        PlayerPrefs.SetInt("status" + 6 + "_" + (y), 2);
                    }
                    else if (i == 13 && y >= 4)////エリアマップ位置替え16
                    {
                        PlayerPrefs.SetInt("status" + 16 + "_" + (y-3), 2);
                    }

                    else if (i == 15 && y == 1)////エリアマップ位置替え11
                    {
                        PlayerPrefs.SetInt("status" + 11 + "_" + 1, 2);
                    }
                    else if (i == 15 && y == 2)////エリアマップ位置替え11
                    {
                        PlayerPrefs.SetInt("status" + 11 + "_" + 3, 2);
                    }
                    else if (i == 15 && y == 3)////エリアマップ位置替え11
                    {
                        PlayerPrefs.SetInt("status" + 11 + "_" + 4, 2);
                    }
                    else if (i == 15 && y == 6)////エリアマップ位置替え11
                    {
                        PlayerPrefs.SetInt("status" + 11 + "_" + 5, 2);
                    }
                    else if (i == 17 && y == 3)////エリアマップ位置替え11
                    {
                        PlayerPrefs.SetInt("status" + 11 + "_" + 2, 2);
                    }
                    else if (i == 17 && y == 4)////エリアマップ位置替え17
                    {
                        PlayerPrefs.SetInt("status" + 17 + "_" + 3, 2);
                    }
                    else if (i == 17 && y == 5)////エリアマップ位置替え17
                    {
                        PlayerPrefs.SetInt("status" + 17 + "_" + 6, 2);
                    }
                    else if (i == 17 && y == 6)////エリアマップ位置替え11
                    {
                        PlayerPrefs.SetInt("status" + 11 + "_" + 6, 2);
                    }
                    else
                    {
                        //普通のステージ
                        PlayerPrefs.SetInt("status" + i + "_" + y, 2);
                    }


                }
            }
        }
    }

}
