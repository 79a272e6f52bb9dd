using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;

namespace GalsaNia.Core.WebServices
{
	/// <summary>
	/// Sends the messages of all services through the web message queue and, on the game's update,
	/// hands each finished message to the call that queued it, in the order the calls were queued
	/// (as over one connection), so a call answered early waits for the calls queued before it.
	/// </summary>
	public class RemoteServices : IRemoteServices, IConfigurable, IUpdatable
	{
		#region Private Members

		private readonly SortedDictionary<int, Action<WebMessage>> _pending = new SortedDictionary<int, Action<WebMessage>>();
		private readonly Dictionary<int, WebMessage> _finished = new Dictionary<int, WebMessage>();
		private readonly IWebMessageQueue _queue;
		private int _lastRequestId;

		#endregion


		#region Constructor

		public RemoteServices( IWebMessageQueue queue, IJsonConverter converter, IMessageBus bus )
		{
			_queue = queue;
			Converter = converter;
			_queue.Init();
			// A restart drops the running calls (the queue drops their answers too).
			bus.Subscribe<DeInitializeApplicationMessage>( message =>
			{
				_pending.Clear();
				_finished.Clear();
			} );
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
		/// Finished messages are handed to their calls oldest first, each once all calls queued
		/// before it are finished; a message nobody waits for is dropped.
		/// </summary>
		public bool TimedUpdate( float dtime )
		{
			while ( _queue.HasNewMessages() )
			{
				WebMessage message = _queue.Receive();
				if ( _pending.ContainsKey( message.requestId ) )
				{
					_finished[message.requestId] = message;
				}
			}
			while ( _pending.Count > 0 )
			{
				KeyValuePair<int, Action<WebMessage>> oldest = _pending.First();
				WebMessage message;
				if ( !_finished.TryGetValue( oldest.Key, out message ) )
				{
					break;
				}
				_pending.Remove( oldest.Key );
				_finished.Remove( oldest.Key );
				oldest.Value( message );
			}
			return true;
		}

		#endregion
	}
}
