using UnityEngine;

/// <summary>
/// Marks the camera object that looks at the park; scrolling texts look it up once by type.
/// </summary>
public class CameraComponent : MonoBehaviour
{
}
