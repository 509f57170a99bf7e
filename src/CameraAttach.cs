using UnityEngine;

/// <summary>Sits on the 3D camera's anchor; nothing calls it yet.</summary>
public class CameraAttach : MonoBehaviour
{
}
