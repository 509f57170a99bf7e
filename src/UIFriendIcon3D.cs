using UnityEngine;

/// <summary>A head icon on the map: its texture, or loading while the photo loads.</summary>
public class UIFriendIcon3D : MonoBehaviour
{
    public Texture2D m_texture;
    public bool m_isLoading;

    public void SetToLoading()
    {
        m_isLoading = true;
        m_texture = null;
    }

    public void SetTexture(Texture2D texture)
    {
        m_texture = texture;
    }

    public void onFinishLoadIcon(Texture2D texture)
    {
        m_isLoading = false;
        SetTexture(texture);
    }
}
