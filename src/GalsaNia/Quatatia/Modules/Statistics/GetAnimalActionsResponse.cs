/*
 * A list of AnimalAction entries as a named type, with no added members.
 */
using System.Collections.Generic;
namespace GalsaNia.Quatatia.Modules.Statistics
{
    public class GetAnimalActionsResponse : List<AnimalAction>
    {
    }
}
