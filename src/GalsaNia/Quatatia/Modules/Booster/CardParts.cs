using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Booster
{
	/// <summary>
	/// The badge of a booster card that shows how many card parts it holds.
	/// </summary>
	public class CardParts : MonoBehaviour
	{
		public UILabel Label;
	}
}
