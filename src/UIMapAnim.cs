/// <summary>Shown while a key stage's expansion plays; closing it lets the head move on.</summary>
public class UIMapAnim : UIWindow
{
    /// <summary>
    /// Set by Awake to the window that woke last.
    /// </summary>
    public static UIMapAnim Instance;
    public MapData m_data;
    public bool m_playedMid;
    public bool m_finished;

    public bool IsShow { get { return Visible; } }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The flags are reset before the window shows, so a second expansion starts unplayed, and then
    /// MapController starts moving the map.
    /// </summary>
    public void show(MapData data)
    {
        m_data = data;
        m_playedMid = false;
        m_finished = false;
        ShowWindow();
        MapController.Instance.startExpanseMap();
    }

    public void playMid()
    {
        m_playedMid = true;
    }

    public void finishExpanse()
    {
        m_finished = true;
    }

    public override void HideWindow()
    {
        // Hiding comes first, then MapController is told, so closeAnimWindow sees the window
        // already hidden.
        base.HideWindow();
        MapController.Instance.closeAnimWindow();
    }
}
