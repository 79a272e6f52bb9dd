using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Effects;

namespace GalsaNia.Quatatia.Modules.Pins
{
	/// <summary>
	/// Asks the pin layer to hide a pin of the given type, optionally with an effect.
	/// </summary>
	public class HidePinMessage : MessageBase
	{
		public HidePinMessage(object sender, string pinType, IPinProvider pinProvider, EffectConfig effectConfig = null) : base(sender)
		{
			PinType = pinType;
			PinProvider = pinProvider;
			EffectConfig = effectConfig;
		}

		public string PinType { get; private set; }

		public IPinProvider PinProvider { get; private set; }

		public EffectConfig EffectConfig { get; private set; }
	}
}
