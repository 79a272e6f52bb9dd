namespace GalsaNia.Quatatia.ValueObjects
{
    /// <summary>
    /// Prototype of an object inside an enclosure (feeding place, drinking place, toy ...).
    /// </summary>
    public class VOEnclosureObjectTemplate : VOParkObjectTemplate
    {
        public VOEnclosureObjectTemplate ()
        {
        }

        public string enclosure_object_type { get; set; }
    }
}
