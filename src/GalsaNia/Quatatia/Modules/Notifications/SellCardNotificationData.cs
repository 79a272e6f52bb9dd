
namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// Data of the popup that sells or releases a card.
	/// </summary>
	public class SellCardNotificationData : StandardNotificationData
	{
		public override bool ShowWhenWindowOpen
		{
			get { return true; }
		}
	}
}
