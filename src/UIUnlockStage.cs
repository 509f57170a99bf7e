/// <summary>Offers to unlock a story stage that is not open yet.</summary>
public class UIUnlockStage : UIWindow
{
    public static UIUnlockStage Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>Opens the window for the stage just tapped.</summary>
    public void show()
    {
        GlobalVars.m_unlockData.m_stageNum = GlobalVars.CurStageNum;
        ShowWindow();
    }
}
