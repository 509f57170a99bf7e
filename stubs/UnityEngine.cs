// Stand-in for the Unity engine (UnityEngine), not the engine: a plain scene of game objects and
// components so that the map's scripts run outside Unity. Nothing is drawn; a camera is orthographic
// along +z at one unit a pixel, and physics is a ray along +z against the colliders' boxes. The host
// builds the scene, registers what Resources.Load returns and drives the frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public virtual string name { get; set; }
    internal bool m_destroyed;

    internal virtual bool IsDestroyed { get { return m_destroyed; } }

    /// <summary>A game object is copied with its components and children into the scene.</summary>
    public static Object Instantiate(Object original)
    {
        GameObject go = original as GameObject;
        // A component or other object is copied member by member here, while Unity copies a
        // component's whole game object and returns the copy's component.
        return go != null ? go.Copy(null) : (Object)original.MemberwiseClone();
    }

    public static void Destroy(Object obj)
    {
        GameObject go = obj as GameObject;
        if (go != null)
        {
            go.transform.parent = null;
            go.ForHierarchy(g => { g.m_destroyed = true; GameObject.s_scene.Remove(g); });
        }
        // Marks objects destroyed and drops them from the scene at once, while Unity waits until
        // the end of the current frame.
        obj.m_destroyed = true;
    }

    public static bool operator ==(Object a, Object b)
    {
        bool aNull = ReferenceEquals(a, null) || a.IsDestroyed;
        bool bNull = ReferenceEquals(b, null) || b.IsDestroyed;
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) { return !(a == b); }

    public static implicit operator bool(Object o) { return o != null; }

    public override bool Equals(object other) { return this == other as Object; }

    public override int GetHashCode() { return base.GetHashCode(); }
}

public class GameObject : Object
{
    /// <summary>The live objects of the scene, active or not; registered prefabs are not in it.</summary>
    internal static List<GameObject> s_scene = new List<GameObject>();
    private List<Component> m_components = new List<Component>();
    private bool m_active = true;

