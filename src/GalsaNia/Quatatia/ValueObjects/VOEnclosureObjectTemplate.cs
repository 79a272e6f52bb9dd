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

        /// <summary>
        /// What the object adds to handling an animal's care, food or fun need while it has charges.
        /// </summary>
        public int bonus_care { get; set; }

        public int bonus_food { get; set; }

        public int bonus_fun { get; set; }
    }
}
