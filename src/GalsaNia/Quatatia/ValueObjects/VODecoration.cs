namespace GalsaNia.Quatatia.ValueObjects
{
    /// <summary>
    /// A placed decoration; current_water drops with the park's plant decay.
    /// </summary>
    public class VODecoration : VOParkObject
    {
        public VODecoration ()
        {
        }

        public int decoration_id { get; set; }

        public float current_water { get; set; }

        public override int TemplateId
        {
            get { return decoration_id; }
        }
    }
}
