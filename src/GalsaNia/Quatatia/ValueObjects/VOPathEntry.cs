/*
 * One entry of VOSortedPaths, holding only a prototype id.
 */
namespace GalsaNia.Quatatia.ValueObjects
{
    public class VOPathEntry
    {
        public VOPathEntry ()
        {
        }

        public int prototype_id { get; set; }
    }
}
