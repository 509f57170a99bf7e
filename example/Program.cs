// The host's part, which Unity and the game's other scenes play in the real game: builds the scene
// and the blank placeholder prefabs that the map looks up, sets the player's progress from the
// arguments, runs the frames, delivers taps and prints the map's status.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class MapHost
{
    /// <summary>
    /// Run advances time in steps of this size, so Run(SettleTime) runs about 200 frames of 0.05
    /// seconds each.
    /// </summary>
    public const float FrameTime = 0.05f;
    /// <summary>Frame time after each action: every delay and animation of the map ends within it.</summary>
    public const float SettleTime = 10f;
    /// <summary>
    /// An argument is an action when its part before the first '=' is one of these names; every
    /// other argument is a setting for Open.
    /// </summary>
    private static readonly string[] Actions = { "tap", "friend", "close", "tutorial", "hide", "show", "refresh", "wait" };
    private static Transform s_stageObjs, s_head;

    public static void Main(string[] args)
    {
        // Settings go to Open before any action runs, wherever they appear, so "tap=3 available=5"
        // opens with five available stages and only then taps. Actions then run in the order
        // given.
        Console.WriteLine("open: " + Open(args.Where(a => !IsAction(a)).ToArray()));
        foreach (string action in args.Where(IsAction))
        {
            Console.WriteLine(action + ": " + Act(action));
        }
    }

    private static bool IsAction(string arg)
    {
        // An argument without '=' keeps its whole text as its name.
        return Actions.Contains(arg.Split('=')[0]);
    }

    /// <summary>A new scene with the settings `name=value`, then the map opens and settles.</summary>
    public static string Open(params string[] settings)
    {
        // Each setting becomes name to value, where the value is everything after the first '='.
        // For example, "stars=3,2" gives "stars" to "3,2". A setting without '=' maps to its whole
        // text, because IndexOf gives -1. A repeated name makes ToDictionary throw.
        Dictionary<string, string> s = settings.ToDictionary(a => a.Split('=')[0], a => a.Substring(a.IndexOf('=') + 1));
        // A missing setting takes the default, and a value that is not a number makes int.Parse
        // throw.
        int Number(string key, int otherwise) => s.ContainsKey(key) ? int.Parse(s[key]) : otherwise;
        // Only the exact value "2d" picks the 2D map; any other value, or none, keeps the 3D map.
        GlobalVars.Use3DMap = !s.ContainsKey("map") || s["map"] != "2d";
        GlobalVars.TotalStageCount = Number("total", 50);
        GlobalVars.AvailabeStageCount = Number("available", 1);
        GlobalVars.HeadStagePos = Number("head", 1);
        // The star array is always sized to the stage count. Listed stars fill it from index 0 and
        // the rest stay 0, so total=5 stars=3,1 gives [3,1,0,0,0]. More stars than stages makes
        // CopyTo throw.
        GlobalVars.StageStarArray = new int[GlobalVars.TotalStageCount];
        Numbers(s.GetValueOrDefault("stars", "")).CopyTo(GlobalVars.StageStarArray, 0);
        GlobalVars.HeartCount = Number("hearts", 5);
        // With won=N the map opens as if stage N was just won; without it the stage is 0 and the
        // flag is false.
        GlobalVars.CurStageNum = Number("won", 0);
        GlobalVars.m_isWinNewLevel = s.ContainsKey("won");
        GlobalVars.UnlockStageCount = Number("unlocked", 0);
        // Both are cleared so a tutorial or input block left by an earlier Open does not carry
        // over.
        GlobalVars.InMapFTUE = UIMask.Block = false;
        // Standing in for a sign-in: signed in with a placeholder photo and friends at those levels.
        LoginManager.Instance = new LoginManager();
        if (s.ContainsKey("friends"))
        {
            LoginManager.Instance.IsFullLogin = true;
            LoginManager.Instance.m_headPhoto = new Texture2D { name = "SelfPhoto" };
            // Each listed number becomes one friend at that level, so friends=3,3,7 gives two
            // friends at 3 and one at 7.
            LoginManager.Instance.m_kiiFriends = Numbers(s["friends"]).Select(l => new FriendData { m_totalLevel = l }).ToList();
        }
        Build(GlobalVars.TotalStageCount);
        // The map settles before the status is read, so every delay started while opening has run.
        Run(SettleTime);
        return Status();
    }

    /// <summary>One action, then frames until the map settles (or for `wait=S`, S seconds).</summary>
    public static string Act(string action)
    {
        string name = action.Split('=')[0];
        // Same split as in Open: "tap=12" gives name "tap" and argument "12".
        string arg = action.Substring(action.IndexOf('=') + 1);
        // Taps are projected through the camera of the map in use: the first child of
        // camera3DAnchor in 3D, or the UI camera named "Camera" in 2D.
        Camera camera = GlobalVars.Use3DMap ? GameObject.Find("camera3DAnchor").transform.GetChild(0).GetComponent<Camera>()
                                            : GameObject.Find("Camera").GetComponent<Camera>();
        switch (name)
        {
            case "tap":
                // The tap lands on the stage's screen point, so the map's own raycast decides what
                // is hit, just as for a real tap.
                Input.Tap(camera.WorldToScreenPoint(Stage(int.Parse(arg)).position));
                break;
            case "friend":
                // Takes the first active friend list under the stage; a stage without one makes
                // the [0] index throw.
                Transform list = Stage(int.Parse(arg)).GetComponentsInChildren<UIFriendIconList3DModule>(false)[0].transform;
                // Adds the collider's centre, which the prefab in Build sets 60 units above the
                // list, so the tap hits the list's collider rather than the stage's.
                Input.Tap(camera.WorldToScreenPoint(list.position + list.GetComponent<Collider>().center));
                break;
            case "close":
                // Searches hidden windows too, matching by type name. Calling HideWindow lets
                // overrides run, such as the one in UINoMoreHearts. No match makes First throw.
                UIWindowManager.Singleton.GetComponentsInChildren<UIWindow>(true).First(w => w.GetType().Name == arg).HideWindow();
                break;
            case "tutorial":
                UIWindowManager.Singleton.GetUIWindow<UIFTUE>().OnClickStage();
                break;
            case "hide":
                MapController.Instance.HideMap();
                break;
            case "show":
                MapController.Instance.ShowMap();
                break;
            case "refresh":
                MapController.Instance.refresh();
                break;
            case "wait":
                // A wait runs only the given seconds and skips the settling below.
                Run(float.Parse(arg));
                return Status();
            default:
                throw new ArgumentException("unknown action " + action);
        }
        Run(SettleTime);
        return Status();
    }

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += FrameTime)
        {
            Engine.RunFrame(FrameTime);
        }
    }

    /// <summary>The stage buttons of the map in use.</summary>
    public static Transform MapRoot()
    {
        // In 3D this is the scene's StageObjs; in 2D it is the UIMap window, which holds its own
        // copies of the stages from its prefab.
        return GlobalVars.Use3DMap ? s_stageObjs : UIWindowManager.Singleton.GetUIWindow<UIMap>().transform;
    }

    public static Transform Stage(int n)
    {
        // Gives null for a number outside 1 to the stage count.
        return MapRoot().Find("Stage" + n);
    }

    /// <summary>What the README lists for the status line.</summary>
    public static string Status()
    {
        MapController map = MapController.Instance;
        // In 3D this is the scene-level Head; in 2D it is the Head copy inside the map window.
        Transform head = GlobalVars.Use3DMap ? s_head : MapRoot().Find("Head");
        List<int> shown = new List<int>(), tappable = new List<int>();
        int headStage = 0;
        for (int i = 1; i <= GlobalVars.TotalStageCount; ++i)
        {
            Transform stage = Stage(i);
            // A stage counts as shown while its child 0, "Scale", is active.
            if (stage.GetChild(0).gameObject.activeSelf) shown.Add(i);
            // Tappable means the collider is enabled, which RefreshButton sets from availability.
            if (stage.GetComponent<Collider>().enabled) tappable.Add(i);
            // Every stage has its own z (10 times its number), so matching x and z against the
            // head finds at most one stage. y is ignored, and 0 means the head sits on no stage.
            if (stage.localPosition.x == head.localPosition.x && stage.localPosition.z == head.localPosition.z) headStage = i;
        }
        IEnumerable<string> windows = UIWindowManager.Singleton.GetComponentsInChildren<UIWindow>(true).Where(w => w.Visible).Select(w => w.GetType().Name);
        // Each friend list is written as "stage:count", with "open" added while it is open; for
        // example, "7:2open".
        IEnumerable<string> lists = MapRoot().GetComponentsInChildren<UIFriendIconList3DModule>(true).Select(l => l.m_stage + ":" + l.m_friends.Count + (l.m_isOpen ? "open" : ""));
        return "state=" + map.CurState + " head=" + headStage + " shown=" + Ranges(shown) + " tappable=" + Ranges(tappable)
            + " windows=" + string.Join(",", windows) + " stage=" + GlobalVars.CurStageNum + " headPos=" + GlobalVars.HeadStagePos
            + " help=" + (map.m_helpParticle.activeInHierarchy ? map.m_helpParticle.transform.parent.name.Substring(5) : "off")
            + " icon=" + (map.m_SelfHead.m_texture != null ? map.m_SelfHead.m_texture.name : "loading") + " friends=" + string.Join(",", lists);
    }

    /// <summary>
    /// Collapses runs of consecutive numbers in an ascending list: [1,2,3,5,7,8] gives "1-3,5,7-8",
    /// and an empty list gives "none".
    /// </summary>
    private static string Ranges(List<int> numbers)
    {
        List<string> parts = new List<string>();
        for (int i = 0; i < numbers.Count; ++i)
        {
            int start = numbers[i];
            while (i + 1 < numbers.Count && numbers[i + 1] == numbers[i] + 1) ++i;
            parts.Add(start == numbers[i] ? "" + start : start + "-" + numbers[i]);
        }
        return parts.Count == 0 ? "none" : string.Join(",", parts);
    }

    private static int[] Numbers(string list)
    {
        // Empty entries are dropped, so "" gives an empty array and "3,,4" gives [3,4]. Any other
        // entry that is not a number throws.
        return list.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
    }

    /// <summary>The scene the map looks up, and the placeholder prefabs and textures it loads.</summary>
    private static void Build(int total)
    {
        Engine.Clear();
        // The names matter: Map3D and UIMap find "Camera", "camera3DAnchor", "StageObjs" and
        // "Head" by name.
        GameObject uiCamera = Child(null, "Camera", new Vector3(0, 0, -1000));
        uiCamera.AddComponent<Camera>();
        uiCamera.AddComponent<UICamera>();
        GameObject anchor = Child(null, "camera3DAnchor", Vector3.zero);
        anchor.AddComponent<CameraAttach>();
        // This camera must be the anchor's first child, because Map3D and Act both read it with
        // GetChild(0).
        Child(anchor.transform, "MapCamera", new Vector3(0, 0, -1000)).AddComponent<Camera>();
        s_stageObjs = Child(null, "StageObjs", Vector3.zero).transform;
        AddStages(s_stageObjs, total);
        s_head = AddHead(null);
        GameObject help = Child(null, "LevelHelpEffect", Vector3.zero);
        help.AddComponent<ParticleSystem>();
        Child(help.transform, "LevelHelpEffect02", Vector3.zero);
        Child(help.transform, "REF_064", Vector3.zero).AddComponent<Animator>();

        Transform ui = Child(null, "UIWindowManager", Vector3.zero).transform;
        ui.gameObject.AddComponent<UIWindowManager>();
        // Each window starts hidden under the manager and is named after its type, so GetUIWindow
        // and the close action find it.
        Window<UIStageInfo>(ui); Window<UIMapHeart>(ui); Window<UIMainMenu>(ui); Window<UIFriendStageInfo>(ui);
        Window<UINoMoreHearts>(ui); Window<UIMapAnim>(ui); Window<UIUnlockStage>(ui);

        MapController map = Child(null, "MapController", Vector3.zero).AddComponent<MapController>();
        map.m_expanseTween = anchor.AddComponent<TweenPosition>();
        map.m_moveTween = s_head.gameObject.AddComponent<TweenPosition>();
        // The head's move tween starts disabled.
        map.m_moveTween.enabled = false;

        Resources.Add("MapPoint_UserIcon", new Texture2D { name = "MapPoint_UserIcon" });
        Resources.Add("UIFriendIconMe3D", new GameObject("UIFriendIconMe3D"));
        GameObject effect = new GameObject("LevelOpenedEffect");
        effect.AddComponent<ParticleSystem>();
        Resources.Add("LevelOpenedEffect", effect);
        // The friend list prefab's collider sits 60 units up with a 40 by 40 face, which the
        // friend action's tap offset matches.
        Collider listCollider = new GameObject("UIFriendIconList3DModule").AddComponent<Collider>();
        listCollider.center = new Vector3(0, 60, 0);
        listCollider.size = new Vector3(40, 40, 1);
        Resources.Add("UIFriendIconList3DModule", listCollider.gameObject);
        Resources.Add("UIFTUE", new GameObject("UIFTUE"));
        GameObject uiMap = new GameObject("UIMap");
        // The 2D map looks up stages and the head under its own transform, so its prefab gets its
        // own copies.
        AddStages(uiMap.transform, total);
        AddHead(uiMap.transform);
        Resources.Add("UIMap", uiMap);
    }

    /// <summary>Stage i: a button with a collider, child 0 "Scale" (with TweenScale and Star1..3) and "HighLight".</summary>
    private static void AddStages(Transform root, int total)
    {
        for (int i = 1; i <= total; ++i)
        {
            // Ten stages a row: x runs from -450 to 450 in steps of 100, y rises 100 for each row
            // from -300, and z is 10 times the number. For example, Stage12 sits at (-350, -200,
            // 120). Map3D keeps camera z between the first and last of these.
            GameObject stage = Child(root, "Stage" + i, new Vector3((i - 1) % 10 * 100 - 450, (i - 1) / 10 * 100 - 300, i * 10));
            stage.AddComponent<Collider>().size = new Vector3(80, 80, 1);
            GameObject scale = Child(stage.transform, "Scale", Vector3.zero);
            scale.AddComponent<TweenScale>().enabled = false;
            for (int j = 1; j <= 3; ++j)
            {
                Child(scale.transform, "Star" + j, Vector3.zero);
            }
            // The highlight starts off until SetStageHighLight turns it on.
            Child(stage.transform, "HighLight", Vector3.zero).SetActive(false);
        }
    }

    private static Transform AddHead(Transform parent)
    {
        GameObject head = Child(parent, "Head", Vector3.zero);
        Child(head.transform, "Point", Vector3.zero);
        return head.transform;
    }

    private static void Window<T>(Transform ui) where T : UIWindow, new()
    {
        GameObject window = Child(ui, typeof(T).Name, Vector3.zero);
        window.AddComponent<T>();
        // The window is inactive, so Visible reads false until ShowWindow.
        window.SetActive(false);
    }

    private static GameObject Child(Transform parent, string name, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        // A null parent leaves the object at the scene root. The position is set after parenting,
        // so it is relative to the parent.
        go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        return go;
    }
}
