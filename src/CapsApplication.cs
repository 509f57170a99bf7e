/// <summary>The application's settings.</summary>
public class CapsApplication
{
    public static CapsApplication Singleton = new CapsApplication();
    /// <summary>Scale of the 3D effects.</summary>
    public float Factor3D = 1f;
}