    public Transform transform { get; private set; }

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        s_scene.Add(this);
    }

    public bool activeSelf { get { return m_active; } }

    public bool activeInHierarchy
    {
        get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
    }

    /// <summary>
    /// Only sets the flag, while Unity also calls OnEnable or OnDisable on the object's behaviours.
    /// </summary>
    public void SetActive(bool value) { m_active = value; }

    public static GameObject Find(string name)
    {
        // Matches the whole name exactly, while Unity also takes a path with slashes.
        return s_scene.Find(g => g.name == name && g.activeInHierarchy);
    }

    public T GetComponent<T>() where T : Component
    {
        foreach (Component c in m_components)
        {
            if (c is T) return (T)c;
        }
        return null;
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T c = new T();
        Attach(c);
        return c;
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
    {
        List<T> found = new List<T>();
        ForHierarchy(g =>
        {
            if (includeInactive || g.activeInHierarchy) found.AddRange(g.m_components.FindAll(c => c is T).ConvertAll(c => (T)c));
        });
        return found.ToArray();
    }

    internal void ForHierarchy(Action<GameObject> action)
    {
        action(this);
        foreach (Transform child in transform.m_children.ToArray()) child.gameObject.ForHierarchy(action);
    }

    private void Attach(Component c)
    {
        c.gameObject = this;
        m_components.Add(c);
        MonoBehaviour behaviour = c as MonoBehaviour;
        if (behaviour == null) return;
        behaviour.m_awoken = behaviour.m_started = false;
        Engine.s_behaviours.Add(behaviour);
    }

    internal GameObject Copy(Transform parent)
    {
        GameObject copy = new GameObject(name);
        copy.m_active = m_active;
        copy.m_components.Clear();
        foreach (Component c in m_components) copy.Attach(c.Clone());
        copy.transform = copy.GetComponent<Transform>();
        copy.transform.m_children = new List<Transform>();
        copy.transform.m_parent = null;
        copy.transform.parent = parent;
        foreach (Transform child in transform.m_children) child.gameObject.Copy(copy.transform);
        return copy;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public Transform transform { get { return gameObject.transform; } }

    public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

    internal override bool IsDestroyed { get { return m_destroyed || gameObject.m_destroyed; } }

    public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

    public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
    {
        return gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    internal Component Clone() { return (Component)MemberwiseClone(); }
}

public class Transform : Component
{
    internal Transform m_parent;
    internal List<Transform> m_children = new List<Transform>();
    public Vector3 localPosition;
    public Quaternion localRotation;
    public Vector3 localScale = new Vector3(1, 1, 1);

    /// <summary>Reparenting keeps the local values.</summary>
    public Transform parent
    {
        get { return m_parent; }
        // Unity's parent setter keeps the world position instead.
        set
        {
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = value;
            if (value != null) value.m_children.Add(this);
        }
    }

    /// <summary>
    /// Adds up local positions only, ignoring the parents' rotation and scale, which Unity applies.
    /// </summary>
    public Vector3 position { get { return m_parent == null ? localPosition : m_parent.position + localPosition; } }

    public int childCount { get { return m_children.Count; } }

    /// <summary>
    /// Searches direct children by exact name only, while Unity's Find also takes a path with
    /// slashes.
    /// </summary>
    public Transform Find(string name) { return m_children.Find(c => c.gameObject.name == name); }

    public Transform GetChild(int index) { return m_children[index]; }
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool m_awoken, m_started;

    public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
}

public class Collider : Component
{
    public bool enabled = true;
    /// <summary>The box that rays hit, around the object's position.</summary>
    public Vector3 center;
    public Vector3 size = new Vector3(1, 1, 1);
}

public class Camera : Behaviour
{
    public CameraClearFlags clearFlags;
    public int pixelWidth = 1280;
    public int pixelHeight = 720;

    public Ray ScreenPointToRay(Vector3 p)
    {
        Vector3 c = transform.position;
        return new Ray { origin = new Vector3(c.x + p.x - pixelWidth / 2f, c.y + p.y - pixelHeight / 2f, c.z) };
    }

    public Vector3 WorldToScreenPoint(Vector3 w)
    {
        Vector3 c = transform.position;
        return new Vector3(w.x - c.x + pixelWidth / 2f, w.y - c.y + pixelHeight / 2f, w.z - c.z);
    }
}

public enum CameraClearFlags { Skybox, SolidColor, Depth, Nothing }

public class ParticleSystem : Component
{
    public bool isPlaying;

    /// <summary>
    /// withChildren is ignored and only this system plays, while Unity also plays child systems by
    /// default.
    /// </summary>
    public void Play(bool withChildren = true) { isPlaying = true; }

    public void Stop() { isPlaying = false; }
}

public class Animator : Behaviour
{
}

public class Texture2D : Object
{
}

public class TextAsset : Object
{
    public string text;
}

public class WaitForSeconds
{
    internal float m_seconds;

    public WaitForSeconds(float seconds) { m_seconds = seconds; }
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

    public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
}

public struct Quaternion
{
    public Vector3 eulerAngles;

    public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
}

/// <summary>A ray along +z.</summary>
public struct Ray
{
    public Vector3 origin;
}

public struct RaycastHit
{
    public Collider collider;
}

public static class Physics
{
    /// <summary>Every enabled collider of an active object whose box the ray passes.</summary>
    public static RaycastHit[] RaycastAll(Ray ray)
    {
        List<RaycastHit> hits = new List<RaycastHit>();
        foreach (GameObject g in GameObject.s_scene)
        {
            Collider c = g.GetComponent<Collider>();
            if (c == null || !c.enabled || !g.activeInHierarchy) continue;
            Vector3 box = g.transform.position + c.center;
            if (Math.Abs(ray.origin.x - box.x) <= c.size.x / 2 && Math.Abs(ray.origin.y - box.y) <= c.size.y / 2 && box.z >= ray.origin.z)
            {
                hits.Add(new RaycastHit { collider = c });
            }
        }
        return hits.ToArray();
    }
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }

    public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
}

public static class Time
{
    public static float deltaTime;
}

public static class Input
{
    public static Vector3 mousePosition;
    internal static bool s_tapped;

    /// <summary>
    /// Only button 0 can ever report a press, while Unity reports buttons 1 and 2 too.
    /// </summary>
    public static bool GetMouseButtonDown(int button) { return button == 0 && s_tapped; }

    /// <summary>For the host: a tap at this screen point, seen during the next frame only.</summary>
    public static void Tap(Vector3 screenPoint)
    {
        mousePosition = screenPoint;
        s_tapped = true;
    }
}

public static class Resources
{
    private static Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

    /// <summary>What the host registered under that name, else the text file Resources/name.txt.</summary>
    public static Object Load(string path)
    {
        Object asset;
        if (s_assets.TryGetValue(path, out asset)) return asset;
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
        return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
    }

    /// <summary>For the host: registers an asset; a game object leaves the scene to become a prefab.</summary>
    public static void Add(string path, Object asset)
    {
        s_assets[path] = asset;
        GameObject go = asset as GameObject;
        if (go != null) go.ForHierarchy(g => GameObject.s_scene.Remove(g));
    }

    internal static void Clear() { s_assets.Clear(); }
}

public static class PlayerPrefs
{
    /// <summary>
    /// Values live only in memory for the process, while Unity writes them to disk.
    /// </summary>
    private static Dictionary<string, string> s_values = new Dictionary<string, string>();

    public static string GetString(string key, string defaultValue)
    {
        string value;
        return s_values.TryGetValue(key, out value) ? value : defaultValue;
    }

    public static void SetString(string key, string value) { s_values[key] = value; }

    public static void DeleteAll() { s_values.Clear(); }
}

public static class Application
{
    public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
}

public static class Debug
{
    public static void Log(object message) { Console.WriteLine(message); }
}

/// <summary>For the host: runs frames and clears the scene.</summary>
public static class Engine
{
    internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
    private static List<Routine> s_routines = new List<Routine>();

    private class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public float wait;
    }

    /// <summary>Awake of new behaviours, then Start, then Update of the active and enabled ones, then coroutines.</summary>
    public static void RunFrame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        foreach (MonoBehaviour b in s_behaviours.ToArray())
        {
            // Awake runs for behaviours on inactive objects too, while Unity waits until the
            // object is active in the hierarchy.
            if (!b.m_awoken && !b.IsDestroyed) { b.m_awoken = true; Call(b, "Awake"); }
        }
        foreach (MonoBehaviour b in s_behaviours.ToArray())
        {
            if (!b.m_started && Runs(b)) { b.m_started = true; Call(b, "Start"); }
        }
        foreach (MonoBehaviour b in s_behaviours.ToArray())
        {
            if (b.m_started && Runs(b)) Call(b, "Update");
        }
        foreach (Routine r in s_routines.ToArray())
        {
            r.wait -= deltaTime;
            // A coroutine here stops only when its owner is destroyed, while Unity also stops it
            // when the owner's game object is deactivated.
            if (r.owner.IsDestroyed || (r.wait <= 0 && !Step(r))) s_routines.Remove(r);
        }
        s_behaviours.RemoveAll(b => b.IsDestroyed);
        Input.s_tapped = false;
    }

    /// <summary>Destroys every object and forgets the behaviours, coroutines and assets.</summary>
    public static void Clear()
    {
        foreach (GameObject g in GameObject.s_scene.ToArray()) Object.Destroy(g);
        s_behaviours.Clear();
        s_routines.Clear();
        Resources.Clear();
        Input.s_tapped = false;
    }

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        Routine r = new Routine { owner = owner, steps = routine };
        if (Step(r)) s_routines.Add(r);
    }

    private static bool Step(Routine r)
    {
        if (!r.steps.MoveNext()) return false;
        WaitForSeconds wait = r.steps.Current as WaitForSeconds;
        r.wait = wait != null ? wait.m_seconds : 0;
        return true;
    }

    private static bool Runs(MonoBehaviour b)
    {
        return !b.IsDestroyed && b.enabled && b.gameObject.activeInHierarchy;
    }

    private static void Call(MonoBehaviour b, string method)
    {
        MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (m != null) m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
    }
}
