/// <summary>A key stage of the map.</summary>
public class MapData
{
    public int m_level;
}
