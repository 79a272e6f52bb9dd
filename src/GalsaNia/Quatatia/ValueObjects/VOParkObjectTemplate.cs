/*
 * Fields shared by every prototype template, namely an id, a card id and the game object type
 * string. Subclasses such as VOEnclosureTemplate add their own fields.
 */
namespace GalsaNia.Quatatia.ValueObjects
{
    using System;
    using Newtonsoft.Json;
    using UnityEngine;

    [JsonObject]
    [Serializable]
    public class VOParkObjectTemplate
    {
        public VOParkObjectTemplate ()
        {
        }

        public int id { get; set; }

        public int card_id { get; set; }

        public string game_object_type { get; set; }
    }
}
