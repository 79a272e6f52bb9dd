/*
 * Holds the player's booster count and asks the service for it during initialisation. When the
 * reply comes, the count is stored and a BoosterCountChangedMessage is published, but only if the
 * count changed.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Booster.DataTransfer;

namespace GalsaNia.Quatatia.Modules.Booster
{
	/// <summary>
	/// Keeps the booster count (seeded by the start data) and announces its changes.
	/// </summary>
	public class BoosterManager : InitializableService, IBoosterManager
	{
		private readonly BoosterService _service;

		public BoosterManager(IMessageBus bus, BoosterService service) : base(bus)
		{
			_service = service;
			_service.getBoosterCount.OnComplete += OnBoosterCountReceived;
		}

		public int Count { get; private set; }

		public void GetBoosterCount()
		{
			_service.GetBoosterCount();
		}

		public override InitPriority Priority
		{
			get { return InitPriority.DataProvider; }
		}

		protected override void InitializeSelf()
		{
			GetBoosterCount();
		}

		private void OnBoosterCountReceived(GetBoosterCountResponse response)
		{
			// A null reply counts as zero, so with a starting Count of 0 a null reply publishes
			// nothing.
			int count = response == null ? 0 : response.Count;
			if (count != Count)
			{
				Count = count;
				_bus.Publish(new BoosterCountChangedMessage(this, count));
			}
			// The first reply ends initialisation whether or not the count changed.
			IsInitializedSelf = true;
		}
	}
}
