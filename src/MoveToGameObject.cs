using UnityEngine;

/// <summary>
/// Keeps a UI element over a point of the park: each frame it is moved to the screen position of
/// GetWorldPosition (the Target's position, or its own without one), plus a screen offset, and
/// scaled by Scale.
/// </summary>
public class MoveToGameObject : MonoBehaviour
{
	#region Public Members

	/// <summary>
	/// The object followed when a subclass gives no world position of its own.
	/// </summary>
	public GameObject Target;

	/// <summary>
	/// The camera that sees the park; Camera.main when unset.
	/// </summary>
	public Camera GameCam;

	/// <summary>
	/// The camera of the UI the element lives in; when set, the screen point is turned into a
	/// position in its world.
	/// </summary>
	public Camera UICam;

	#endregion


	#region Private Members

	private Camera _camera;

	#endregion


	#region Unity

	public void Awake()
	{
		_camera = Camera.main;
	}

	public void Update()
	{
		if (GameCam != null)
		{
			_camera = GameCam;
		}

		if (_camera == null)
		{
			_camera = Camera.main;
			if (_camera == null)
			{
				return;
			}
		}

		Vector3 screen = _camera.WorldToScreenPoint(GetWorldPosition());
		Vector2 offset = GetScreenSpaceOffset();
		var position = new Vector3(screen.x + offset.x, screen.y + offset.y, 0f);
		if (UICam != null)
		{
			position = UICam.ScreenToWorldPoint(position);
		}

		transform.position = new Vector3(position.x, position.y, transform.position.z);
		float scale = Scale;
		transform.localScale = new Vector3(scale, scale, 1f);
	}

	#endregion


	#region Protected

	protected virtual Vector3 GetWorldPosition()
	{
		return Target != null ? Target.transform.position : transform.position;
	}

	protected virtual Vector2 GetScreenSpaceOffset()
	{
		return Vector2.zero;
	}

	protected virtual float Scale
	{
		get { return 1f; }
	}

	#endregion
}
