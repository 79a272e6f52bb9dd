/*
 * Gives enclosure objects a closed set of five string-keyed values used like an enum: drinking,
 * feeding, toy, waterhole and lair. The static constructor registers each in a private dictionary,
 * and the implicit string conversion reads that dictionary. Equality, hashing and the == and !=
 * operators all compare TypeString.
 */
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Park
{
    public class EnclosureObjectType
    {
        /// <summary>
        /// Maps each registered string to its one instance; nothing outside Add writes to it.
        /// </summary>
        static private Dictionary<string, EnclosureObjectType> _types;

        private EnclosureObjectType(string type)
        {
            TypeString = type;
        }

        static EnclosureObjectType()
        {
            // Created before the Add calls, since each of them inserts into it.
            _types = new Dictionary<string, EnclosureObjectType>();
            DRINKING = Add("drinking");
            FEEDING = Add("feeding");
            TOY = Add("toy");
            WATERHOLE = Add("waterhole");
            LAIR = Add("lair");
        }

        public static EnclosureObjectType DRINKING
        {
            get;
            private set;
        }

        public static EnclosureObjectType FEEDING
        {
            get;
            private set;
        }

        public static EnclosureObjectType TOY
        {
            get;
            private set;
        }

        public static EnclosureObjectType WATERHOLE
        {
            get;
            private set;
        }

        public static EnclosureObjectType LAIR
        {
            get;
            private set;
        }

        public string TypeString { get; private set; }

        /// <summary>
        /// A repeated string makes Dictionary.Add throw ArgumentException, so strings are unique in
        /// the registry.
        /// </summary>
        protected static EnclosureObjectType Add(string type)
        {
            EnclosureObjectType result = new EnclosureObjectType(type);
            _types.Add(type, result);
            return result;
        }

        // comparison-operators and hashcode are needed when you want to use objects as keys in a Dictionary
        public override bool Equals(object obj)
        {
            if (obj is EnclosureObjectType)
            {
                EnclosureObjectType other = (EnclosureObjectType)obj;
                // Matching strings make two instances equal; an argument of another type, null
                // included, yields false.
                if (other.TypeString != null && other.TypeString.Equals(this.TypeString))
                {
                    return true;
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the string, so instances that are equal give equal hash codes.
            return TypeString.GetHashCode();
        }

        // implicit operator so WE CAN FINALLY USE STRING AS ENUM TYPE!!\o/
        public static implicit operator EnclosureObjectType(string s)
        {
            // Lookup is exact and case-sensitive: "lair" returns LAIR, while "Lair" throws
            // InvalidCastException.
            if (_types.ContainsKey(s))
            {
                return _types[s];
            }

            throw new InvalidCastException("Cannot cast " + s + " to EnclosureObjectType: no type found for " + s);
        }

        ///////////////////////////////////////////////////////////
        // comparison-operators - DO NOT REMOVE
        ///////////////////////////////////////////////////////////
        // for instance-to-instance comparisons 
        public static bool operator ==(EnclosureObjectType a, EnclosureObjectType b)
        {
            if ((object)a == null || (object)b == null)
                return false;
            return a.Equals(b);
        }

        // enum-type-instance to string comparison
        public static bool operator ==(EnclosureObjectType a, String b)
        {
            // A comparison with a literal such as TOY == "toy" binds here rather than converting
            // the string, so an unregistered string gives false, not an exception.
            if ((object)a == null || b == null)
                return false;
            return a.TypeString.Equals(b);
        }

        /// <summary>
        /// Defined as the negation of the instance ==, so the two stay in step.
        /// </summary>
        public static bool operator !=(EnclosureObjectType a, EnclosureObjectType b)
        {
            return !(a == b);
        }
        public static bool operator !=(EnclosureObjectType a, String b)
        {
            return !(a == b);
        }
    }
}
