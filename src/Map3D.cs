using UnityEngine;

/// <summary>
/// The 3D map: the scene's StageObjs and Head, seen by the camera under camera3DAnchor, which
/// follows the stages' path along z.
/// </summary>
public class Map3D : MapCommon, MapImplement
{
    private static float s_firstZ;
    private static float s_lastZ;

    public Map3D()
        : base(GameObject.Find("StageObjs").transform, GameObject.Find("Head").transform,
               GameObject.Find("camera3DAnchor").transform.GetChild(0).GetComponent<Camera>(),
               GameObject.Find("camera3DAnchor").transform)
    {
        Transform first, last;
        FindBtn(0, out first);
        FindBtn(GlobalVars.TotalStageCount - 1, out last);
        s_firstZ = first.localPosition.z;
        s_lastZ = last.localPosition.z;
    }

    /// <summary>z kept between the first and the last stage.</summary>
    public static float clampZ(float z)
    {
        return Mathf.Clamp(z, s_firstZ, s_lastZ);
    }

    public void MoveTo(Vector3 pos)
    {
        PlaceTarget(new Vector3(m_target.localPosition.x, m_target.localPosition.y, clampZ(pos.z)));
    }

    /// <summary>Centres the camera on the clicked stage (true) or on the head (false).</summary>
    public void CameraMove(bool toStage)
    {
        Transform btn;
        FindBtn(GetClickedStage() - 1, out btn);
        MoveTo(toStage ? btn.localPosition : m_head.localPosition);
    }

    public void ShowMap() { SetShown(true); }

    public void HideMap() { SetShown(false); }

    public bool IsShown() { return m_root.gameObject.activeSelf; }

    private void SetShown(bool shown)
    {
        m_root.gameObject.SetActive(shown);
        m_head.gameObject.SetActive(shown);
        m_camera.enabled = shown;
    }
}
