using System;
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;

namespace GalsaNia.Core.WebServices
{
	/// <summary>
	/// Sends the messages of all services through the web message queue and, on the game's update,
	/// hands each finished message to the call that queued it.
	/// </summary>
	public class RemoteServices : IRemoteServices, IConfigurable, IUpdatable
	{
		#region Private Members

		private readonly Dictionary<int, Action<WebMessage>> _pending = new Dictionary<int, Action<WebMessage>>();
		private readonly IWebMessageQueue _queue;
		private int _lastRequestId;

		#endregion


		#region Constructor

		public RemoteServices( IWebMessageQueue queue, IJsonConverter converter )
		{
			_queue = queue;
			Converter = converter;
			_queue.Init();
		}

		#endregion


		#region Public Members

		/// <summary>
		/// The JSON converter every request and answer goes through.
		/// </summary>
		public static IJsonConverter Converter { get; set; }

		public string Endpoint { get; private set; }

		public WebMessage CreateMessage()
		{
			return new WebMessage { requestId = ++_lastRequestId };
		}

		/// <summary>
		/// A message without postData (the call answered from its cache) is passed on but expects
		/// no answer.
		/// </summary>
		public void QueueMessage<T>( AsyncCall<T> call, WebMessage message )
		{
			if ( !string.IsNullOrEmpty( message.postData ) )
			{
				_pending[message.requestId] = call.Receive;
			}
			_queue.Send( message );
		}

		#endregion


		#region IConfigurable

		public void Configure( IConfig config )
		{
			Endpoint = config.GetValue( "remote/endpoint" );
		}

		#endregion


		#region IUpdatable

		public void SetUpdater( IUpdater updater )
		{
			updater.AddUpdatable( this );
		}

		/// <summary>
		/// Every finished message is handed to its call; a message nobody waits for is dropped.
		/// </summary>
		public bool TimedUpdate( float dtime )
		{
			while ( _queue.HasNewMessages() )
			{
				WebMessage message = _queue.Receive();
				Action<WebMessage> receiver;
				if ( _pending.TryGetValue( message.requestId, out receiver ) )
				{
					_pending.Remove( message.requestId );
					receiver( message );
				}
			}
			return true;
		}

		#endregion
	}
}
