/*
 * Describes one placed building, whose template id comes from building_id.
 */
namespace GalsaNia.Quatatia.ValueObjects
{
    /// <summary>
    /// A placed building.
    /// </summary>
    public class VOBuilding : VOParkObject
    {
        public VOBuilding ()
        {
        }

        public int building_id { get; set; }

        public override int TemplateId
        {
            // Lets code that handles any park object find this building's template.
            get { return building_id; }
        }
    }
}
