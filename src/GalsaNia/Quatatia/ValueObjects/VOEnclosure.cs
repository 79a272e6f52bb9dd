namespace GalsaNia.Quatatia.ValueObjects
{
    /// <summary>
    /// A placed enclosure; game_object_data holds its grown shape, attachement_count the cells it has grown by.
    /// </summary>
    public class VOEnclosure : VOParkObject
    {
        public VOEnclosure ()
        {
        }

        public int enclosure_type_id { get; set; }

        public int attachement_count { get; set; }

        public byte[] game_object_data { get; set; }

        public override int TemplateId
        {
            get { return enclosure_type_id; }
        }
    }
}
