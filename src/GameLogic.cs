using UnityEngine;

/// <summary>The running level's logic; there is none on the map.</summary>
public class GameLogic : MonoBehaviour
{
    public static GameLogic Singleton;
    public bool m_isLockQuit;

    void Awake()
    {
        Singleton = this;
    }
}
