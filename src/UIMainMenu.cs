/// <summary>The main menu shown over the map.</summary>
public class UIMainMenu : UIWindow
{
}
