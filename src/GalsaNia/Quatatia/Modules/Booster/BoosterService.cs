using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Booster.DataTransfer;
using GalsaNia.Quatatia.WebServices;

namespace GalsaNia.Quatatia.Modules.Booster
{
	/// <summary>
	/// Remote calls of the "Booster" service; getBoosterCount is seeded by the start data.
	/// </summary>
	public class BoosterService : BaseService
	{
		public readonly UpJsonCall<GetBoosterCountResponse> getBoosterCount;

		public BoosterService(IRemoteServices remoting) : base(remoting, "Booster")
		{
			getBoosterCount = new UpJsonCall<GetBoosterCountResponse>(this, "getBoosterCount");
		}

		public void GetBoosterCount()
		{
			var message = RemoteServices.CreateMessage();
			getBoosterCount.PrepareMessage(message);
			RemoteServices.QueueMessage(getBoosterCount, message);
		}
	}
}
