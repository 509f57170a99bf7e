/// <summary>The player's progress and the game's settings.</summary>
public static class GlobalVars
{
    public static int TotalStageCount;
    public static int AvailabeStageCount;
    public static int HeadStagePos;
    public static int StarInTotal;
    /// <summary>
    /// Open replaces it with an array of length TotalStageCount.
    /// </summary>
    public static int[] StageStarArray = new int[0];
    public static int LastStage;
    public static int[] PurchasedItemArray;
    /// <summary>
    /// Open sets this to false only for map=2d.
    /// </summary>
    public static bool Use3DMap = true;
    public static bool m_isWinNewLevel;
    public static bool DeveloperMode;
    public static bool InMapFTUE;
    public static int LanchgameNum;
    public static int CurStageNum;
    public static StageData CurStageData;
    /// <summary>
    /// Open sets it from "hearts", with this same default of 5.
    /// </summary>
    public static int HeartCount = 5;
    public static bool UseSFX = true;
    public static UnlockStageData m_unlockData = new UnlockStageData();
    /// <summary>The stages opened through the unlock window.</summary>
    public static int UnlockStageCount;

    /// <summary>
    /// Returns the count unchanged; Open sets it from "unlocked", which defaults to 0.
    /// </summary>
    public static int getUnlockStageCount()
    {
        return UnlockStageCount;
    }
}
