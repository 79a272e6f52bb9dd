using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Pins
{
	/// <summary>
	/// A pin of the given type was tapped (after its provider handled the click).
	/// </summary>
	public class PinClickedMessage : MessageBase
	{
		public PinClickedMessage(object sender, string pinType) : base(sender)
		{
			PinType = pinType;
		}

		/// <summary>
		/// The pin's name, also the name of its sprite.
		/// </summary>
		public string PinType { get; private set; }
	}
}
