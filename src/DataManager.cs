using UnityEngine;

/// <summary>The game's data: the map's key stages come from Resources/MapData.</summary>
public class DataManager
{
    public static DataManager Instance = new DataManager();

    public MapDatas m_mapDatas = new MapDatas((Resources.Load("MapData") as TextAsset).text);
}
