using UnityEngine;

/// <summary>A window of the UI: shown while its object is active.</summary>
public class UIWindow : MonoBehaviour
{
    public bool Visible { get { return gameObject.activeSelf; } }

    public void ShowWindow()
    {
        gameObject.SetActive(true);
    }

    /// <summary>Also what the window's close button calls.</summary>
    public virtual void HideWindow()
    {
        gameObject.SetActive(false);
    }
}
