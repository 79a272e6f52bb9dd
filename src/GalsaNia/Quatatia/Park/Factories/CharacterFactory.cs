/*
 * Base for factories that build walking agents (characters). Each entity gets a sprite named after
 * the id, a simple spatial module, an optional registered object definition and an agent module.
 * Subclasses can override CreateAgentModule to supply other behaviours. The definition dictionary
 * is filled through ConditionallyAddGameObjectDefinition and read back by id.
 */
namespace GalsaNia.Quatatia.Park.Factories
{
using System.Collections.Generic;
using System.Linq;

using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Paths;
	using GalsaNia.Quatatia.ValueObjects;

	public abstract class CharacterFactory : IGameObjectDefinitionRepository
	{
		protected readonly IInstanceManager _instanceManager;
		protected Dictionary<string, GameObjectDefinition> _gameObjectDefinitions;

		public CharacterFactory(IInstanceManager instanceManager)
		{
			_instanceManager = instanceManager;
			_gameObjectDefinitions = new Dictionary<string, GameObjectDefinition>();
		}

		public virtual GameEntity CreateEntity(string id, PathNetwork pathNetwork)
		{
			GameEntity entity = new GameEntity();

			entity.Renderer = new SpriteRenderModule();
			entity.Renderer.SpriteName = id;
			entity.Renderer.Layer = "Agent";
			entity.Spatial = new SimpleSpatialModule(entity);

			// Ids with no registered definition still produce an entity, just without a definition
			// module.
			if (_gameObjectDefinitions.ContainsKey(id))
			{
				entity.AddModule(_gameObjectDefinitions[id]);	
			}

			entity.AddModule(CreateAgentModule(id, pathNetwork));

			return entity;
		}

		protected virtual AgentModule CreateAgentModule(string id, PathNetwork pathNetwork)
		{
			return new AgentModule(new IAgentBehaviour[] { new StrollBehaviour(pathNetwork) });
		}

		/// <summary>
		/// Despite the name, the id is always stored, and a later call with the same id replaces
		/// the earlier definition.
		/// </summary>
		public void ConditionallyAddGameObjectDefinition(string id, GameObjectDefinition def)
		{
			_gameObjectDefinitions[id] = def;
		}

		public void MoveCharacterToRandomPathCell(GameEntity character)
		{
			// First throws InvalidOperationException when no instance owns the character's entity
			// manager.
			Instance instance = _instanceManager.Instances.First(each => each.EntityManager == character.EntityManager);
		
			Cell target = instance.PathNetwork.GetRandomCell();

			// When the path network yields no cell, the character stays where it is.
			if (target != null)
			{
				character.Spatial.MoveTo(target);
			}
		}	

		public GameObjectDefinition GetGameObjectDefinition(string id)
		{
			return _gameObjectDefinitions.ContainsKey(id) ? _gameObjectDefinitions[id] : null;
		}
	}
}
