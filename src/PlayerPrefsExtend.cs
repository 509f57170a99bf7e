/*
 * Reads an int array saved under a PlayerPrefs key as comma-separated text; when nothing is saved,
 * returns defaultSize copies of defaultValue.
 */
using System;
using UnityEngine;

/// <summary>Int arrays in PlayerPrefs, kept as comma-separated text.</summary>
public static class PlayerPrefsExtend
{
    public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
    {
        string text = PlayerPrefs.GetString(key, "");
        if (text == "")
        {
            int[] values = new int[defaultSize];
            Array.Fill(values, defaultValue);
            return values;
        }
        // For example, "3,0,2" gives [3,0,2].
        return Array.ConvertAll(text.Split(','), int.Parse);
    }
}
