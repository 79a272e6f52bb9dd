using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// One entry of the shop list: the card, and whether an object of it stands in the player's
	/// own park (a unique card that is placed cannot be bought again).
	/// </summary>
	public class ShopCard
	{
		#region Constructor

		public ShopCard(ICard card)
		{
			Card = card;
		}

		#endregion


		#region Public Members

		public ICard Card { get; set; }

		/// <summary>
		/// Looks through the entities of the own park for one built from this card.
		/// </summary>
		public bool InPark
		{
			get
			{
				if (Card == null)
				{
					return false;
				}
				Instance own = ServiceLocator.Instance.GetService<IInstanceManager>().Own;
				if (own == null)
				{
					return false;
				}
				return own.EntityManager.GetEntities()
					.Select(entity => entity.GetModule<ParkObjectDataProvider>())
					.Any(data => data != null && data.CardId == Card.Id);
			}
		}

		/// <summary>
		/// The player holds the card or has an object of it in the park.
		/// </summary>
		public bool IsCollected
		{
			get { return Card != null && (Card.Count > 0 || InPark); }
		}

		#endregion
	}
}
