/*
 * Serializable Hashtable subclass with no behavior of its own. The second constructor passes
 * serialization info to the base, so instances can be rebuilt when deserialized.
 */
using System;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Services
{
    [Serializable]
    public class AnnoyingIosHashtable : Hashtable
    {
        public AnnoyingIosHashtable()
        {
        }

        public AnnoyingIosHashtable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
