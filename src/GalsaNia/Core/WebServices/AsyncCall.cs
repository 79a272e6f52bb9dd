using System;
using System.Collections.Generic;

namespace GalsaNia.Core.WebServices
{
	/// <summary>
	/// One remote method of a service. Listeners of OnComplete and OnError hear every answer;
	/// Call adds callbacks for the answer to that one request only.
	/// </summary>
	public class AsyncCall<T>
	{
		#region Private Members

		private readonly Dictionary<int, KeyValuePair<Action<T>, Action<WebError>>> _callbacks = new Dictionary<int, KeyValuePair<Action<T>, Action<WebError>>>();

		/// <summary>
		/// The message whose answer is being handled, so FireResult/FireError reach its callbacks.
		/// </summary>
		private WebMessage _current;

		#endregion


		#region Constructor

		public AsyncCall( BaseService service, string url )
		{
			Service = service;
			Url = url;
		}

		#endregion


		#region Public Members

		public event Action<T> OnComplete;

		public event Action<WebError> OnError;

		public BaseService Service { get; private set; }

		public string Url { get; protected set; }

		public string ContentType { get; set; }

		/// <summary>
		/// Sends a request with the given parameters; ok or err gets its answer.
		/// </summary>
		public void Call( Action<T> ok, Action<WebError> err, params object[] parameters )
		{
			WebMessage message = Service.RemoteServices.CreateMessage();
			_callbacks[message.requestId] = new KeyValuePair<Action<T>, Action<WebError>>( ok, err );
			// A call answering from a cache fires while the message is prepared.
			_current = message;
			try
			{
				PrepareMessage( message, parameters );
			}
			finally
			{
				_current = null;
			}
			if ( string.IsNullOrEmpty( message.postData ) )
			{
				_callbacks.Remove( message.requestId );
			}
			Service.RemoteServices.QueueMessage( this, message );
		}

		/// <summary>
		/// Builds the JSON-RPC envelope of the request into message.postData.
		/// </summary>
		public virtual void PrepareMessage( WebMessage message, params object[] parameters )
		{
			message.contentType = ContentType;
			message.url = Service.BuildUrl( Url );
			message.originalParameters = parameters;
			message.currentPostData = new WebMessagePostData
			{
				source = Service.Name,
				method = Url,
				@params = parameters,
				id = message.requestId
			};
			message.BuildPostData();
		}

		/// <summary>
		/// Reads the answer text; the plain call takes the whole text as the result.
		/// </summary>
		public virtual void HandleResult( string resultText )
		{
			FireResult( RemoteServices.Converter.DeserializeObject<T>( resultText ) );
		}

		/// <summary>
		/// Hands a finished message to this call: its error to FireError, its text to HandleResult.
		/// </summary>
		public void Receive( WebMessage message )
		{
			_current = message;
			try
			{
				if ( message.error != null )
				{
					FireError( new WebError { message = message.error } );
				}
				else
				{
					HandleResult( message.result );
				}
			}
			finally
			{
				_callbacks.Remove( message.requestId );
				_current = null;
			}
		}

		#endregion


		#region Protected

		protected void FireResult( T result )
		{
			KeyValuePair<Action<T>, Action<WebError>> callbacks = TakeCallbacks();
			if ( OnComplete != null )
			{
				OnComplete( result );
			}
			if ( callbacks.Key != null )
			{
				callbacks.Key( result );
			}
		}

		protected virtual void FireError( WebError error )
		{
			KeyValuePair<Action<T>, Action<WebError>> callbacks = TakeCallbacks();
			if ( OnError != null )
			{
				OnError( error );
			}
			if ( callbacks.Value != null )
			{
				callbacks.Value( error );
			}
		}

		#endregion


		#region Private

		private KeyValuePair<Action<T>, Action<WebError>> TakeCallbacks()
		{
			KeyValuePair<Action<T>, Action<WebError>> callbacks;
			if ( _current == null || !_callbacks.TryGetValue( _current.requestId, out callbacks ) )
			{
				return default( KeyValuePair<Action<T>, Action<WebError>> );
			}
			_callbacks.Remove( _current.requestId );
			return callbacks;
		}

		#endregion
	}
}
