namespace GalsaNia.Quatatia.ValueObjects
{
    /// <summary>
    /// A placed enclosure object.
    /// </summary>
    public class VOEnclosureObject : VOParkObject
    {
        public VOEnclosureObject ()
        {
        }

        public int enclosure_object_type_id { get; set; }

        /// <summary>
        /// Uses left until the object has to be recharged.
        /// </summary>
        public int charges_left { get; set; }

        public override int TemplateId
        {
            get { return enclosure_object_type_id; }
        }
    }
}
