using System;
using System.Collections.Generic;

namespace GalsaNia.Core.Messages
{
	/// <summary>
	/// The game's message bus. Subscriptions are kept per subscribed type; a publish collects the
	/// subscriptions of the message's runtime type, its base types and its interfaces, and calls
	/// them in subscription order. The set of receivers is fixed when the publish starts: a
	/// subscriber added during a publish gets only later messages, and one removed during a
	/// publish is not called any more.
	/// </summary>
	public class MessageBus : IMessageBus
	{
		#region Private Members

		private readonly Dictionary<Type, List<MessageSubscriptionToken>>	_subscriptions = new Dictionary<Type, List<MessageSubscriptionToken>>();
		private          long												_nextOrder;

		#endregion


		#region IMessageBus Members

		public void Publish<T>( T message )
		{
			if ( message == null )
			{
				return;
			}

			var receivers = new List<MessageSubscriptionToken>();
			foreach ( KeyValuePair<Type, List<MessageSubscriptionToken>> pair in _subscriptions )
			{
				if ( pair.Key.IsInstanceOfType( message ) )
				{
					receivers.AddRange( pair.Value );
				}
			}
			receivers.Sort( ( a, b ) => a.Order.CompareTo( b.Order ) );

			foreach ( MessageSubscriptionToken token in receivers )
			{
				if ( token.IsActive )
				{
					token.Invoke( message );
				}
			}
		}

		public MessageSubscriptionToken Subscribe<T>( Action<T> handler )
		{
			if ( handler == null )
			{
				throw new ArgumentNullException( "handler" );
			}

			var token = new MessageSubscriptionToken( this, typeof (T), handler, m => handler( (T)m ), _nextOrder++ );
			List<MessageSubscriptionToken> list;
			if ( !_subscriptions.TryGetValue( typeof (T), out list ) )
			{
				list = new List<MessageSubscriptionToken>();
				_subscriptions[typeof (T)] = list;
			}
			list.Add( token );
			return token;
		}

		public void Unsubscribe<T>( Action<T> handler )
		{
			List<MessageSubscriptionToken> list;
			if ( !_subscriptions.TryGetValue( typeof (T), out list ) )
			{
				return;
			}
			foreach ( MessageSubscriptionToken token in list.ToArray() )
			{
				if ( Equals( token.Handler, handler ) )
				{
					Remove( token );
				}
			}
		}

		#endregion


		#region Internal

		internal void Remove( MessageSubscriptionToken token )
		{
			token.IsActive = false;
			List<MessageSubscriptionToken> list;
			if ( _subscriptions.TryGetValue( token.MessageType, out list ) )
			{
				list.Remove( token );
				if ( list.Count == 0 )
				{
					_subscriptions.Remove( token.MessageType );
				}
			}
		}

		#endregion
	}
}
