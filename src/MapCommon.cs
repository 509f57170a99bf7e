using System;
using UnityEngine;

/// <summary>
/// What Map3D and UIMap do alike: the stage buttons "Stage1".."StageN" under one root, the head,
/// the click callbacks, turning a tap into a stage or friend list click, and reporting to
/// MapController that the camera settled after the camera target was placed.
/// </summary>
public class MapCommon
{
    protected Transform m_root;
    protected Transform m_head;
    protected Transform m_target;
    protected Camera m_camera;
    private Action<int> m_stageClickFunc;
    private Action m_friendListClickFunc;
    private bool m_blockInput;
    private bool m_cameraMoved;
    private int m_clickedStage;
    private int m_clickedFriendList;

    public MapCommon(Transform root, Transform head, Camera camera, Transform target)
    {
        m_root = root;
        m_head = head;
        m_camera = camera;
        m_target = target;
    }

    public void SetStageClickFunc(Action<int> func) { m_stageClickFunc = func; }

    public void SetFriendListClickFunc(Action func) { m_friendListClickFunc = func; }

    public void FindBtn(int index, out Transform btn) { btn = m_root.Find("Stage" + (index + 1)); }

    public void FindHead(out Transform head) { head = m_head; }

    /// <summary>Only an available button answers taps.</summary>
    public void RefreshButton(Transform btn, int index, bool available)
    {
        btn.GetComponent<Collider>().enabled = available;
    }

    public void SetStageHighLight(bool enable, int stageNumber)
    {
        Transform btn;
        FindBtn(stageNumber - 1, out btn);
        btn.Find("HighLight").gameObject.SetActive(enable);
    }

    public void SetClickedStage(int stage) { m_clickedStage = stage; }

    public int GetClickedStage() { return m_clickedStage; }

    public int GetClickedFriendList() { return m_clickedFriendList; }

    public void SetBlockInput(bool block) { m_blockInput = block; }

    public Camera GetCamera() { return m_camera; }

    public Transform GetCameraTarget() { return m_target; }

    /// <summary>Puts the camera target at pos; the next Update tells MapController it settled.</summary>
    public void PlaceTarget(Vector3 pos)
    {
        m_target.localPosition = pos;
        m_cameraMoved = true;
    }

    public void Update()
    {
        if (m_cameraMoved)
        {
            m_cameraMoved = false;
            MapController.Instance.cameraMoveFinish();
        }

        if (!Input.GetMouseButtonDown(0) || m_blockInput || UIMask.Block)
        {
            return;
        }

        foreach (RaycastHit hit in MapController.Instance.GetCameraAllHit(Input.mousePosition))
        {
            UIFriendIconList3DModule list = hit.collider.GetComponent<UIFriendIconList3DModule>();
            if (list != null)
            {
                m_clickedFriendList = list.m_stage;
                m_friendListClickFunc();
                return;
            }
            // "StageN": the number from character 5 on, as MapController.SetStageHighLight reads it.
            if (hit.collider.name.StartsWith("Stage"))
            {
                m_stageClickFunc(int.Parse(hit.collider.name.Substring(5)));
                return;
            }
        }
    }
}
