/*
 * Creates a game entity for a template name, giving it a sprite renderer and a spatial module.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;

namespace GalsaNia.Quatatia.Services
{
   /// <summary> This is a factory for creating game entities. </summary>
    public class GameEntityFactory : IGameEntityFactory
    {
        public GameEntityFactory()
        {

        }

        /// <summary>
        /// The template name is used directly as the sprite name, the sprite goes on the
        /// "GameObject" layer, and the spatial module is built with a reference to its owning
        /// entity.
        /// </summary>
        public GameEntity CreateEntity(string templatename)
        {
            GameEntity entity = new GameEntity();

            entity.Renderer = new SpriteRenderModule();
            entity.Renderer.SpriteName = templatename;
            entity.Renderer.Layer = "GameObject";

            entity.Spatial = new SpatialModule(entity);



            return entity;
        }
    }
}
