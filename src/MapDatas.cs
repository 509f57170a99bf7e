using System;

/// <summary>The key stages, in ascending level.</summary>
public class MapDatas
{
    public MapData[] m_datas;

    /// <summary>One level a line.</summary>
    public MapDatas(string text)
    {
        string[] lines = text.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        m_datas = Array.ConvertAll(lines, line => new MapData { m_level = int.Parse(line) });
    }

    /// <summary>The index of the key stage whose level is GlobalVars.CurStageNum, else -1.</summary>
    public int isKeyStage()
    {
        return Array.FindIndex(m_datas, data => data.m_level == GlobalVars.CurStageNum);
    }

    /// <summary>The first key level at or beyond AvailabeStageCount, else TotalStageCount.</summary>
    public int getLimitLevel()
    {
        MapData data = Array.Find(m_datas, d => d.m_level >= GlobalVars.AvailabeStageCount);
        return data != null ? data.m_level : GlobalVars.TotalStageCount;
    }
}
