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
        /// The kind of building, as the names of BuildingType.
        /// </summary>
        public string building_type { get; set; }
    }
}
