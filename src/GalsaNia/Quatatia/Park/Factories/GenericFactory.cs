/*
 * Shared entity factory for park objects, keyed by a template type and its saved data type.
 * Templates live in a TemplateRepository, and object definitions are registered by id.
 * CreateEntity resolves the object definition, builds the renderer and spatial module, and calls
 * the virtual AddModules that subclasses extend. Only after that does it mark the entity active.
 * When no definition matches an id exactly, a wildcard definition is tried and its skins are
 * rewritten with the replaced part of the id.
 */
namespace GalsaNia.Quatatia.Park.Factories
{
	using GalsaNia.Core.Game.Entities;
	using GalsaNia.Core.Game.Entities.Modules;
	using GalsaNia.Core.Messages;
	using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Effects;
	using GalsaNia.Quatatia.Modules.Sound;
	using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;
using System;
using System.Collections.Generic;
using UnityEngine;
	using ValueObjects;

	public class GenericFactory<TTemplate, TData> : IGameObjectDefinitionRepository, IQuataTiaEntityFactory
		where TTemplate : VOParkObjectTemplate
		where TData : VOParkObject, new()
	{
		private string _resourcePrefix;
		Dictionary<string, GameObjectDefinition> _gameObjectDefinitions;
		TemplateRepository<TTemplate> _templates;

		protected IMessageBus _messageBus;
		protected ExecutionBatchManager _executionBatchManager;
		private ISoundManager _soundManager;
		
		public TemplateRepository<TTemplate> Templates { get { return _templates; } }

		public GenericFactory(IMessageBus messageBus, string resourcePrefix, ExecutionBatchManager executionBatchManager, ISoundManager soundManager)
		{
			_messageBus = messageBus;
			_resourcePrefix = resourcePrefix;
			_executionBatchManager = executionBatchManager;
			_gameObjectDefinitions = new Dictionary<string, GameObjectDefinition>();
			_templates = new TemplateRepository<TTemplate>();
			_soundManager = soundManager;
		}

		public void ConditionallyAddGameObjectDefinition(string id, GameObjectDefinition def)
		{
			_gameObjectDefinitions[id] = def;
		}

		public GameEntity CreateNewEntityFromCard(int cardId)
		{
			var template = _templates.GetTemplateByCardID(cardId);

			if (template == null)
			{
				// Card and template-id creation both start from fresh default data, so the entity
				// is placed at the default cell of a new TData.
				throw new KeyNotFoundException("No template found for cardid "+cardId);
			}

			return CreateEntity(template, new TData());
		}

		public GameEntity CreateNewEntityByTemplateId(int templateId)
		{
			var template = _templates.GetTemplate(templateId);

			if (template == null)
			{
			    Logger.Log("Missing Template! : " + templateId, LogLevel.ERROR);
				throw new KeyNotFoundException("No template found for template id "+ templateId);
			}

			return CreateEntity(template, new TData());
		}

		public GameEntity CreateEntity(TData data)
		{
			var template = _templates.GetTemplate(data.TemplateId);

			if (template == null)
			{
				throw new KeyNotFoundException("No template found for template id " + data.TemplateId);
			}

			return CreateEntity(template, data);
		}


		public GameEntity CreateEntity(TTemplate template, TData data)
		{
			// When a definition is missing, the method logs an error and returns null instead of
			// throwing, so callers must check the result.
			if (GetGameObjectDefinition(template.game_object_type) == null)
			{
				Logger.Log("No gameObject Definition found for " + template.game_object_type, LogLevel.ERROR);
				return null;
			}

			var gameObjectDefinition = GetGameObjectDefinition(template.game_object_type);

			GameEntity entity = new GameEntity();

			entity.Renderer = new SpriteRenderModule();
			// The sprite name is the resource prefix plus the object type. For example, the
			// building factory with object type "x" gives "buildings.x".
			entity.Renderer.SpriteName = _resourcePrefix+"." +template.game_object_type;
			entity.Renderer.Layer = "GameObject";
			entity.Spatial = new SpatialModule(entity);

			// The position comes from the saved cell, and the footprint is a clone of the
			// definition's occupation. Flip is applied only after that reset.
			entity.Spatial.Reset(data.cell_x, data.cell_y, gameObjectDefinition.occupation.Clone());
			if (data.flipped)
			{
			    entity.Spatial.Flip();
			}

			entity.AddModule(gameObjectDefinition);
			// The definition is added as a module before AddModules, and the state is set to
			// ACTIVE only after all modules are in place.
			AddModules(entity, template, data, gameObjectDefinition);

			entity.CurrentState = GameEntityState.ACTIVE;

			return entity;
		}
        
		public GameEntity CreateEntityPreview(TTemplate template)
		{
			TData data = new TData();

			if (GetGameObjectDefinition(template.game_object_type) == null)
			{
				Logger.Log("No gameObject Definition found for " + template.game_object_type, LogLevel.ERROR);
				return null;
			}

			var gameObjectDefinition = GetGameObjectDefinition(template.game_object_type);

			GameEntity entity = new GameEntity();

			entity.Renderer = new SpriteRenderModule();
			entity.Renderer.SpriteName = _resourcePrefix+"." + template.game_object_type;
			entity.Renderer.Layer = "NGUI";

			if (data.flipped)
			{
				entity.Spatial.Flip();
			}
		    
			entity.AddModule(gameObjectDefinition);
			AddModules(entity, template, data, gameObjectDefinition);

			entity.CurrentState = GameEntityState.ACTIVE;

			return entity;
		}

		protected virtual void AddModules(GameEntity entity, TTemplate template, TData data, GameObjectDefinition gameObjectDefinition)
		{
			entity.AddModule(new SpatialStatePublisherModule(_messageBus));
			entity.AddModule(new Assets.Quatatia.Park.Factories.SoundModule(_soundManager));

			AddParticles(entity, gameObjectDefinition);
		}

		protected virtual void AddParticles(GameEntity entity, GameObjectDefinition gameObjectDefinition)
		{
			foreach (var component in gameObjectDefinition.Components)
			{
			}
		}

		public string GetCardImageName(int cardID)
		{
			TTemplate template = _templates.GetTemplateByCardID(cardID);
			if (template!=null)
			{
				if (GetGameObjectDefinition(template.game_object_type) != null)
				{
					GameObjectDefinition def = GetGameObjectDefinition(template.game_object_type);
					// The first component whose id is "base" or "statue" supplies the image: its
					// skin plus "_card". When no such component exists, or the template or
					// definition is missing, the method returns null.
					foreach(var component in def.Components)
					{
						if (component.id=="base" || component.id=="statue")
						{
							return component.skin + "_card";
						}
					}
				}
			}
			return null; 
		}

		public VOParkObjectTemplate GetTemplateByCardID(int cardId)
		{
			VOParkObjectTemplate retVal = null;
			// Any exception from the lookup is swallowed, and the method returns null in that
			// case.
			try
			{
				retVal = Templates.GetTemplateByCardID(cardId);
			}
			catch (Exception)
			{}
			return retVal;
		}

		public VOParkObjectTemplate GetTemplate(int templateId)
		{
			return Templates.GetTemplate(templateId);
		}

		public VOParkObjectTemplate GetTemplateByType(string gameObjectType)
		{
			return Templates.GetTemplateByType(gameObjectType);
		}

		public GameEntity CreateEntity(VOParkObject data){
			// Data of another park object type throws InvalidCastException at this cast.
			return this.CreateEntity((TData)data);
		}

		public GameObjectDefinition GetGameObjectDefinition(string id)
		{
			// An exact id match wins. Otherwise the wildcard search below runs, and it may return
			// null.
			return _gameObjectDefinitions.ContainsKey(id) ? _gameObjectDefinitions[id] : GetGenericDefinition(id);
		}

		private GameObjectDefinition GetGenericDefinition(string id)
		{
			// Leading segments are replaced one at a time by a placeholder. For "enc_lion_small"
			// the keys tried are "#dynParam#_lion_small", then "#dynParam#_small", then
			// "#dynParam#". The matching replaced prefixes are "enc", then "enc_lion", then
			// "enc_lion_small".
			string[] elements = id.Split('_');
			string replacedParam = string.Empty;
			for (int i = 0; i < elements.Length; i++)
			{
				for (int j = 0; j <= i; j++)
				{
					if (j < i) 
					{ 
						elements[j] = string.Empty;
					}
					else
					{
						if (i > 0) replacedParam += "_"; 
						replacedParam += elements[j];
						elements[j] = "#dynParam#";
					}
				}

				string id_new = string.Empty;

				for (int j = 0; j < elements.Length; j++)
				{
					id_new+=elements[j];
					// Segments blanked earlier add no underscore, which keeps the joined key free
					// of leading separators.
					if(j < elements.Length-1 && !string.IsNullOrEmpty(elements[j]))
					{
						id_new += "_";
					}
				}
				if (_gameObjectDefinitions.ContainsKey(id_new)) 
				{
					// The first key that matches wins. The stored definition is copied, and in
					// each component copy "#replacedParam#" in the skin is swapped for the
					// replaced prefix, for example "enc_lion" on the second try.
					GameObjectDefinition origGod = _gameObjectDefinitions[id_new];
					GameObjectDefinition gb = new GameObjectDefinition(origGod);
					List<GameObjectComponentRef> gcrs = new List<GameObjectComponentRef>();
					foreach(var gcr in gb.Components)
					{
						GameObjectComponentRef newGcr = new GameObjectComponentRef(gcr);
						newGcr.skin = gcr.skin.Replace("#replacedParam#", replacedParam);
						gcrs.Add(newGcr);
					}
					gb.Components = gcrs;
					return gb;
				}
			}
			return null;
		}
	}
}
