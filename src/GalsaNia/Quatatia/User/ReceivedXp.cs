using GalsaNia.Quatatia.WebServices.DataTransfer;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.User
{
	/// <summary>
	/// XP the server granted for an action (granted_xp); a plain 0 from the server reads as null
	/// through XpReceivedConverter.
	/// </summary>
	[JsonConverter(typeof(XpReceivedConverter))]
	public class ReceivedXp
	{
		public int XpGranted { get; set; }
	}
}
