namespace GalsaNia.Core.Messages
{
	/// <summary>
	/// Base of the game's bus messages: it only keeps the sender.
	/// </summary>
	public abstract class MessageBase : IMessage
	{
		#region Private Members

		private readonly object _sender;

		#endregion


		#region Constructor

		protected MessageBase( object sender )
		{
			_sender = sender;
		}

		#endregion


		#region IMessage Members

		public object Sender
		{
			get { return _sender; }
		}

		#endregion
	}
}
