using System;

namespace GalsaNia.Core.Messages
{
	/// <summary>
	/// One subscription on the message bus. Dispose ends it; a disposed subscription receives
	/// nothing more, even from a publish that is already running.
	/// </summary>
	public sealed class MessageSubscriptionToken : IDisposable
	{
		#region Private Members

		private readonly MessageBus	_bus;

		#endregion


		#region Constructor

		internal MessageSubscriptionToken( MessageBus bus, Type messageType, Delegate handler, Action<object> invoke, long order )
		{
			_bus = bus;
			MessageType = messageType;
			Handler = handler;
			Invoke = invoke;
			Order = order;
			IsActive = true;
		}

		#endregion


		#region Public Members

		public bool IsActive { get; internal set; }

		internal Type MessageType { get; private set; }

		internal Delegate Handler { get; private set; }

		internal Action<object> Invoke { get; private set; }

		internal long Order { get; private set; }

		#endregion


		#region IDisposable Members

		public void Dispose()
		{
			if ( IsActive )
			{
				_bus.Remove( this );
			}
		}

		#endregion
	}
}
