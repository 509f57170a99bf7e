/// <summary>The stage that the unlock window is open for; 0 when none.</summary>
public class UnlockStageData
{
    public int m_stageNum;

    public void clear()
    {
        m_stageNum = 0;
    }
}
