/// <summary>While Block is set, the map takes no taps.</summary>
public static class UIMask
{
    public static bool Block;
}
