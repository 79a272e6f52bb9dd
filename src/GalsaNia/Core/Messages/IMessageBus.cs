using System;

namespace GalsaNia.Core.Messages
{
	/// <summary>
	/// Publish/subscribe by message type. A subscriber to a type receives every published message
	/// of that type or of a type derived from it (or implementing it, for interfaces).
	/// </summary>
	public interface IMessageBus
	{
		/// <summary>
		/// Delivers the message to every subscriber whose type the message's runtime type is
		/// assignable to, in the order they subscribed.
		/// </summary>
		void Publish<T>( T message );

		/// <summary>
		/// Disposing the returned token ends the subscription.
		/// </summary>
		MessageSubscriptionToken Subscribe<T>( Action<T> handler );

		/// <summary>
		/// Ends every subscription of this handler to T.
		/// </summary>
		void Unsubscribe<T>( Action<T> handler );
	}
}
