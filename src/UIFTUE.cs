using UnityEngine;

/// <summary>
/// The tutorial window. The map tutorial highlights the stage the head reached and grants the map
/// one tap there, which the tutorial's own tap spends.
/// </summary>
public class UIFTUE : UIWindow
{
    public bool m_canTouchMap;
    private int m_stage;

    public void LoadAndShowFTUE(string ftueName)
    {
        Debug.Log("FTUE " + ftueName);
        m_stage = GlobalVars.HeadStagePos;
        ShowWindow();
        MapController.Instance.SetStageHighLight("Stage" + m_stage, true);
        m_canTouchMap = true;
    }

    /// <summary>The tutorial's tap on the highlighted stage; it ends the map tutorial.</summary>
    public void OnClickStage()
    {
        MapController.Instance.OnStageClicked(m_stage);
        MapController.Instance.SetStageHighLight("Stage" + m_stage, false);
        HideWindow();
        GlobalVars.InMapFTUE = false;
    }
}
