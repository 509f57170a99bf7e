/// <summary>The hearts shown over the map.</summary>
public class UIMapHeart : UIWindow
{
}
