using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Cards;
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

		public BreedingManager(IMessageBus bus, BreedingService service, ICardManager cardManager) : base(bus)
		{
			_service = service;
			_service.getBreedingSlots.OnComplete += GetBreedingSlotsOnComplete;
			cardManager.RegisterCardInfoHandler(CreateBreedingCardInfo);
		}

		/// <summary>
		/// An animal card carries the enclosure space the animal needs; other cards get none.
		/// </summary>
		private static ICardInfo CreateBreedingCardInfo(JObject cardInfoToken)
		{
			JToken space = cardInfoToken["required_space"];
			return space == null ? null : new BreedingCardInfo { RequiredSpace = space.ToString() };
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
