/*
 * Builds NPC game entities from NPC templates and registers each one with the current instance's
 * entity manager. CreateEntity adds the modules in this order: sprite renderer, spatial, the game
 * object definition for the template's skin, a pin (only in the player's own park), the
 * NpcDataProvider, and last an agent driven by one NpcBehaviour. The saved-object and card entry
 * points look up the template, delegate to CreateEntity, and then send the NPC to a fixed entrance
 * cell.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Modules.Navigator;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Trade;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.Modules.Paths;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Park.EntityModules;
using UnityEngine;
using Galsania.Quatatia.WebServices.Batches;
using GalsaNia.Quatatia.Games.ZooMobile;

namespace GalsaNia.Quatatia.Modules.Npcs
{
    public class NpcFactory : CharacterFactory, IQuataTiaEntityFactory
    {
        /// <summary>
        /// Repository queried by both GetTemplate and GetTemplateByCardID.
        /// </summary>
        private readonly TemplateRepository<VONpcTemplate> _templates;
        private readonly IMessageBus messageBus;

        public NpcFactory(IInstanceManager instanceManager) : base(instanceManager)
        {
            _templates = new TemplateRepository<VONpcTemplate>();
            this.messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
        }

        public TemplateRepository<VONpcTemplate> Templates
        {
            get { return this._templates; }
        }

        /// <summary>
        /// Creates a new entity for the given template and path network.
        /// The new entity is automatically added to the EntityManager.
        /// </summary>
        public GameEntity CreateEntity(VONpcTemplate template, PathNetwork pathNetwork)
        {
            // Create an empty entity
            var entity = new GameEntity();

            //  Add Sprite Renderer Module
            entity.Renderer = new SpriteRenderModule();
            // The sprite name is the skin prefixed with "npc_", so skin "gardener" gives
            // "npc_gardener".
            entity.Renderer.SpriteName = "npc_" + template.Skin;
            entity.Renderer.Layer = "Agent";

            // Add Spatial Module
            entity.Spatial = new SimpleSpatialModule(entity);

            // The definition is looked up by the same skin string that names the sprite.
            entity.AddModule(_gameObjectDefinitions[template.Skin]);

            if (ZooMobileParkManager.InOwnPark)
            {
                entity.AddModule(new PinModule(messageBus, Vector2.zero, "npcStar"));
            }

            // Data
            entity.AddModule(new NpcDataProvider(entity, template, new VONpc(), GameEntityTypeZoo.NPC,
                ServiceLocator.Instance.GetService<ExecutionBatchManager>()));


            // Agent
            entity.AddModule(CreateAgentModule(
                template.Skin,
                pathNetwork,                
                entity.GetModule<NpcDataProvider>()));

            // The entity is registered last, once its data provider and agent modules are in
            // place.
            this._instanceManager.Current.EntityManager.AddEntity(entity);

            return entity;
        }

        public GameEntity CreateEntity(VOParkObject data)
        {
            var pathNetwork = ServiceLocator.Instance.GetService<IInstanceManager>().Current.PathNetwork;
            var entity = CreateEntity(GetTemplateByTemplateId(data.TemplateId), pathNetwork);
            // The fresh VONpc created in CreateEntity is replaced with the stored data; data must
            // be a VONpc, otherwise the cast throws InvalidCastException. The template lookup uses
            // data.TemplateId, which for a VONpc is npc_id.
            entity.GetModule<NpcDataProvider>().SetData((VONpc)data);

            MoveToEntrance(entity);

            return entity;
        }

        public GameEntity CreateNewEntityFromCard(int cardId)
        {
            var pathNetwork = ServiceLocator.Instance.GetService<IInstanceManager>().Current.PathNetwork;
            var template = GetTemplateByCardID(cardId);
            // The card lookup returns the base template type, so its result is cast to
            // VONpcTemplate; the entity keeps its empty VONpc until a caller sets the data.
            var entity = CreateEntity((VONpcTemplate)template, pathNetwork);

            MoveToEntrance(entity);

            return entity;
        }

        public string GetCardImageName(int cardID)
        {
            return string.Empty;
        }

        public VOParkObjectTemplate GetTemplate(int templateId)
        {
            return GetTemplateByTemplateId(templateId);
        }

        public VOParkObjectTemplate GetTemplateByCardID(int cardId)
        {
            return Templates.GetTemplateByCardID(cardId);
        }

        public void MoveToEntrance(GameEntity character)
        {
            // Fixed cell 75,92; when Cell.GetCell returns null the character stays where it is.
            var target = Cell.GetCell(75, 92);
            if (target != null)
            {
                character.Spatial.MoveTo(target);
            }
        }

        /// <summary>
        /// Each agent gets a single NpcBehaviour bound to the path network and to the entity's
        /// NpcDataProvider, which CreateEntity adds before calling this method.
        /// </summary>
        protected AgentModule CreateAgentModule(string id, PathNetwork pathNetwork, NpcDataProvider provider)
        {
            var behaviours = new IAgentBehaviour[]
            {
                new NpcBehaviour(pathNetwork,  provider) 
            };
            return new AgentModule(behaviours);
        }

        private VONpcTemplate GetTemplateByTemplateId(int cardTemplateId)
        {
            return Templates.GetTemplate(cardTemplateId);
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the inherited
        /// GetGameObjectDefinition.
        /// </summary>
        GameObjectDefinition IQuataTiaEntityFactory.GetGameObjectDefinition(string id)
        {
            return GetGameObjectDefinition(id);
        }
    }
}
