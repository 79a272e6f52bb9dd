namespace GalsaNia.Core.WebServices
{
	/// <summary>
	/// Transport of WebMessages: Send posts a message, and the finished message (with its result or
	/// error) comes back through Receive.
	/// </summary>
	public interface IWebMessageQueue
	{
		void Init();

		bool HasNewMessages();

		WebMessage Receive();

		void Reset();

		void Send( WebMessage msg );
	}
}
