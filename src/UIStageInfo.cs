/// <summary>The chosen stage's details, opened by a tap on the stage.</summary>
public class UIStageInfo : UIWindow
{
}
