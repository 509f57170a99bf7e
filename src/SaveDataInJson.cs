using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>The save: named ints in one JSON file under persistentDataPath, read on first use and written on each change.</summary>
public class SaveDataInJson
{
    public static readonly SaveDataInJson Instance = new SaveDataInJson();
    private Dictionary<string, int> m_values = new Dictionary<string, int>();

    private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "SaveData.json"); } }

    private SaveDataInJson()
    {
        if (File.Exists(FilePath))
        {
            m_values = JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath));
        }
    }

    public void SetInt(string key, int value)
    {
        m_values[key] = value;
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonSerializer.Serialize(m_values));
    }
}
