using GalsaNia.Quatatia.Modules.Cards;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
	/// <summary>
	/// One received friend gift in a list: the card's picture and the name of the friend who sent it.
	/// </summary>
	public class GiftCardViewModel : ViewModelBehavior
	{
		#region Public Members

		public CardImage Image;
		public UILabel Sender;

		private FriendGift _gift;

		public FriendGift Gift
		{
			get { return _gift; }
			set
			{
				_gift = value;
				if ( Image != null )
				{
					Image.Card = value == null ? null : value.Card;
				}
				if ( Sender != null )
				{
					Sender.text = value == null ? string.Empty : value.Username;
				}
			}
		}

		#endregion
	}
}
