namespace GalsaNia.Quatatia.ValueObjects
{
    /// <summary>
    /// Prototype of a decoration; plants (decoration_type "plant") need water.
    /// </summary>
    public class VODecorationTemplate : VOParkObjectTemplate
    {
        public VODecorationTemplate ()
        {
        }

        public string decoration_type { get; set; }

        public float popularity { get; set; }

        /// <summary>
        /// XP base of watering the plant.
        /// </summary>
        public float need_xp { get; set; }
    }
}
