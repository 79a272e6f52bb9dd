using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace GalsaNia.Quatatia.Services
{
	/// <summary>
	/// The translation table of the game: loaded from the server by language, read by key.
	/// </summary>
	public interface ILocalization : GalsaNia.Core.Application.IInitializable
	{
		#region Methods

		void LoadLoca( string language = "" );

		bool HasKey( string key );

		string GetString( string key );

		string GetString( string key, Dictionary<string, string> tokens );

		string GetString( string key, params string[] parameterTuples );

		void GetStringLazyInit<T>( T outObj, Expression<Func<T, string>> outExpr, string key, Dictionary<string, string> tokens = null );

		#endregion
	}
}
