/// <summary>The friends' results on the chosen stage.</summary>
public class UIFriendStageInfo : UIWindow
{
    public int mCurrentStage;
}
