using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.WebServices;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Breeding
{
	/// <summary>
	/// Keeps the breeding slots from the start data (Breeding_getBreedingSlots) and later
	/// getBreedingSlots replies; an existing slot is updated in place so a running breeding keeps
	/// its enclosure.
	/// </summary>
	public class BreedingManager : InitializableService, IBreedingManager
	{
		private readonly BreedingService _service;
		private readonly List<VOBreedingSlot> _slots = new List<VOBreedingSlot>();

		public BreedingManager(IMessageBus bus, BreedingService service) : base(bus)
		{
			_service = service;
			_service.getBreedingSlots.OnComplete += GetBreedingSlotsOnComplete;
		}

		#region properties

		public IEnumerable<VOBreedingSlot> Slots
		{
			get { return _slots; }
		}

		#endregion

		protected override void InitializeSelf()
		{
			// The start data seeds getBreedingSlots; this sends no request while the seed is cached.
			RefreshSlots();
		}

		public void RefreshSlots()
		{
			_service.GetBreedingSlots();
		}

		private void GetBreedingSlotsOnComplete(List<JToken> response)
		{
			foreach (var token in response ?? new List<JToken>())
			{
				var slot = RemoteServices.Converter.DeserializeObject<VOBreedingSlot>(token.ToString());
				var existing = _slots.FirstOrDefault(each => each.Id == slot.Id);
				if (existing != null)
				{
					existing.Update(slot);
				}
				else
				{
					_slots.Add(slot);
				}
			}
			IsInitializedSelf = true;
		}
	}
}
