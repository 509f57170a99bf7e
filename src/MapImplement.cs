using System;
using UnityEngine;

/// <summary>What MapController asks of a map: the 3D one (Map3D) or the UI one (UIMap).</summary>
public interface MapImplement
{
    void SetStageClickFunc(Action<int> func);
    void SetFriendListClickFunc(Action func);
    void FindBtn(int index, out Transform btn);
    void FindHead(out Transform head);
    void RefreshButton(Transform btn, int index, bool available);
    void SetStageHighLight(bool enable, int stageNumber);
    void SetClickedStage(int stage);
    int GetClickedStage();
    int GetClickedFriendList();
    void SetBlockInput(bool block);
    void MoveTo(Vector3 pos);
    Camera GetCamera();
    Transform GetCameraTarget();
    void ShowMap();
    void HideMap();
    bool IsShown();
    void Update();
}
