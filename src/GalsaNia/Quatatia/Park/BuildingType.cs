/*
 * Each kind is one shared instance made by Add when the class loads and filed under its name, so a
 * cast from a string returns that same instance and reference equality tells kinds apart.
 */
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// A string-backed enum of building kinds (a building template's building_type). Casting an
	/// unknown string throws.
	/// </summary>
	public class BuildingType
	{
		#region Fields

		/// <summary>
		/// Declared before the kinds because static fields initialize in text order, and each Add
		/// below needs this dictionary to exist already.
		/// </summary>
		private static readonly Dictionary<string, BuildingType> _types = new Dictionary<string, BuildingType>();

		public static readonly BuildingType FOOD = Add("food");
		public static readonly BuildingType SOUVENIR = Add("souvenir");
		public static readonly BuildingType TOILET = Add("toilet");
		public static readonly BuildingType TRASH = Add("trash");
		public static readonly BuildingType SHOP = Add("shop");
		public static readonly BuildingType ADMINISTRATION = Add("administration");
		public static readonly BuildingType BREEDING = Add("breeding");
		public static readonly BuildingType TRANSPORT = Add("transport");

		#endregion

		#region Constructors

		private BuildingType(string type)
		{
			TypeString = type;
		}

		#endregion

		#region Properties

		public string TypeString { get; private set; }

		#endregion

		#region Methods

		private static BuildingType Add(string type)
		{
			var result = new BuildingType(type);
			_types[type] = result;
			return result;
		}

		public static explicit operator BuildingType(string type)
		{
			BuildingType result;
			// The null check comes first since a dictionary lookup cannot take a null key; the
			// match is case-sensitive, so "food" gives FOOD while "Food" throws.
			if (type != null && _types.TryGetValue(type, out result))
			{
				return result;
			}

			throw new InvalidCastException("Cannot cast " + type + " to BuildingType");
		}

		/// <summary>
		/// Compares with a building type's name (a card's parameter); null equals only null.
		/// </summary>
		public static bool operator ==(BuildingType type, string name)
		{
			return ((object)type == null ? null : type.TypeString) == name;
		}

		public static bool operator !=(BuildingType type, string name)
		{
			return !(type == name);
		}

		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj);
		}

		/// <summary>
		/// Hashing the name agrees with reference Equals, since each name maps to one instance.
		/// </summary>
		public override int GetHashCode()
		{
			return TypeString.GetHashCode();
		}

		public override string ToString()
		{
			return TypeString;
		}

		#endregion
	}
}
