using System.Collections.Generic;
using UnityEngine;

/// <summary>The friends at one stage: the first head shows, and a tap on it opens the list to every friend's head, or closes it.</summary>
public class UIFriendIconList3DModule : MonoBehaviour
{
    public List<FriendData> m_friends;
    public int m_stage;
    public bool m_isOpen;

    public static UIFriendIconList3DModule Create(Transform parent)
    {
        GameObject go = Instantiate(Resources.Load("UIFriendIconList3DModule")) as GameObject;
        go.transform.parent = parent;
        return go.AddComponent<UIFriendIconList3DModule>();
    }

    public void SetData(List<FriendData> friends, int stage)
    {
        m_friends = friends;
        m_stage = stage;
        m_isOpen = false;
    }

    public void OnClickFirstHead()
    {
        m_isOpen = !m_isOpen;
    }
}
