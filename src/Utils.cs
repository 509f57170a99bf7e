using UnityEngine;

public static class Utils
{
    /// <summary>Whether the object lies inside the camera's view.</summary>
    public static bool IsShowInCamera(Camera camera, GameObject go)
    {
        Vector3 p = camera.WorldToScreenPoint(go.transform.position);
        return p.z >= 0 && p.x >= 0 && p.x <= camera.pixelWidth && p.y >= 0 && p.y <= camera.pixelHeight;
    }
}
