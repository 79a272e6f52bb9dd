/*
 * Enclosure prototype data: it adds an unsigned enclosure-type value, free space, an experience
 * factor and an attachment template to the shared template fields, and is deserialized through its
 * own converter.
 */
namespace GalsaNia.Quatatia.ValueObjects
{
    using System;
    using GalsaNia.Quatatia.Helper;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The converter attribute routes deserialization through VOEnclosureTemplateConverter.ReadJson
    /// instead of default property binding.
    /// </summary>
    [JsonObject, JsonConverter(typeof(VOEnclosureTemplateConverter))]
    [Serializable]
    public class VOEnclosureTemplate : VOParkObjectTemplate
    {
        public VOEnclosureTemplate ()
        {
        }

        public uint enclosure_types { get; set; }

        public int free_space { get; set; }

        public int xpFactor { get; set; }

        public VOAttachementTemplate AttachmentTemplate { get; set; }

        public override string ToString ()
        {
            // Gives the class's full type name plus the object type, e.g.
            // "GalsaNia.Quatatia.ValueObjects.VOEnclosureTemplate: " followed by game_object_type.
            return string.Format ("{0}: {1}", typeof(VOEnclosureTemplate).ToString (), game_object_type);
        }
    }
}
