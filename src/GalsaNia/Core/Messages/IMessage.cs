namespace GalsaNia.Core.Messages
{
	/// <summary>
	/// Anything published on the message bus. Sender is the object that published it.
	/// </summary>
	public interface IMessage
	{
		object Sender { get; }
	}
}
