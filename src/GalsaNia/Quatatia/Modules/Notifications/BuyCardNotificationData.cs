using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// Data of the popup that asks how many of a card to buy; the balance limits the amount.
	/// </summary>
	public class BuyCardNotificationData : StandardNotificationData
	{
		public IBalance UserMoney { get; set; }

		public override bool ShowWhenWindowOpen
		{
			get { return true; }
		}
	}
}
