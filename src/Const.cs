/*
 * Holds game-wide tuning values, costs, purchase amounts and service IDs as static members. Most
 * are readonly fields. LineOpenCost is computed from AreaManager's openHeight, and the IAP arrays
 * are plain static arrays.
 */
using UnityEngine;
using I2.Loc;

public class Const
{
    public static readonly Color RedColor = new Color(1.0f, 0.333f, 0.333f);
    public static readonly float TouchDelay = 0.04f;

    public static readonly int AreaRandomRange = 4;
    /// <summary>
    /// CheezeManager spawns and indexes exactly this many characters.
    /// </summary>
    public static readonly int CheezeMax = 39;
    public static readonly int TicketMax = 5;
    /// <summary>
    /// Measured in seconds.
    /// </summary>
    public static readonly int TicketCooldown = 300; // 초 단위
    public static readonly float DROP_EMPTY = 0.0f;
    public static readonly float DROP_GEM = 3.0f;
    public static readonly float DROP_SEED = 88.0f;
    public static readonly float DROP_ITEM = 8.0f;
    public static readonly float DROP_ARTIFACT = 4.0f;
    public static readonly float zoomSpeed = 2.0f;
    public static readonly float zoomScale = 3.0f;

    /// <summary>
    /// Valid indexes run from 0 to 12.
    /// </summary>
    public static string AchievementId(int floor) { return aos_achievementIds[floor]; }
    public static string LeaderboardId() { return aos_leaderboardId; }

    /// <summary>
    /// openHeight 1 to 5 costs 30, 60, 150, 300 and 500. Any other value, including 0, costs 500.
    /// </summary>
    public static int LineOpenCost
    {
        get
        {
            switch (AreaManager.instance.openHeight)
            {
                case 1:
                    return 30;
                case 2:
                    return 60;
                case 3:
                    return 150;
                case 4:
                    return 300;
                case 5:
                    return 500;
                default:
                    return 500;
            }
        }
    }
    
    /// <summary>
    /// These three arrays are parallel by index, with six entries each.
    /// </summary>
    public static int[] IAP_NAME = { 50, 150, 300, 900, 1800, 3600 };
    public static int[] IAP_BONUS = new int[6] { 0, 0, 0, 0, 0, 0 };
    public static int[] IAP_GET = { 50, 150, 300, 900, 1800, 3600 };

    public static readonly int AdventureOpenCost = 50;
    public static readonly int AdventureSkipCost = 10;
    public static readonly int ChangeNameCost = 5;
    public static readonly int MinigameDoubleRewardCost = 5;
    /// <summary>
    /// Measured in seconds.
    /// </summary>
    public static readonly float AdventureTime = 60.0f;  // 초 단위
    public static readonly int AdventureRewardGemAmount = 3;
    public static readonly int SeedReward1 = 2;
    public static readonly int SeedReward2 = 3;
    public static readonly int SeedReward3 = 7;
    public static readonly float FeverDecrease = 0.01f;
    public static readonly float FeverIncrease = 0.01f;
    public static readonly int BonusInterval = 90;
    public static readonly int QuestInterval = 60;

    private static readonly string[] aos_achievementIds = {
        "ACHIEVEMENT_ID_01"
        ,"ACHIEVEMENT_ID_02"
        ,"ACHIEVEMENT_ID_03"
        ,"ACHIEVEMENT_ID_04"
        ,"ACHIEVEMENT_ID_05"
        ,"ACHIEVEMENT_ID_06"
        ,"ACHIEVEMENT_ID_07"
        ,"ACHIEVEMENT_ID_08"
        ,"ACHIEVEMENT_ID_09"
        ,"ACHIEVEMENT_ID_10"
        ,"ACHIEVEMENT_ID_11"
        ,"ACHIEVEMENT_ID_12"
        ,"ACHIEVEMENT_ID_13"
    };
    private static readonly string aos_leaderboardId = "LEADERBOARD_ID";
}
