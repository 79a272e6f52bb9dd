using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.ValueObjects
{
    /// <summary>
    /// Prototype of a building (shop, toilet, administration ...).
    /// </summary>
    public class VOBuildingTemplate : VOParkObjectTemplate
    {
        public VOBuildingTemplate ()
        {
        }

        /// <summary>
        /// The kind of building (read from its name by BuildingTypeConverter).
        /// </summary>
        public BuildingType building_type { get; set; }
    }
}
