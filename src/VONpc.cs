/*
 * JSON-serializable NPC records. VONpc exposes npc_id as its template id and has an optional
 * cooldown delta, and VONpcTemplate exposes game_object_type as the NPC's skin.
 */
using System;


using GalsaNia.Quatatia.ValueObjects;

using Newtonsoft.Json;

[Serializable]
[JsonObject]
public class VONpc : VOParkObject
{
    public VONpc() 
    {

    }

    public override int TemplateId
    {
        get
        {
            return this.npc_id;
        }
    }

    public int npc_id { get; set; }

    public int? cooldown_expires_delta { get; set; }
}

[Serializable]
[JsonObject]
public class VONpcTemplate : VOParkObjectTemplate
{
    public VONpcTemplate()
    {
    }

    /// <summary>
    /// Reads and writes game_object_type, so setting Skin changes the value NpcFactory uses for its
    /// sprite and definition lookups.
    /// </summary>
    public string Skin
    {
        get
        {
            return this.game_object_type;
        }

        set
        {
            this.game_object_type = value;
        }
    }
}
