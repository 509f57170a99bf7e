using System;
using UnityEngine;

/// <summary>
/// A stage's settings, from Resources/StageData: one line a stage, "stage IsStoryStage
/// NotUnlockStoryFlag". A stage without a line is a plain stage.
/// </summary>
public class StageData
{
    public int IsStoryStage;
    public int NotUnlockStoryFlag;

    public static StageData CreateStageData()
    {
        return new StageData();
    }

    public void LoadStageData(int stage)
    {
        IsStoryStage = 0;
        NotUnlockStoryFlag = 0;
        foreach (string line in (Resources.Load("StageData") as TextAsset).text.Split('\n'))
        {
            string[] fields = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (fields.Length == 3 && int.Parse(fields[0]) == stage)
            {
                IsStoryStage = int.Parse(fields[1]);
                NotUnlockStoryFlag = int.Parse(fields[2]);
            }
        }
    }
}
