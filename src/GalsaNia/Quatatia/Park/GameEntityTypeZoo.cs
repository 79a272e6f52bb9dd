/*
 * Extends the entity type set with seven zoo values, each created once in the static constructor
 * from its string and exposed through a read-only static property.
 */
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Park
{
    public class GameEntityTypeZoo : GameEntityType
    {
        public static GameEntityType ANIMALS { get; private set; }
        public static GameEntityType BUILDINGS   { get; private set; }
        public static GameEntityType DECORATIONS { get; private set; }
        public static GameEntityType ENCLOSURES  { get; private set; }
        public static GameEntityType ENCLOSURE_OBJECTS { get; private set; }
        public static GameEntityType NPC        { get; private set; }
        public static GameEntityType LANDMARK   { get; private set; }
        
        /// <summary>
        /// Protected, so values come only from this class or a subclass, each passing its string to
        /// the base type.
        /// </summary>
        protected GameEntityTypeZoo(string type) : base (type)
        {
        }
        
        static GameEntityTypeZoo()
        {
            ANIMALS   = new GameEntityTypeZoo("animals");
            BUILDINGS    = new GameEntityTypeZoo("buildings");
            DECORATIONS  = new GameEntityTypeZoo("decorations");
            ENCLOSURES   = new GameEntityTypeZoo("enclosures");
            // Several strings here, such as "enclosureObjects" and "npcs", match the type values
            // noted on GameObjectDefinition.type.
            ENCLOSURE_OBJECTS = new GameEntityTypeZoo("enclosureObjects");
            NPC         = new GameEntityTypeZoo("npcs");
            LANDMARK    = new GameEntityTypeZoo("landmark");
        }
    }
}
