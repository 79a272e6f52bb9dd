using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Breeding.Scripts
{
	/// <summary>
	/// Breeding sign above an enclosure that can breed: the pin base sprite of its SpriteRenderer and
	/// the pin icons. A ray that hits the sign is handled for the enclosure.
	/// </summary>
	[RequireComponent( typeof( SpriteRenderer ) )]
	public class BreedingPinComponent : MonoBehaviour
	{
		#region Public Fields

		public Sprite[] Sprites;

		#endregion


		#region Properties

		/// <summary>
		/// Drawing order of the sign; signs drawn on top are tested first.
		/// </summary>
		public int SortingOrder
		{
			get { return GetComponent<SpriteRenderer>().sortingOrder; }
		}

		#endregion


		#region Public Methods

		/// <summary>
		/// Whether the ray hits the sign's sprite.
		/// </summary>
		public bool HandleRaycast( Ray ray )
		{
			SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
			if ( spriteRenderer == null || spriteRenderer.sprite == null )
			{
				return false;
			}
			Bounds bounds = new Bounds( transform.TransformPoint( spriteRenderer.sprite.bounds.center ), spriteRenderer.sprite.bounds.size );
			return bounds.IntersectRay( ray );
		}

		#endregion
	}
}
