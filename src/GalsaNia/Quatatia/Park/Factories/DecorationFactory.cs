/*
 * Builds decoration entities on top of the generic factory. Every decoration gets a wobble effect
 * and a data provider. In an editable instance it also gets placement and an influence weight
 * derived from its popularity. Plants additionally get a pin, and in an editable instance they
 * also get a gardener job provider that shares the same data provider.
 */
namespace GalsaNia.Quatatia.Park.Factories
{
	using GalsaNia.Core.Game.Entities;
	using GalsaNia.Core.Game.Entities.Modules;
	using GalsaNia.Core.Messages;
	using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Influence;
using GalsaNia.Quatatia.Modules.Jobs;
	using GalsaNia.Quatatia.Modules.Sound;
	using GalsaNia.Quatatia.Park.EntityModules;
	using GalsaNia.Quatatia.Park.Simulation;
using System;
using UnityEngine;
	using ValueObjects;

	public class DecorationFactory : GenericFactory<VODecorationTemplate, VODecoration>
	{
		IJobProviderRegistry _registry;
        IInfluenceMap _influenceMap;
		IInstanceManager _instanceManager;

		public DecorationFactory(IInstanceManager instanceManager, IMessageBus messageBus, IJobProviderRegistry registry, IInfluenceMap influenceMap, ExecutionBatchManager executionBatchManager, ISoundManager soundManager)
			: base(messageBus, "deco", executionBatchManager, soundManager)
		{
            _registry = registry;
            _influenceMap = influenceMap;
			_instanceManager = instanceManager;
		}

		protected override void AddModules(GameEntity entity, VODecorationTemplate template, VODecoration data, GameObjectDefinition gameObjectDefinition)
		{
			// A null data only logs an error here, and execution continues into the base modules.
			if (data == null)
			{
				Logger.Log("[Deco] data cannot be null", LogLevel.ERROR);
			}

			base.AddModules(entity, template, data, gameObjectDefinition);
			entity.AddModule(new GameEntityWobbleModule(EntityEffectValues.DECORATION_WOBBLE_MAGNITUDE));
            
			var dataProvider = new DecorationDataProvider(entity, template, data,_executionBatchManager);
			entity.AddModule(dataProvider);

			// Same editability test as in the other park factories: true only when exactly one of
			// IsOwn and Switching holds.
			if (_instanceManager.Current.IsOwn ^ _instanceManager.Switching)
			{
				entity.AddModule(new GenericEntityPlacableModule(entity));

				var influenceData = new InfluenceData();
				// The weight grows with the logarithm of popularity: popularity 1 gives 0, 10
				// gives 1, and 100 gives 2.
				influenceData[JobType.Decorations] = (float) Math.Log10(template.popularity);
				entity.AddModule(new InfluenceModule(_influenceMap, influenceData));
			}

			// The pin is added to every plant. The gardener job provider, by contrast, is added
			// only when the instance is editable.
			if (template.decoration_type == "plant")
			{
				entity.AddModule(new PinModule(_messageBus, Vector2.zero, "standardpin"));

			    if (_instanceManager.Current.IsOwn ^ _instanceManager.Switching)
			    {
			        int gardenerRadius = (int)Services.Const.Get("employee_radius_gardener");
			        // Gardener job spots are the influence cells of the definition, and the reach
			        // is the "employee_radius_gardener" constant cast to int.
			        entity.AddModule(new RangedJobProviderModule(_instanceManager, _registry, gameObjectDefinition.influence, gardenerRadius, dataProvider));
                }
			}
		}
	}
}
