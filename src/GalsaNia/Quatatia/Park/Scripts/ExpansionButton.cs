using UnityEngine;

namespace GalsaNia.Quatatia.Park.Scripts
{
	/// <summary>
	/// A button at the park's edge that buys an expansion in its direction ("nw", "ne", "se"); it
	/// stays over its point of the park as the camera moves.
	/// </summary>
	public class ExpansionButton : MoveToGameObject
	{
		#region Public Members

		/// <summary>
		/// The point of the park (world space) the button stands over.
		/// </summary>
		public Vector3 Position;

		public string Direction;

		#endregion

		#region Protected

		protected override Vector3 GetWorldPosition()
		{
			return Position;
		}

		#endregion
	}
}
