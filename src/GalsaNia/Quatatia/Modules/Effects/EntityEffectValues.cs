using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects
{
	/// <summary>
	/// How far each kind of park object grows when it wobbles (GameEntityWobbleModule): small
	/// objects wobble more than big ones.
	/// </summary>
	public static class EntityEffectValues
	{
		#region Public Members

		public static readonly Vector3 ANIMAL_WOBBLE_MAGNITUDE = new Vector3(0.15f, 0.15f, 0f);
		public static readonly Vector3 DECORATION_WOBBLE_MAGNITUDE = new Vector3(0.1f, 0.1f, 0f);
		public static readonly Vector3 ENCLOSUREOBJECT_WOBBLE_MAGNITUDE = new Vector3(0.1f, 0.1f, 0f);
		public static readonly Vector3 BUILDING_WOBBLE_MAGNITUDE = new Vector3(0.05f, 0.05f, 0f);
		public static readonly Vector3 ENCLOSURE_WOBBLE_MAGNITUDE = new Vector3(0.02f, 0.02f, 0f);

		#endregion
	}
}
