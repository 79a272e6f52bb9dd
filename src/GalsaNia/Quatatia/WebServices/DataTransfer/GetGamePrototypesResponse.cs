/*
 * Prototype catalogue returned by getGamePrototypes: one list of templates for each object kind,
 * covering buildings, attachments, animals, enclosures, enclosure objects, NPCs, landmarks and
 * decorations.
 */
namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
    using System;
    using System.Collections.Generic;
    using GalsaNia.Core.WebServices;
    using GalsaNia.Core.WebServices.JsonRPC;
    using GalsaNia.Quatatia.Helper;
    using GalsaNia.Quatatia.ValueObjects;
    using Newtonsoft.Json;

    [JsonObject]
    [Serializable]
    public class GetGamePrototypesResponse
    {
        public GetGamePrototypesResponse()
        {
        }

        public List<VOBuildingTemplate> buildings { get; set; }

        public List<VOAttachementTemplate> attachments { get; set; }

        public List<VOAnimalsTemplate> animals { get; set; }

        /// <summary>
        /// Each element is read by VOEnclosureTemplateConverter, which is declared on
        /// VOEnclosureTemplate, so it gets that converter's token-by-token parsing.
        /// </summary>
        public List<VOEnclosureTemplate> enclosures { get; set; }

        public List<VOEnclosureObjectTemplate> enclosureObjects { get; set; }

        public List<VONpcTemplate> Npcs { get; set; }

        public List<VOLandmarkTemplate> landmarks { get; set; }

        public List<VODecorationTemplate> decorations { get; set; }
    }
}
