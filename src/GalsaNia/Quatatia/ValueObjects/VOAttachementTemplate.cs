namespace GalsaNia.Quatatia.ValueObjects
{
    using System.Collections.Generic;

    /// <summary>
    /// Prototype of an enclosure attachment (a piece that grows an enclosure); type_flags name the
    /// enclosure types it fits, ground_type its ground.
    /// </summary>
    public class VOAttachementTemplate : VOParkObjectTemplate
    {
        public VOAttachementTemplate ()
        {
        }

        public uint type_flags { get; set; }

        public string ground_type { get; set; }

        /// <summary>
        /// Replaces the templates of the same id in the list and appends the new ones.
        /// </summary>
        public static void UpdateOrExtendTemplates(List<VOAttachementTemplate> templates, IEnumerable<VOAttachementTemplate> updates)
        {
            foreach (var update in updates)
            {
                int index = templates.FindIndex(each => each.id == update.id);
                if (index >= 0)
                {
                    templates[index] = update;
                }
                else
                {
                    templates.Add(update);
                }
            }
        }
    }
}
