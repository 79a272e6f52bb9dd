using UnityEngine;

public class AnimateUITexture : MonoBehaviour
{
	public Vector2 Offset;
	private UITexture texture;
	public UIPanel Panel;

	// Use this for initialization
	void Start()
	{
		texture = GetComponent<UITexture>();
	}

	// Update is called once per frame
	void Update()
	{
		if (texture == null)
		{
			texture = GetComponent<UITexture>();
		}

		// The offset accumulates every frame, so the speed depends on the frame rate.
		texture.material.mainTextureOffset += Offset;
		texture.SetDirty();
		// The panel is rebuilt each frame so the shifted UV offset actually gets redrawn. Panel
		// must be assigned.
		Panel.Refresh();
	}
}
