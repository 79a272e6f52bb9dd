namespace GalsaNia.Core.WebServices
{
	/// <summary>
	/// Creates request messages and sends them; the answer of a queued message is handed back to
	/// the call that queued it.
	/// </summary>
	public interface IRemoteServices
	{
		/// <summary>
		/// The configured JSON-RPC endpoint (config key remote/endpoint).
		/// </summary>
		string Endpoint { get; }

		/// <summary>
		/// A new message with its own request id.
		/// </summary>
		WebMessage CreateMessage();

		/// <summary>
		/// Sends the message prepared by the call; its answer goes to that call.
		/// </summary>
		void QueueMessage<T>( AsyncCall<T> call, WebMessage message );
	}
}
