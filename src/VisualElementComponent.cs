/*
 * Positions the sprite object of one visual element and tests rays against its sprite. Refresh
 * acts only on movieclip, image and colored types. It gives the parent the cell position, a fixed
 * rotation, the scale (mirrored on x when flipped) and the offsets, and it resets this object to
 * identity under that parent.
 */
using GalsaNia.Quatatia.Park;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class VisualElementComponent : MonoBehaviour
{
	private SpriteRenderer _spriteRenderer;
	private Transform offsetTransform;
	private Transform rotationTransform;
	private bool init;

	public VisualElementDefinition VisualElement { get; set; }
	public bool Flipped { get; set; }

	public void Refresh()
	{
		if (VisualElement.type == "movieclip" || VisualElement.type == "image" || VisualElement.type == "colored")
		{
			if (!init)
			{
				this.rotationTransform = this.transform.parent;
				this.offsetTransform = rotationTransform.parent;
				init = true;
			}

			// Flipping swaps the cell's X and Y, and cell Y maps to negative z.
			rotationTransform.localPosition = !Flipped ? new Vector3(VisualElement.cell.X, 0, -VisualElement.cell.Y) : new Vector3(VisualElement.cell.Y, 0, -VisualElement.cell.X);
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;

			rotationTransform.localRotation = Quaternion.Euler(30, 315, 0);

			rotationTransform.localScale = new Vector3(Flipped ? -1 : 1, 1, 1) * VisualElement.scale * 1.02f;
			transform.localScale = Vector3.one;

			var unitSize = 45f;
			var zOffset = VisualElement.type == "mask" ? -1 : VisualElement.zOffset;
			var offsetX = VisualElement.offsetX;

			// Offsets are in units of 45, so an offsetX of 90 moves 2 along local x; offsetY is
			// negated.
			rotationTransform.Translate(new Vector3(offsetX / unitSize, VisualElement.offsetY / -unitSize, zOffset), Space.Self);
		}
	}

	public bool Intersects(Ray ray)
	{
		if (this._spriteRenderer == null)
		{
			this._spriteRenderer = this.GetComponent<SpriteRenderer>();
		}

		if (this._spriteRenderer == null || this._spriteRenderer.sprite == null)
		{
			return false;
		}

		Sprite sprite = this._spriteRenderer.sprite;
		// The box is centred on the sprite's centre in world space but keeps the sprite's unscaled
		// size.
		var spriteBounds = new Bounds(this.transform.TransformPoint(sprite.bounds.center), sprite.bounds.size);

		return spriteBounds.IntersectRay(ray);
	}
}
