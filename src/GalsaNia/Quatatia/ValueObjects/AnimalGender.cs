/*
 * Models gender as a fixed set of shared instances, male and female, built once in the static
 * constructor and registered by their text. Strings convert implicitly through that registry, and
 * GetIcon maps a gender, or the baby flag, to an icon name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.ValueObjects
{
	public class AnimalGender
	{
		public string TypeString { get; private set; }
		public static AnimalGender MALE { get; private set; }
		public static AnimalGender FEMALE { get; private set; }
		
		private static Dictionary<string, AnimalGender> _types;
		private AnimalGender(string type)
		{
			TypeString = type;
		}
		
		static AnimalGender()
		{
			_types = new Dictionary<string, AnimalGender> ();
			
			MALE = Add( "male" );
			FEMALE = Add ( "female" );
		}	
		
		/// <summary>
		/// Dictionary.Add throws if the same text is registered twice.
		/// </summary>
		protected static AnimalGender Add(string type)
		{
			var gender = new AnimalGender(type);
			_types.Add(type, gender);
			return gender;
		}
		
		public override bool Equals (object obj)
		{
			if((obj is AnimalGender))
			{
				var other = (AnimalGender)obj; 
				if(other.TypeString!=null && other.TypeString.Equals(TypeString))
				{
					return true;
				}
			}
			
			return false;
		}
		
		public override int GetHashCode ()
		{
			return TypeString.GetHashCode();
		}

        public static string GetIcon(AnimalGender gender, bool baby)
        {
            if (baby)
            {
                return "pacifier_n";
            }

            // Reference comparison works because the private constructor lets instances come only
            // from Add, one per text; a null gender yields the empty string.
            if (gender == MALE)
            {
                return "male_n";
            }
            else if (gender == FEMALE)
            {
                return "female_n";
            }
            else
            {
                return string.Empty;
            }
        }

		/// <summary>
		/// Lookup is case-sensitive: "male" converts, "Male" throws InvalidCastException, and a
		/// null string throws ArgumentNullException from the dictionary.
		/// </summary>
		public static implicit operator AnimalGender(string s)
		{
			if(_types.ContainsKey(s))
			{
				return _types[s];
			}
			throw new System.InvalidCastException("Cannot cast "+s+" to AnimalGender: no type found for "+s);
		}
	}
}
