/// <summary>Shown instead of the stage info when no hearts are left.</summary>
public class UINoMoreHearts : UIWindow
{
    public bool NeedOpenStageInfoAfterClose;

    /// <summary>When asked to, closing opens the stage info that the tap wanted.</summary>
    public override void HideWindow()
    {
        base.HideWindow();
        if (NeedOpenStageInfoAfterClose)
        {
            NeedOpenStageInfoAfterClose = false;
            UIWindowManager.Singleton.GetUIWindow<UIStageInfo>().ShowWindow();
        }
    }
}
