using UnityEngine;

public static class UIToolkits
{
    /// <summary>The first descendant of that name, depth first, or null.</summary>
    public static Transform FindChild(Transform t, string name)
    {
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            Transform found = child.name == name ? child : FindChild(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
