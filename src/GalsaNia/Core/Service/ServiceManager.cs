using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GalsaNia.Core.Service
{
	/// <summary>
	/// The service locator. Every service is a single instance: the first GetService of a type
	/// creates it and raises Activated once; later requests, also through any interface bound to
	/// the same class, give that instance. An interface or abstract class must be bound to its
	/// class with Bind; a concrete class needs no binding. A created class gets its constructor
	/// parameters from this locator (the public constructor with the most parameters is used).
	/// </summary>
	public class ServiceManager : IServiceLocator
	{
		#region Private Members

		private readonly Dictionary<Type, Type>		_bindings	= new Dictionary<Type, Type>();
		private readonly Dictionary<Type, object>	_instances	= new Dictionary<Type, object>();
		private readonly HashSet<Type>				_creating	= new HashSet<Type>();

		#endregion


		#region Public Members

		/// <summary>
		/// Raised once for each object this locator creates, after it is stored, so a handler may
		/// ask the locator for it again.
		/// </summary>
		public event Action<object> Activated;

		/// <summary>
		/// Makes GetService&lt;TInterface&gt;() give the single instance of TClass.
		/// </summary>
		public void Bind<TInterface, TClass>() where TClass : TInterface
		{
			Bind( typeof (TInterface), typeof (TClass) );
		}

		public void Bind( Type service, Type implementation )
		{
			if ( !service.IsAssignableFrom( implementation ) )
			{
				throw new ArgumentException( implementation + " does not implement " + service );
			}
			_bindings[service] = implementation;
		}

		/// <summary>
		/// Registers an existing object as the service T. The name only labels the registration.
		/// </summary>
		public void RegisterInstance<T>( string name, T instance )
		{
			_instances[typeof (T)] = instance;
		}

		#endregion


		#region IServiceLocator Members

		public T GetService<T>()
		{
			return (T)GetService( typeof (T) );
		}

		public object GetService( Type type )
		{
			object instance;
			if ( _instances.TryGetValue( type, out instance ) )
			{
				return instance;
			}

			Type implementation;
			if ( !_bindings.TryGetValue( type, out implementation ) )
			{
				implementation = type;
			}

			if ( !_instances.TryGetValue( implementation, out instance ) )
			{
				instance = Create( implementation, type );
			}
			_instances[type] = instance;
			return instance;
		}

		#endregion


		#region Private

		private object Create( Type implementation, Type requested )
		{
			if ( implementation.IsInterface || implementation.IsAbstract )
			{
				throw new InvalidOperationException( "No class is bound to the service " + requested );
			}
			if ( !_creating.Add( implementation ) )
			{
				throw new InvalidOperationException( "Circular constructor dependency while creating " + implementation );
			}

			object instance;
			try
			{
				ConstructorInfo constructor = implementation.GetConstructors( BindingFlags.Public | BindingFlags.Instance )
				                                            .OrderByDescending( c => c.GetParameters().Length )
				                                            .FirstOrDefault();
				if ( constructor == null )
				{
					throw new InvalidOperationException( implementation + " has no public constructor" );
				}
				object[] arguments = constructor.GetParameters().Select( p => GetService( p.ParameterType ) ).ToArray();
				try
				{
					instance = constructor.Invoke( arguments );
				}
				catch ( TargetInvocationException e )
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
					throw;
				}
			}
			finally
			{
				_creating.Remove( implementation );
			}

			_instances[implementation] = instance;
			_instances[requested] = instance;

			if ( Activated != null )
			{
				Activated( instance );
			}
			return instance;
		}

		#endregion
	}
}
