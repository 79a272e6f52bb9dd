using System.Collections.Generic;

namespace GalsaNia.Core.Resources
{
	/// <summary>
	/// A keyed store of loaded definitions, the base of the repositories.
	/// </summary>
	public class Definitions<TKey, TValue>
	{
		private readonly Dictionary<TKey, TValue> _entries = new Dictionary<TKey, TValue>();

		public bool Contains( TKey key )
		{
			return _entries.ContainsKey( key );
		}

		/// <summary>
		/// The entry of the key, or the default value when there is none.
		/// </summary>
		public TValue GetEntry( TKey key )
		{
			TValue value;
			_entries.TryGetValue( key, out value );
			return value;
		}

		/// <summary>
		/// A definition under a key already present replaces the earlier one.
		/// </summary>
		protected void AddDefinition( TKey key, TValue value )
		{
			_entries[key] = value;
		}
	}
}
