/*
 * The constants table is a dictionary from string keys to object arrays. GameContantEntry wraps a
 * pair of values.
 */
namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    public class GameContantEntry
    {
        /// <summary>
        /// Takes the first two arguments as First and Second. Extra arguments are ignored, and
        /// fewer than two throw IndexOutOfRangeException.
        /// </summary>
        public GameContantEntry (params object[] parameters)
        {
            First = parameters [0];
            Second = parameters [1];
        }

        public object First { get; set; }

        public object Second { get; set; }
    }

    [Serializable]
    public class GetGameConstantsTableResponse : Dictionary<string, object[]>
    {
        public GetGameConstantsTableResponse ()
        {
        }

        /// <summary>
        /// Serialization constructor that lets the Dictionary base rebuild itself during binary
        /// deserialization.
        /// </summary>
        public GetGameConstantsTableResponse (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }
}
