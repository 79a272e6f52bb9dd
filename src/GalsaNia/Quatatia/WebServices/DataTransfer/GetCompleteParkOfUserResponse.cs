/*
 * Full snapshot of a user's park: the park record, the sorted paths, and one list for each kind of
 * placed object. GetAllObjectsPackageWise returns these lists as VOParkObject sequences, one per
 * kind, in a fixed order.
 */
namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using GalsaNia.Quatatia.ValueObjects;

    public class GetCompleteParkOfUserResponse
    {
        public GetCompleteParkOfUserResponse()
        {
        }

        public VOPark park { get; set; }

        public VOSortedPaths path { get; set; }

        public List<VOAnimal> animals { get; set; }

        public List<VOBuilding> buildings { get; set; }

        public List<VODecoration> decorations { get; set; }

        public List<VOEnclosure> enclosures { get; set; }

        public List<VOEnclosureObject> EnclosureObjects { get; set; }

        public List<VONpc> Npcs { get; set; }

        public List<VOLandmark> landmarks { get; set; }

        /// <summary>
        /// A lazy iterator that yields enclosures, buildings, enclosure objects, decorations, NPCs,
        /// animals and then landmarks, each cast rather than copied. The first six lists must be
        /// non-null, because Cast throws on null when that step is reached. Only landmarks is
        /// checked, and it is skipped when absent.
        /// </summary>
        public IEnumerable<IEnumerable<VOParkObject>> GetAllObjectsPackageWise()
        {
            yield return enclosures.Cast<VOParkObject>();
            yield return buildings.Cast<VOParkObject>();
            yield return EnclosureObjects.Cast<VOParkObject>();
            yield return decorations.Cast<VOParkObject>();
            yield return Npcs.Cast<VOParkObject>();
            yield return animals.Cast<VOParkObject>();
            if (landmarks != null)
            {
                yield return landmarks.Cast<VOParkObject>();
            }
        }
    }
}
