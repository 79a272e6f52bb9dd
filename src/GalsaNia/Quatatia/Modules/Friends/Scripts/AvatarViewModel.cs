using GalsaNia.Quatatia.Modules.Cards;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
	/// <summary>
	/// Shows a player's avatar: the picture of the card chosen as avatar.
	/// </summary>
	public class AvatarViewModel : MonoBehaviour
	{
		#region Public Members

		public CardImage Image;

		private ICard _card;

		public ICard Card
		{
			get { return _card; }
			set
			{
				_card = value;
				if ( Image != null )
				{
					Image.Card = value;
				}
			}
		}

		#endregion
	}
}
