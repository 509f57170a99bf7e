using UnityEngine;

/// <summary>Holds the UI's windows as its children, shown or not.</summary>
public class UIWindowManager : MonoBehaviour
{
    public static UIWindowManager Singleton;

    void Awake()
    {
        Singleton = this;
    }

    /// <summary>The live window of that type, or null.</summary>
    public T GetUIWindow<T>() where T : UIWindow
    {
        T[] windows = GetComponentsInChildren<T>(true);
        return windows.Length > 0 ? windows[0] : null;
    }

    /// <summary>
    /// Makes the window from the prefab named after its type, shown or hidden, and in front of the
    /// other windows when onTop.
    /// </summary>
    public T CreateWindow<T>(bool show, bool onTop) where T : UIWindow, new()
    {
        GameObject go = Instantiate(Resources.Load(typeof(T).Name)) as GameObject;
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(0, 0, onTop ? -1 : 0);
        T window = go.AddComponent<T>();
        if (show)
        {
            window.ShowWindow();
        }
        else
        {
            window.HideWindow();
        }
        return window;
    }
}
