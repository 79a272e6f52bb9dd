/*
 * Builds park building entities from a building template and its saved data. The shared
 * construction path comes from the generic base factory, and this class adds building-specific
 * modules on top. Placement, influence and job modules are added only when the current instance is
 * editable. The influence module always gets one job weight that depends on the building type. A
 * ranged job provider is added only when the object definition lists influence cells.
 */
namespace GalsaNia.Quatatia.Park.Factories
{
	using GalsaNia.Core.Game.Entities;
	using GalsaNia.Core.Game.Entities.Modules;
	using GalsaNia.Core.Messages;
	using GalsaNia.Quatatia.Modules.Influence;
	using GalsaNia.Quatatia.Modules.Jobs;
using GalsaNia.Quatatia.Modules.Sound;
	using GalsaNia.Quatatia.Park.EntityModules;
	using GalsaNia.Quatatia.Park.Simulation;
using UnityEngine;
	using ValueObjects;

	public class BuildingFactory : GenericFactory<VOBuildingTemplate, VOBuilding>
	{
		IInfluenceMap _influenceMap;
		IJobProviderRegistry _registry;
		IInstanceManager _instanceManager;

		public BuildingFactory(IMessageBus messageBus, IJobProviderRegistry registry, IInfluenceMap influenceMap, ExecutionBatchManager executionBatchManager, ISoundManager soundManager, IInstanceManager instanceManager)
			: base(messageBus, "buildings", executionBatchManager, soundManager)
		{
			_influenceMap = influenceMap;
			_registry = registry;
			_instanceManager = instanceManager;
		}

		protected override void AddModules(GameEntity entity, VOBuildingTemplate template, VOBuilding data, GameObjectDefinition gameObjectDefinition)
		{
			base.AddModules(entity, template, data, gameObjectDefinition);

			entity.AddModule(new ConstructionModule(data, entity, _messageBus, _executionBatchManager));
			entity.AddModule(new PinModule(_messageBus, Vector2.zero, "standardpin"));
			entity.AddModule(new GameEntityWobbleModule(Modules.Effects.EntityEffectValues.BUILDING_WOBBLE_MAGNITUDE));
			// The same data provider instance is later handed to the ranged job provider, so both
			// modules read one data source for this building.
			var dataProvider = new BuildingDataProvider(entity, template, data, _executionBatchManager);
			entity.AddModule(dataProvider);

			// XOR is true when exactly one flag is set: the player's own instance while not
			// switching, or a foreign instance while a switch is in progress. In every other case
			// the entity gets no placement, influence or job modules.
			if (_instanceManager.Current.IsOwn ^ _instanceManager.Switching)
			{
				entity.AddModule(new GenericEntityPlacableModule(entity));
			
				var influenceData = new InfluenceData();

				// Each service type adds weight 1 to its matching job type. Any other type, such
				// as SHOP, still gets an InfluenceModule, but with empty influence data.
				if (template.building_type == BuildingType.FOOD)
				{
					influenceData[JobType.Food] = 1;
					
				}
				else if (template.building_type == BuildingType.SOUVENIR)
				{
					influenceData[JobType.Souvenirs] = 1;
				}
				else if (template.building_type == BuildingType.TOILET)
				{
					influenceData[JobType.Toilets] = 1;
				}
				else if (template.building_type == BuildingType.TRASH)
				{
					influenceData[JobType.Wastebins] = 1;
				}

				entity.AddModule(new InfluenceModule(_influenceMap, influenceData));

				// Job spots come only from definitions that declare influence cells, and the range
				// passed is the employee radius read from constants for this building type.
				if (gameObjectDefinition.influence != null)
				{
					string constKey = null;

					if (template.building_type == BuildingType.SHOP || template.building_type == BuildingType.TOILET)
					{
						constKey = "employee_radius_cashier";
					}
					else if (template.building_type == BuildingType.TRASH)
					{
						constKey = "employee_radius_dustman";
					}

					// For example, SHOP and TOILET read "employee_radius_cashier" and TRASH reads
					// "employee_radius_dustman". FOOD and SOUVENIR have no key, so their range
					// falls back to 1. The constant value is cast to int, which truncates any
					// fraction.
					int jobRange = (constKey == null) ? 1 : (int)Services.Const.Get(constKey);
					entity.AddModule(new RangedJobProviderModule(_instanceManager, _registry, gameObjectDefinition.influence, jobRange, dataProvider));	
				}
			}
		}
	}
}
