using UnityEngine;

/// <summary>
/// The camera that looks at the park. Zoom tells how much larger the park shows than at the
/// camera's starting size, so labels over the park can scale with it.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraComponent : MonoBehaviour
{
	#region Private Members

	private Camera _camera;
	private float _startSize;

	#endregion


	#region Unity

	public void Awake()
	{
		_camera = GetComponent<Camera>();
		_startSize = _camera.orthographicSize;
	}

	#endregion


	#region Properties

	/// <summary>
	/// Starting orthographic size divided by the current one: 1 at the start, 2 when zoomed in
	/// to half the size.
	/// </summary>
	public float Zoom
	{
		get { return _startSize / _camera.orthographicSize; }
	}

	#endregion
}
