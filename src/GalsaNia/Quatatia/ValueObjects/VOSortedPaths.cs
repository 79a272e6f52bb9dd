/*
 * A two-level map keyed by int that ends in VOPathEntry values, with no behaviour beyond
 * Dictionary's.
 */
namespace GalsaNia.Quatatia.ValueObjects
{
    using System.Collections.Generic;

    public class VOSortedPaths : Dictionary<int, Dictionary<int, VOPathEntry>>
    {
        public VOSortedPaths ()
        {
        }
    }
}
