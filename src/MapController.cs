/*
 * Drives the stage-selection map. It clamps the saved progress counters in GlobalVars, builds
 * either a UI map or a Map3D behind MapImplement, and caches each stage button and its first child
 * by zero-based index. Progress runs through a small state machine in CurState: Init leaves it in
 * cameraMove, cameraMoveFinish picks animation, headMove or free, and Update walks headMove to
 * openBtn to free while tweening the player's head marker from the previous stage to the newly
 * unlocked one. When a key stage has just been won, ShowMap prepares an expanse animation that
 * startExpanseMap plays as a coroutine to reveal stage buttons, and closeAnimWindow then hands
 * over to the head move. Map clicks arrive through registered callbacks and end in the stage info,
 * unlock or no-hearts windows, while friends are drawn as icon lists grouped by the stage they
 * reached.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MapController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null outside this component's lifetime.
    /// </summary>
    public static MapController Instance;

    public float HeadMoveTime = 1.0f;
    public float m_openPanelTime = 1.0f;

    /// <summary>
    /// Vertical gap between a stage button and the head marker placed over it; Init rewrites it per
    /// map type, 90 for the UI map and 3 for Map3D.
    /// </summary>
    private static float HeadYOffset = 90f;

    /// <summary>
    /// One-based stage the head is moving to; OpenNewButton sets it and Update resets it to -1 when
    /// the move ends, and values of 1 or less skip the move.
    /// </summary>
    public static int m_newStageNumber = -1;

    /// <summary>
    /// Countdown in seconds from HeadMoveTime to below zero; Update turns it into the head tween's
    /// progress.
    /// </summary>
    private float m_newStageMoveTime;
    public GameObject m_helpParticle;

    public TweenPosition m_moveTween;

    private UIStageInfo m_stageUI;
    /// <summary>
    /// Indexed by stage number minus one and filled in Init; m_stageScales holds each button's
    /// first child, which RefreshButton and the expanse animation show or hide.
    /// </summary>
    private Transform[] m_stageBtns;
    private Transform[] m_stageScales;

    /// <summary>
    /// Null when the UI map is in use, so callers must check it, as OnStageClicked does.
    /// </summary>
    public Map3D Map { get { return m_map as Map3D; } }
    private MapImplement m_map;

    private GameObject m_gameCamera;
    private CameraAttach m_attach;

    private Transform m_headTrans;
    public UIFriendIcon3D m_SelfHead;
    /// <summary>
    /// Friend icon lists keyed by one-based stage number, rebuilt from scratch by RefreshHeadIcons
    /// and looked up by OnFriendIconClicked.
    /// </summary>
    Dictionary<int, UIFriendIconList3DModule> mFriendIconDic = new Dictionary<int, UIFriendIconList3DModule>();

    /// <summary>
    /// Drives the expanse animation; Awake disables it and registers the finish callback that
    /// clears m_isWaitTween.
    /// </summary>
    public TweenPosition m_expanseTween;

    public float m_expanseTime = 3.0f;
    public float m_expanseBackTime = 1.0f;
    public float m_expanseStopTime = 0.3f;
    public float m_reopenMapUITime = 0.5f;

    private MapState m_state;

    /// <summary>
    /// open head particle
    /// </summary>
    private GameObject m_lightParticle;

    public static bool m_headNeedMove;
    /// <summary>
    /// Stages whose zero-based index is below this show their first child and stars in
    /// RefreshButton; ShowMap sets it to the start of a pending expanse so later stages stay
    /// hidden, and closeAnimWindow raises it to the expanse end.
    /// </summary>
    private int m_limitStage;

    public MapState CurState { get { return m_state; } set { m_state = value; } }

    public bool m_isNextLevel = true;

    /// <summary>
    /// Called when the map's camera move ends: an open expanse window keeps the animation state,
    /// otherwise a pending head move starts headMove, and otherwise the map goes free for input.
    /// </summary>
    public void cameraMoveFinish()
    {
        if (UIMapAnim.Instance.IsShow)
        {
            CurState = MapState.animation;
        }
        else
        {
            CurState = m_headNeedMove ? MapState.headMove : MapState.free;
        }
    }

    /// <summary>
    /// Normalises saved progress before any button index is derived from it, since later code
    /// indexes m_stageBtns with AvailabeStageCount - 1 and HeadStagePos.
    /// </summary>
    public void LoadData()
    {
        // Lower clamps run before the upper ones; with TotalStageCount 100, an AvailabeStageCount
        // of 0 becomes 1 and a HeadStagePos of 120 becomes 100.
        if (GlobalVars.AvailabeStageCount == 0)
        {
            GlobalVars.AvailabeStageCount = 1;
        }

        if (GlobalVars.AvailabeStageCount > GlobalVars.TotalStageCount)
        {
            GlobalVars.AvailabeStageCount = GlobalVars.TotalStageCount;
        }

        if (GlobalVars.HeadStagePos > GlobalVars.TotalStageCount)
        {
            GlobalVars.HeadStagePos = GlobalVars.TotalStageCount;
        }

        if (GlobalVars.HeadStagePos == 0)
        {
            GlobalVars.HeadStagePos = 1;
        }

        // Recomputed from StageStarArray rather than added to, so repeated calls give the same
        // total.
        GlobalVars.StarInTotal = 0;
        foreach (int i in GlobalVars.StageStarArray)
        {
            GlobalVars.StarInTotal += i;
        }

        GlobalVars.LastStage = GlobalVars.AvailabeStageCount;

        GlobalVars.PurchasedItemArray = PlayerPrefsExtend.GetIntArray("PurchasedItemArray",0,2);
    }

    /// <summary>
    /// Repeats LoadData's clamps without reloading purchases, then reattaches the player's icon to
    /// whatever head transform FindHead returns now and redraws friend icons.
    /// </summary>
    public void refresh()
    {
        if (GlobalVars.AvailabeStageCount == 0)
        {
            GlobalVars.AvailabeStageCount = 1;
        }

        if (GlobalVars.AvailabeStageCount > GlobalVars.TotalStageCount)
        {
            GlobalVars.AvailabeStageCount = GlobalVars.TotalStageCount;
        }

        if (GlobalVars.HeadStagePos > GlobalVars.TotalStageCount)
        {
            GlobalVars.HeadStagePos = GlobalVars.TotalStageCount;
        }

        if (GlobalVars.HeadStagePos == 0)
        {
            GlobalVars.HeadStagePos = 1;
        }

        GlobalVars.LastStage = GlobalVars.AvailabeStageCount;

        GlobalVars.StarInTotal = 0;
        foreach (int i in GlobalVars.StageStarArray)
        {
            GlobalVars.StarInTotal += i;
        }

        m_map.FindHead(out m_headTrans);

        // Reparented to the head's "Point" child with a zeroed local pose so the icon sits exactly
        // on the marker.
        m_SelfHead.transform.parent = m_headTrans.transform.Find("Point");
        m_SelfHead.transform.localPosition = Vector3.zero;
        m_SelfHead.transform.localRotation = Quaternion.Euler(Vector3.zero);
        RefreshHeadIcons();

        // Buttons are left untouched while the expanse animation runs.
        if (CurState != MapState.animation)
            RefreshButtons();

        // 改变当前关卡的图标.
        if (CurState == MapState.free || !m_headNeedMove)
        {
            // Forces the newest stage available and puts the head over it; skipped while a head
            // move is pending so the head keeps its starting stage.
            showNewButton(GlobalVars.AvailabeStageCount);
        }
    }

    /// <summary>
    /// Called from Start; LoadData must clamp the counts before the button arrays are sized and
    /// indexed, and the map must exist before buttons and the head are looked up.
    /// </summary>
    public void Init()
    {

        m_gameCamera = GameObject.Find("Camera");

        LoadData();

        m_stageUI = UIWindowManager.Singleton.GetUIWindow<UIStageInfo>();

        m_stageBtns = new Transform[GlobalVars.TotalStageCount];
        m_stageScales = new Transform[GlobalVars.TotalStageCount];

        m_attach = GameObject.Find("camera3DAnchor").GetComponent<CameraAttach>();

        GameObject stageObjs = GameObject.Find("StageObjs");
        if (!GlobalVars.Use3DMap)
        {
            m_map = UIWindowManager.Singleton.CreateWindow<UIMap>(true, false);
            HeadYOffset = 90f;
        }
        else
        {
            m_map = new Map3D();
            HeadYOffset = 3f;
        }

        // These callbacks route map clicks back to OnStageClicked and OnFriendIconClicked.
        m_map.SetStageClickFunc(OnStageClicked);
        m_map.SetFriendListClickFunc(OnFriendIconClicked);

        for (int i = 0; i < GlobalVars.TotalStageCount; ++i)
        {
            m_map.FindBtn(i, out m_stageBtns[i]);
            m_stageScales[i] = m_stageBtns[i].GetChild(0);
        }

        m_map.FindHead(out m_headTrans);

        // The self icon starts with the default texture; RefreshHeadIcons swaps in the player's
        // photo when fully logged in.
        GameObject selfHead = Instantiate(Resources.Load("UIFriendIconMe3D")) as GameObject;
        m_SelfHead = selfHead.AddComponent<UIFriendIcon3D>();
        m_SelfHead.onFinishLoadIcon(Resources.Load("MapPoint_UserIcon") as Texture2D);
        m_SelfHead.transform.parent = m_headTrans.transform.Find("Point");
        m_SelfHead.transform.localRotation = Quaternion.Euler(Vector3.zero);
        m_SelfHead.transform.localPosition = Vector3.zero;

        m_helpParticle = GameObject.Find("LevelHelpEffect");
        // The help effect starts hidden so the first SetStageHelp(true) places it; its
        // "LevelHelpEffect02" child stays active.
        m_helpParticle.SetActive(false);
        m_lightParticle = UIToolkits.FindChild(m_helpParticle.transform, "LevelHelpEffect02").gameObject;
        m_lightParticle.SetActive(true);

        ShowMap();
        RefreshButtons();
        // Starting in cameraMove means Update does nothing until cameraMoveFinish moves on.
        CurState = MapState.cameraMove;
        m_blockMove = true;
    }

    private int m_expanseStart;
    private int m_expanseEnd;
    /// <summary>
    /// Reports whether an expanse is due: only after a new level was won while a key stage applies,
    /// with from as that key stage's level and to as the next key stage's level, or TotalStageCount
    /// after the last one. For example, key levels 1, 16, 31 at index 1 give from 16 and to 31.
    /// Otherwise to gets the limit level and data stays null; an empty range returns false.
    /// </summary>
    private bool checkKeyStage(ref int from,ref int to,out MapData data)
    {
        int keyStageIndex = DataManager.Instance.m_mapDatas.isKeyStage();
        data = null;
        if (GlobalVars.m_isWinNewLevel && keyStageIndex >= 0)
        {
            data = DataManager.Instance.m_mapDatas.m_datas[keyStageIndex];
            from = DataManager.Instance.m_mapDatas.m_datas[keyStageIndex].m_level;
            if (keyStageIndex >= DataManager.Instance.m_mapDatas.m_datas.Length - 1)
            {
                to = GlobalVars.TotalStageCount;
            }
            else
            {
                to = DataManager.Instance.m_mapDatas.m_datas[keyStageIndex + 1].m_level;
            }
            return from != to;
        }
        // 记录当前一次开大地图之前的最大关，在做展开动画时使用.
        to = DataManager.Instance.m_mapDatas.getLimitLevel();
        return false;
    }

    public void ShowMap()
    {
        if (GameLogic.Singleton != null)
        {
            GameLogic.Singleton.m_isLockQuit = false;
        }

        if (GlobalVars.Use3DMap)
        {
            // The game camera is switched off while the 3D map shows; HideMap turns it back on.
            m_gameCamera.GetComponent<UICamera>().enabled = false;
            m_gameCamera.GetComponent<Camera>().enabled = false;
        }

        m_headNeedMove = false;

        // The head is behind the frontier, so a move toward the newest stage is armed and head and
        // camera start on the stage before it; count 7 puts them on stage 6. HeadStagePos is at
        // least 1, so the count is at least 2 here and index count - 2 is never negative.
        if (GlobalVars.HeadStagePos < GlobalVars.AvailabeStageCount)
        {
            m_headNeedMove = true;

            OpenNewButton(GlobalVars.AvailabeStageCount);
            int i = GlobalVars.AvailabeStageCount - 2;
            m_headTrans.localPosition = new Vector3(m_stageBtns[i].localPosition.x,
                                                    m_stageBtns[i].localPosition.y + HeadYOffset,
                                                    m_stageBtns[i].localPosition.z);
            MoveTo(m_stageBtns[i].localPosition);
        }
        else
        {
        	// No head move: the camera goes straight to the frontier stage, which is forced
        	// available.
        	MoveTo(m_stageBtns[GlobalVars.AvailabeStageCount-1].localPosition);
            showNewButton(GlobalVars.AvailabeStageCount);
        }
        MapData data = null;
        // A pending expanse overrides the placement above: head and camera go back to the first
        // stage of the range, stages from m_limitStage on stay hidden, and the heart and menu
        // windows wait until the expanse coroutine reopens them.
        if (checkKeyStage(ref m_expanseStart, ref m_expanseEnd, out data))
        {
            UIMapAnim.Instance.show(data);
            CurState = MapState.animation;
            m_limitStage = m_expanseStart;
            m_headNeedMove = true;
            OpenNewButton(GlobalVars.AvailabeStageCount);
            SetStageHelp(false);
            MoveTo(m_stageBtns[m_expanseStart - 1].localPosition);
            m_headTrans.localPosition = new Vector3(m_stageBtns[m_expanseStart - 1].localPosition.x, m_stageBtns[m_expanseStart - 1].localPosition.y + HeadYOffset, m_stageBtns[m_expanseStart - 1].localPosition.z);
        }
        else
        {
            m_limitStage = m_expanseEnd;
            UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().ShowWindow();
            UIWindowManager.Singleton.GetUIWindow<UIMainMenu>().ShowWindow();
        }
        if(GlobalVars.DeveloperMode)
            RefreshButtons();
        m_map.ShowMap();
        m_map.SetBlockInput(false);
        RefreshHeadIcons();
    }

    /// <summary>
    /// Reverses ShowMap's camera switch with SolidColor clearing; OnHide then hides the help effect
    /// and cancels any pending head move.
    /// </summary>
    public void HideMap()
    {
        if (GlobalVars.Use3DMap)
        {
            m_gameCamera.GetComponent<UICamera>().enabled = true;
            m_gameCamera.GetComponent<Camera>().enabled = true;
            m_gameCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        }

        m_map.HideMap();
        UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().HideWindow();

        OnHide();
    }

    public bool IsMapShown()
    {
        return m_map.IsShown();
    }

    /// <summary>
    /// Plays the expanse prepared by ShowMap, putting the head on its first stage and using the
    /// range stored by checkKeyStage.
    /// </summary>
    public void startExpanseMap()
    {
        CurState = MapState.animation;
        m_headTrans.localPosition = new Vector3(m_stageBtns[m_expanseStart - 1].localPosition.x, m_stageBtns[m_expanseStart - 1].localPosition.y + HeadYOffset, m_stageBtns[m_expanseStart - 1].localPosition.z);
        StartCoroutine(expanseStage(m_expanseStart, m_expanseEnd));

    }
    /// <summary>
    /// Raised before each expanse tween plays and cleared by the finish callback set in Awake; the
    /// coroutine polls it every frame.
    /// </summary>
    public bool m_isWaitTween = false;

    void onFinishExpanseTween()
    {
        m_isWaitTween = false;
    }
    /// <summary>
    /// Two tween legs: forward from the from-stage's z to the to-stage's z over m_expanseTime,
    /// revealing buttons as the interpolated z passes them, then back to the from-stage over
    /// m_expanseBackTime, with m_expanseStopTime pauses around them.
    /// </summary>
    IEnumerator expanseStage(int from, int to)
    {
        yield return new WaitForSeconds(m_expanseStopTime);

        Transform fromBtn = m_stageBtns[from - 1];
        Transform toBtn = m_stageBtns[to - 1];

        float zFrom = fromBtn.localPosition.z;
        float zTo = toBtn.localPosition.z;

        // As a zero-based index, from is the first stage after the key stage.
        int checkIndex = from;
        m_expanseTween.from.z = Map3D.clampZ(zFrom);
        m_expanseTween.to.z = Map3D.clampZ(zTo);
        m_expanseTween.duration = m_expanseTime;
        m_expanseTween.ResetToBeginning();
        m_expanseTween.Play(true);
        m_isWaitTween = true;
        while (m_isWaitTween)
        {
            // Tracks the tween with unclamped z so it compares with raw button positions; at most
            // one button is revealed per frame, and the check expects z to grow from from toward
            // to.
            float z = Mathf.Lerp(zFrom, zTo, m_expanseTween.tweenFactor);
            if (z >= m_stageBtns[checkIndex].localPosition.z)
            {
                m_stageScales[checkIndex].gameObject.SetActive(true);
                TweenScale ts = m_stageScales[checkIndex].gameObject.GetComponent<TweenScale>();
                ts.ResetToBeginning();
                ts.Play(true);
                checkIndex++;
            }
            yield return null;
        }
        UIMapAnim.Instance.playMid();
        // One more button is revealed after the forward leg if the loop stopped short of the range
        // end.
        if (checkIndex < to)
        {
            m_stageScales[checkIndex].gameObject.SetActive(true);
            TweenScale ts = m_stageScales[checkIndex].gameObject.GetComponent<TweenScale>();
            ts.ResetToBeginning();
            ts.Play(true);
        }
        yield return new WaitForSeconds(m_expanseStopTime);

        // The back leg starts where the forward leg ended.
        m_expanseTween.from = m_expanseTween.to;
        m_expanseTween.to.z = Map3D.clampZ(m_stageBtns[from - 1].localPosition.z);
        m_expanseTween.duration = m_expanseBackTime;
        m_expanseTween.ResetToBeginning();
        m_expanseTween.Play(true);
        m_isWaitTween = true;
        while (m_isWaitTween)
        {
            yield return null;
        }
        UIMapAnim.Instance.finishExpanse();
        m_expanseTween.enabled = false;

        yield return new WaitForSeconds(m_reopenMapUITime);
        UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().ShowWindow();
        UIWindowManager.Singleton.GetUIWindow<UIMainMenu>().ShowWindow();
    }
    /// <summary>
    /// Called when the expanse window closes: starts the head move armed in ShowMap and lifts the
    /// reveal limit to the range end.
    /// </summary>
    public void closeAnimWindow()
    {
        CurState = MapState.headMove;
        m_limitStage = m_expanseEnd;
    }
    void Start()
    {
        Init();
    }

    /// <summary>
    /// Runs before Start, so the expanse tween is disabled and its callback registered before Init
    /// and ShowMap use it.
    /// </summary>
    void Awake()
    {
        Instance = this;
        m_expanseTween.enabled = false;
        m_expanseTween.SetOnFinished(onFinishExpanseTween);
    }

    void OnDestroy()
    {
        Instance = null;
    }


    public bool m_blockMove = false;

    public void Update()
    {
        if (CurState == MapState.headMove)
        {
            // A move needs a previous stage to start from, so stage 1 or no pending stage (-1)
            // goes straight to openBtn.
            if (m_newStageNumber > 1)
            {
                // The mask stays blocked through the move and after it, until OnStageClicked or
                // the tutorial branch below lifts it.
                UIMask.Block = true;
                m_newStageMoveTime -= Time.deltaTime;

                if (m_newStageMoveTime < 0)
                {
                    // Move finished: the head snaps onto the new stage, HeadStagePos is saved as
                    // the frontier, and the new and previous buttons are refreshed.
                    CurState = MapState.openBtn;
                    RefreshButtonStar(m_newStageNumber);
                    AddStagePartile(m_newStageNumber);

                    m_headTrans.localPosition = new Vector3(m_stageBtns[m_newStageNumber - 1].localPosition.x,
                        m_stageBtns[m_newStageNumber - 1].localPosition.y + HeadYOffset,
                        m_stageBtns[m_newStageNumber - 1].localPosition.z);

                    GlobalVars.HeadStagePos = GlobalVars.AvailabeStageCount;
                    SaveDataInJson.Instance.SetInt("HeadStagePos", GlobalVars.HeadStagePos);

                    RefreshButton(m_newStageNumber - 1);
                    if (m_newStageNumber >= 2)
                    {
                        RefreshButton(m_newStageNumber - 2);
                    }

                    // Reaching stage 2 starts the map tutorial instead of opening the stage; on
                    // the 3D map the game camera comes back with Depth clearing so the tutorial
                    // draws over the map.
                    if (m_newStageNumber == 2)
                    {

                        GlobalVars.InMapFTUE = true;
                        UIFTUE ui = UIWindowManager.Singleton.GetUIWindow<UIFTUE>();
                        if (ui == null)
                        {
                            ui = UIWindowManager.Singleton.CreateWindow<UIFTUE>(false, true);
                        }
                        ui.LoadAndShowFTUE(@"FTUEMapEnd");
                        if (GlobalVars.Use3DMap)
                        {
                            m_gameCamera.GetComponent<UICamera>().enabled = true;
                            m_gameCamera.GetComponent<Camera>().enabled = true;
                            m_gameCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
                        }
                    }
                    else
                    {
                        // Captured before m_newStageNumber is reset to -1 below, because the
                        // delayed call runs later.
                        int stageNumber = m_newStageNumber;
                        bool isRated = false;

                        // After m_openPanelTime seconds the new stage is selected and opened as if
                        // clicked.
                        Timer.AddDelayFunc(m_openPanelTime, () =>
                        {
                            if (GlobalVars.LanchgameNum == 2 && isRated)
                            {

                            }
                            else
                            {
                                m_map.SetClickedStage(stageNumber);
                                OnStageClicked();
                            }
                        });
                    }
                    m_newStageNumber = -1;
                    m_map.SetBlockInput(false);
                }
                else
                {
                    m_map.SetBlockInput(true);
                    Vector3 to = new Vector3(m_stageBtns[m_newStageNumber - 1].localPosition.x,
                        m_stageBtns[m_newStageNumber - 1].localPosition.y + HeadYOffset,
                        m_stageBtns[m_newStageNumber - 1].localPosition.z);

                    // The start point is the previous stage's button, raised by the same offset.
                    Vector3 from = m_stageBtns[m_newStageNumber - 2].localPosition;
                    from.y += HeadYOffset;

                    m_moveTween.from = from;
                    m_moveTween.to = to;

                    // Progress rises from 0 to 1 as the countdown falls; with HeadMoveTime 1.0 and
                    // 0.25 s left, the tween is sampled at 0.75, and the camera follows the head.
                    m_moveTween.Sample(1.0f - m_newStageMoveTime / HeadMoveTime, false);
                    m_headTrans.localPosition = m_moveTween.value;

                    MoveTo(m_headTrans.localPosition);
                }
            }
            else
            {
                if (GlobalVars.AvailabeStageCount < 1)
                {
                    GlobalVars.AvailabeStageCount = 1;
                }

                CurState = MapState.openBtn;
            }
        }
        else if (CurState == MapState.openBtn)
        {
            // openBtn lasts one frame: it goes free, forces the newest stage available and shows
            // the help effect.
            CurState = MapState.free;
            showNewButton(GlobalVars.AvailabeStageCount);
            SetStageHelp(true);
        }
        else if (CurState == MapState.free)
        {
            // The help effect comes back whenever the stage info window is hidden; SetStageHelp
            // returns early if it is already shown.
            m_headNeedMove = false;
            if (!m_stageUI.Visible)
            {
                SetStageHelp(true);
                // 选择关卡的UI被关闭.再开.
            }
        }

        // During the map tutorial the map gets no Update and the mask is lifted.
        if (GlobalVars.InMapFTUE)
        {
            UIMask.Block = false;
        }
        else
        {
            m_map.Update();

        }
    }

    /// <summary>
    /// stageNum is one-based; child "Star" + n shows when the stage has at least n stars, so 2
    /// stars show Star1 and Star2 and hide Star3. Missing children are skipped.
    /// </summary>
    public void RefreshButtonStar(int stageNum)
    {
        for (int i = 1; i <= 3; ++i)
        {
            if (GlobalVars.StageStarArray[stageNum - 1] >= i)
            {
                Transform star = UIToolkits.FindChild(m_stageBtns[stageNum - 1], "Star" + i);
                if (star)
                {
                    star.gameObject.SetActive(true);
                }
            }
            else
            {
                Transform star = UIToolkits.FindChild(m_stageBtns[stageNum - 1], "Star" + i);
                if (star)
                {
                    star.gameObject.SetActive(false);
                }
            }
        }
    }

    public void OnHide()
    {
        SetStageHelp(false);
        m_newStageNumber = -1;
    }

    /// <summary>
    /// Arms a head move: Update counts HeadMoveTime down and walks the head from stage stageNum - 1
    /// to stageNum.
    /// </summary>
    public void OpenNewButton(int stageNum)
    {
        m_newStageNumber = stageNum;
        m_newStageMoveTime = HeadMoveTime;
    }

    /// <summary>
    /// i is zero-based and two rules apply. For the map's button state, stages below the frontier
    /// are available (count 5 makes indices 0 to 3 available, index 4 not) unless developer mode or
    /// forceAvailable. For the first child and stars only i &lt; m_limitStage counts, so stages
    /// held back for the expanse stay hidden.
    /// </summary>
    public void RefreshButton(int i, bool forceAvailable = false)
    {
        bool available = false;
        if (!GlobalVars.DeveloperMode && i >= GlobalVars.AvailabeStageCount - 1)
        {
            available = false;
        }
        else
        {
            available = true;
        }

        if (forceAvailable)
        {
            available = true;
        }

        m_map.RefreshButton(m_stageBtns[i], i, available);

        available = i < m_limitStage;
        if (GlobalVars.DeveloperMode)
        {
            available = true;
        }

        // The button itself is active in every case; only its first child is hidden.
        m_stageBtns[i].gameObject.SetActive(true);
        if (available)
        {
            m_stageScales[i].gameObject.SetActive(true);

            for (int j = 1; j <= 3; j++)
            {
                Transform star = UIToolkits.FindChild(m_stageBtns[i], "Star" + j);

                if (star != null)
                {
                    if (GlobalVars.StageStarArray[i] >= j)
                    {
                        star.gameObject.SetActive(true);
                    }
                    else
                    {
                        star.gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            m_stageScales[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// num is one-based; forcing it available is how the frontier stage becomes clickable after
    /// RefreshButton marked it unavailable, and the head is placed above it.
    /// </summary>
    public void showNewButton(int num)
    {
        num--;
        RefreshButton(num, true);
        m_headTrans.localPosition = new Vector3(m_stageBtns[num].localPosition.x, m_stageBtns[num].localPosition.y + HeadYOffset, m_stageBtns[num].localPosition.z);
    }

    /// <summary>
    /// RefreshButton(i, false) leaves the frontier unavailable, so in free state showNewButton
    /// re-forces it afterwards.
    /// </summary>
    public void RefreshButtons()
    {
        for (int i = 0; i < GlobalVars.TotalStageCount; i++)
        {
            RefreshButton(i, false);
            RefreshButtonStar(i + 1);
        }
        if (CurState == MapState.free)
        {
            showNewButton(GlobalVars.AvailabeStageCount);
        }
    }

    public void RefreshHeadIcons()
    {
        // A fully logged-in player gets a loading state while the photo loads into
        // onFinishLoadIcon; others get the default texture.
        if (LoginManager.Instance.IsFullLogin)
        {
            m_SelfHead.SetToLoading();
            LoginManager.Instance.GetMySelfHeadPhoto(m_SelfHead.onFinishLoadIcon);
        }
        else
        {
            m_SelfHead.SetTexture(Resources.Load("MapPoint_UserIcon") as Texture2D);
        }

        // Existing lists are destroyed and rebuilt, so each call fully replaces the friend icons.
        foreach (UIFriendIconList3DModule UI in mFriendIconDic.Values)
        {
            UnityEngine.Object.Destroy(UI.gameObject);
        }

        mFriendIconDic.Clear();
        List<FriendData> friends = LoginManager.Instance.m_kiiFriends;
        Dictionary<int, List<FriendData>> stageDic = new Dictionary<int, List<FriendData>>();
        // Friends are grouped by m_totalLevel; values of 0 or below are dropped, and stages above
        // TotalStageCount get no icon because the loop below visits only 1 to TotalStageCount.
        foreach (FriendData data in friends)
        {
            int stage = data.m_totalLevel;
            if (stage > 0)
            {
                if (!stageDic.ContainsKey(stage))
                {
                    stageDic[stage] = new List<FriendData>();
                }
                stageDic[stage].Add(data);
            }
        }
        for (int j = 0; j < GlobalVars.TotalStageCount; ++j)
        {
            if (stageDic.ContainsKey(j + 1))
            {
                UIFriendIconList3DModule friendList = UIFriendIconList3DModule.Create(null);
                friendList.SetData(stageDic[j + 1], j + 1);
                friendList.transform.parent = m_stageBtns[j];
                // Offset in the button's local space that puts the list beside it.
                friendList.transform.localPosition = new Vector3(3f, 1.1f, 0);
                friendList.transform.localRotation = Quaternion.Euler(Vector3.zero);
                mFriendIconDic.Add(j + 1, friendList);
            }
        }
    }

    public void SetStageHighLight(string stage_name, bool enable)
    {
        // Drops the first five characters and parses the rest, so a name like "Stage12" gives 12;
        // int.Parse throws FormatException for a non-integer rest, and Substring throws for a name
        // shorter than five.
        int stageNumber = int.Parse(stage_name.Substring(5));
        m_map.SetStageHighLight(enable, stageNumber);
    }

    /// <summary>
    /// Shows or hides the help effect on the frontier stage; a request matching the current state
    /// returns at once, so calls from Update every frame don't restart the particles.
    /// </summary>
    public void SetStageHelp(bool vis)
    {
        if (m_helpParticle.activeSelf == vis)
        {
            return;
        }

        if (vis)
        {

            //先获得当前关的信息.
            StageData stageData = new StageData();
            // The story-stage check is made on the head's stage.
            stageData.LoadStageData(GlobalVars.HeadStagePos);

            m_helpParticle.SetActive(vis);
            m_helpParticle.transform.parent = m_stageBtns[GlobalVars.AvailabeStageCount - 1];
            //WARNNING:如果剧情关的美术图片有变更，请确保此处的数字的同步修改.
            if (stageData.IsStoryStage != 1)
            {
                m_helpParticle.transform.localPosition = Vector3.zero;
            }
            else
            {
                m_helpParticle.transform.localPosition = new Vector3(-0.26f, 0f, -0.6f);
            }

            // Scaled by the device's 3D factor on x and y with z fixed at 200, the same scale
            // AddStagePartile uses.
            m_helpParticle.transform.localScale = new Vector3(580 * CapsApplication.Singleton.Factor3D, 580 * CapsApplication.Singleton.Factor3D, 200);
            m_helpParticle.GetComponent<ParticleSystem>().Play(true);
            // Children named "REF_064" are shown only when the effect is within the map camera's
            // view.
            bool isInCamera = Utils.IsShowInCamera(m_map.GetCamera(), m_helpParticle);
            Animator[] animators = m_helpParticle.GetComponentsInChildren<Animator>(true);
            foreach (Animator animator in animators)
            {
                if (animator.gameObject.name == "REF_064")
                {
                    animator.gameObject.SetActive(isInCamera);
                }
            }

            m_isNextLevel = false;
        }
        else
        {
            m_helpParticle.GetComponent<ParticleSystem>().Stop();
            m_helpParticle.SetActive(false);
        }
    }

    /// <summary>
    /// Spawns an opened-stage effect under the one-based stage's button; no reference to it is kept
    /// here.
    /// </summary>
    public void AddStagePartile(int stageNumber)
    {
        GameObject effect = Instantiate(Resources.Load("LevelOpenedEffect")) as GameObject;
        effect.transform.parent = m_stageBtns[stageNumber - 1];
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = new Vector3(580 * CapsApplication.Singleton.Factor3D, 580 * CapsApplication.Singleton.Factor3D, 200);
        effect.GetComponent<ParticleSystem>().Play(true);
    }

    public void OnFriendIconClicked()
    {
        if (GlobalVars.UseSFX)
        {
            AudioController.Play("Button");
        }

        // The map reports the clicked list by one-based stage; a stage with no list does nothing.
        int index = m_map.GetClickedFriendList();
        Debug.Log("m_curClickFriendList " + index);
        if (mFriendIconDic.ContainsKey(index))
        {
            mFriendIconDic[index].OnClickFirstHead();
        }
    }

    /// <summary>
    /// Ignored outside the free state, so clicks during camera moves, head moves or the expanse
    /// don't open a stage.
    /// </summary>
    public void OnStageClicked(int stage)
    {
        if (CurState != MapState.free)
        {
            return;
        }

        m_map.SetClickedStage(stage);
        OnStageClicked();
    }

    /// <summary>
    /// Update also calls this directly after a head move, bypassing the free-state check.
    /// </summary>
    public void OnStageClicked()
    {
        UIMask.Block = false;

        UIFTUE ui = UIWindowManager.Singleton.GetUIWindow<UIFTUE>();
        // During the map tutorial a click goes through only when the tutorial allows it, and each
        // allowed click uses that permission up.
        if (GlobalVars.InMapFTUE && !ui.m_canTouchMap)
        {
            return;
        }

        if (ui != null)
        {
            ui.m_canTouchMap = false;
        }

        SetStageHelp(false);

        if (GlobalVars.UseSFX)
        {
            AudioController.Play("Button");
        }

        GlobalVars.CurStageNum = m_map.GetClickedStage();
        GlobalVars.CurStageData = StageData.CreateStageData();
        GlobalVars.LastStage = GlobalVars.CurStageNum;
        // Only the frontier stage counts as a new level; checkKeyStage reads this flag on the next
        // ShowMap.
        GlobalVars.m_isWinNewLevel = GlobalVars.CurStageNum == GlobalVars.AvailabeStageCount;

        // With no hearts the no-hearts window opens and is told to open stage info after it
        // closes; stage data is then not loaded here.
        if (GlobalVars.HeartCount <= 0)
        {
            UIWindowManager.Singleton.GetUIWindow<UINoMoreHearts>().NeedOpenStageInfoAfterClose = true;
            UIWindowManager.Singleton.GetUIWindow<UINoMoreHearts>().ShowWindow();
            return;
        }

        GlobalVars.CurStageData.LoadStageData(GlobalVars.CurStageNum);

        int maxLevelNum = GlobalVars.getUnlockStageCount();
        GlobalVars.m_unlockData.clear();
        // A locked story stage beyond the unlocked count opens the unlock window; every other
        // stage opens stage info, friend info and, on the 3D map, the camera move.
        if (GlobalVars.CurStageData.IsStoryStage == 1
            //剧情低档有0和1之分， 0表示低档，1表示完全开启.
            && GlobalVars.CurStageData.NotUnlockStoryFlag == 0
            //当前选择的剧情关卡小于等于已解锁的关卡数，则不弹解锁窗口
            && GlobalVars.CurStageNum > maxLevelNum)
        {
            UIUnlockStage.Instance.show();
        }
        else
        {
            UIWindowManager.Singleton.GetUIWindow<UIStageInfo>().ShowWindow();
            Map?.CameraMove(true);

            UIWindowManager.Singleton.GetUIWindow<UIFriendStageInfo>().mCurrentStage = GlobalVars.CurStageNum;
            UIWindowManager.Singleton.GetUIWindow<UIFriendStageInfo>().ShowWindow();
        }

    }

    public void MoveTo(Vector3 pos)
    {
        m_map.MoveTo(pos);
    }


    /// <summary>
    /// Local z of the map camera's target.
    /// </summary>
    public float GetCameraPositionZ()
    {
        Transform target = m_map.GetCameraTarget();
        return target.localPosition.z;
    }

    /// <summary>
    /// Casts a ray from a screen point through the map camera and returns every hit;
    /// Physics.RaycastAll returns hits in no set order.
    /// </summary>
    public RaycastHit[] GetCameraAllHit(Vector3 screenpoint)
    {
        Camera cam = m_map.GetCamera();
        Ray ray = cam.ScreenPointToRay(screenpoint);
        return Physics.RaycastAll(ray);
    }
}
