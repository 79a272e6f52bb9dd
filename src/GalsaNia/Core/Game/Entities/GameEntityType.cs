using System.Collections.Generic;

namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// A kind of entity, named by a string ("animals", "decorations" ...). Each name has one
	/// instance, so types compare by reference; a string converts to the type of that name.
	/// </summary>
	public class GameEntityType
	{
		#region Fields

		private static readonly Dictionary<string, GameEntityType> _types = new Dictionary<string, GameEntityType>();

		#endregion

		#region Constructors

		protected GameEntityType(string type)
		{
			TypeString = type;
			lock (_types)
			{
				_types[type] = this;
			}
		}

		#endregion

		#region Properties

		public string TypeString { get; private set; }

		#endregion

		#region Methods

		/// <summary>
		/// The registered type of that name, or a new one.
		/// </summary>
		public static explicit operator GameEntityType(string type)
		{
			GameEntityType result;
			lock (_types)
			{
				if (_types.TryGetValue(type, out result))
				{
					return result;
				}
			}

			return new GameEntityType(type);
		}

		public override string ToString()
		{
			return TypeString;
		}

		#endregion
	}
}
