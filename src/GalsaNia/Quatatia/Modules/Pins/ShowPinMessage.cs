using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Pins
{
	/// <summary>
	/// Asks the pin layer to show a pin of the given type above the provider's entity.
	/// </summary>
	public class ShowPinMessage : MessageBase
	{
		public ShowPinMessage(object sender, string pinType, IPinProvider pinProvider, int depth) : base(sender)
		{
			PinType = pinType;
			PinProvider = pinProvider;
			Depth = depth;
		}

		/// <summary>
		/// The pin's name, also the name of its sprite.
		/// </summary>
		public string PinType { get; private set; }

		public IPinProvider PinProvider { get; private set; }

		public int Depth { get; private set; }
	}
}
