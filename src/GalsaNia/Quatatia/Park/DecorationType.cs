/*
 * Models decoration kinds as a closed set of string-keyed values used like an enum: the static
 * constructor registers each value in a private dictionary, and the implicit string conversion
 * looks strings up there. Equality, hashing and the comparison operators all go through
 * TypeString.
 */
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Park
{
    public class DecorationType
    {
        /// <summary>
        /// Maps each registered string to its one instance; only Add writes to it, so every known
        /// string has exactly one object.
        /// </summary>
        static private Dictionary<string, DecorationType> _types;

        private DecorationType(string type)
        {
            TypeString = type;
        }

        static DecorationType()
        {
            // Created first because each Add call below inserts into it.
            _types = new Dictionary<string, DecorationType>();
            PLANT = Add("plant");
            OBJECT = Add("object");
        }

        public static DecorationType PLANT
        {
            get;
            private set;
        }

        public static DecorationType OBJECT
        {
            get;
            private set;
        }

        public string TypeString { get; private set; }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated string, so each type string can be
        /// registered once.
        /// </summary>
        protected static DecorationType Add(string type)
        {
            DecorationType result = new DecorationType(type);
            _types.Add(type, result);
            return result;
        }

        // comparison-operators and hashcode are needed when you want to use objects as keys in a Dictionary
        public override bool Equals(object obj)
        {
            if (obj is DecorationType)
            {
                DecorationType other = (DecorationType)obj;
                // Equality rests on the string alone, so two instances holding "plant" compare
                // equal and hash the same.
                if (other.TypeString != null && other.TypeString.Equals(this.TypeString))
                {
                    return true;
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            return TypeString.GetHashCode();
        }

        // implicit operator so WE CAN FINALLY USE STRING AS ENUM TYPE!!\o/
        public static implicit operator DecorationType(string s)
        {
            // Unknown strings throw instead of yielding a new value: DecorationType t = "plant"
            // returns PLANT, while "tree" raises InvalidCastException.
            if (_types.ContainsKey(s))
            {
                return _types[s];
            }

            throw new InvalidCastException("Cannot cast " + s + " to DecorationType: no type found for " + s);
        }

        ///////////////////////////////////////////////////////////
        // comparison-operators - DO NOT REMOVE
        ///////////////////////////////////////////////////////////
        // for instance-to-instance comparisons 
        public static bool operator ==(DecorationType a, DecorationType b)
        {
            if ((object)a == null || (object)b == null)
                return false;
            return a.Equals(b);
        }

        // enum-type-instance to string comparison
        public static bool operator ==(DecorationType a, String b)
        {
            // For PLANT == "tree" the compiler picks this overload over the implicit conversion,
            // so the comparison returns false instead of throwing.
            if ((object)a == null || b == null)
                return false;
            return a.TypeString.Equals(b);
        }

        /// <summary>
        /// Each != is the negation of its matching == overload.
        /// </summary>
        public static bool operator !=(DecorationType a, DecorationType b)
        {
            return !(a == b);
        }
        public static bool operator !=(DecorationType a, String b)
        {
            return !(a == b);
        }
    }
}
