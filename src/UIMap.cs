using System;
using UnityEngine;

/// <summary>
/// The 2D map: a window over the UI camera ("Camera") whose prefab holds the stage buttons and the
/// head. Moving the map scrolls the window so that the position comes to the centre.
/// </summary>
public class UIMap : UIWindow, MapImplement
{
    private MapCommon m_common;

    private MapCommon Common
    {
        get
        {
            if (m_common == null)
            {
                m_common = new MapCommon(transform, transform.Find("Head"), GameObject.Find("Camera").GetComponent<Camera>(), transform);
            }
            return m_common;
        }
    }

    public void SetStageClickFunc(Action<int> func) { Common.SetStageClickFunc(func); }

    public void SetFriendListClickFunc(Action func) { Common.SetFriendListClickFunc(func); }

    public void FindBtn(int index, out Transform btn) { Common.FindBtn(index, out btn); }

    public void FindHead(out Transform head) { Common.FindHead(out head); }

    public void RefreshButton(Transform btn, int index, bool available) { Common.RefreshButton(btn, index, available); }

    public void SetStageHighLight(bool enable, int stageNumber) { Common.SetStageHighLight(enable, stageNumber); }

    public void SetClickedStage(int stage) { Common.SetClickedStage(stage); }

    public int GetClickedStage() { return Common.GetClickedStage(); }

    public int GetClickedFriendList() { return Common.GetClickedFriendList(); }

    public void SetBlockInput(bool block) { Common.SetBlockInput(block); }

    public Camera GetCamera() { return Common.GetCamera(); }

    public Transform GetCameraTarget() { return Common.GetCameraTarget(); }

    public void MoveTo(Vector3 pos)
    {
        Common.PlaceTarget(new Vector3(-pos.x, -pos.y, transform.localPosition.z));
    }

    public void ShowMap() { ShowWindow(); }

    public void HideMap() { HideWindow(); }

    public bool IsShown() { return Visible; }

    // Explicit, so that only MapController's call runs it and not the engine's frame as well.
    void MapImplement.Update() { Common.Update(); }
}
