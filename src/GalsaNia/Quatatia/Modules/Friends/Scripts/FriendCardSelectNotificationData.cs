/*
 * Holds the three cards for the card select popup, where SelectedCard is the one the popup adds to
 * the player's cards, plus a raw data string.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
	public class FriendCardSelectNotificationData : BackendNotificationData 
	{	
		public ICard SelectedCard { get; set; }
		public ICard SecondCard { get; set; }
		public ICard ThirdCard { get; set; }
		public string RawData { get; set;}
	}
}
