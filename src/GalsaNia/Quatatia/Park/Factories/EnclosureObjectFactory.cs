/*
 * Builds objects that sit inside enclosures, and resolves the object template that fits a given
 * enclosure. Every object gets a data provider and a wobble effect. In an editable instance it
 * also gets a placement module. Drinking, toy and feeding objects additionally get a charge module
 * and a pin.
 */
namespace GalsaNia.Quatatia.Park.Factories
{
	using GalsaNia.Core.Game.Entities;
	using GalsaNia.Core.Game.Entities.Modules;
	using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Sound;
	using GalsaNia.Quatatia.Park.EntityModules;
	using GalsaNia.Quatatia.Park.Simulation;
using System;
using UnityEngine;
	using ValueObjects;

	public class EnclosureObjectFactory : GenericFactory<VOEnclosureObjectTemplate, VOEnclosureObject>
	{

		IInstanceManager _instanceManager;

		public EnclosureObjectFactory(IInstanceManager instanceManager, IMessageBus messageBus, ExecutionBatchManager executionBatchManager, ISoundManager soundManager)
			: base(messageBus, "enclosureObjects", executionBatchManager, soundManager)
		{
			_instanceManager = instanceManager;
		}

        /// <summary>
        /// Only these enclosure_object_type values receive charging and a pin.
        /// </summary>
        private static String[] interactiveTypes = new String[]{"drinking","toy","feeding"};

		protected override void AddModules(GameEntity entity, VOEnclosureObjectTemplate template, VOEnclosureObject data, GameObjectDefinition gameObjectDefinition)
		{
			base.AddModules(entity, template, data, gameObjectDefinition);
			entity.AddModule(new EnclosureObjectDataProvider(entity, template, data,_executionBatchManager));
			entity.AddModule(new GameEntityWobbleModule(Modules.Effects.EntityEffectValues.ENCLOSUREOBJECT_WOBBLE_MAGNITUDE));

			if (_instanceManager.Current.IsOwn ^ _instanceManager.Switching)
			{
				entity.AddModule(new EnclosureObjectPlacementModule(entity));

                if (Array.IndexOf(interactiveTypes, template.enclosure_object_type) > -1)
				{
					// The chargeable target is looked up among the modules already added above, so
					// this line has to stay after the data provider is added.
					entity.AddModule(new ChargeModule(entity, entity.GetModule<IChargeable>()));
					entity.AddModule(new PinModule(_messageBus, Vector2.zero, "variant1pin"));
				}
			}
		}

		public VOEnclosureObjectTemplate GetTemplateByEnclosure(EnclosureDataProvider enclosure, EnclosureObjectType objectType)
		{
			string enclosureType = string.Empty;
			// With two or more underscores the second segment is taken: "enc_lion_small" gives
			// "lion". Otherwise everything after the first underscore is used: "enc_lion" also
			// gives "lion". The lookup key then becomes, for example, "enclitem_lion_" followed by
			// the object type string.
			if (enclosure.GameObjectType.IndexOf('_') != enclosure.GameObjectType.LastIndexOf('_'))
			{
				enclosureType = enclosure.GameObjectType.Substring(enclosure.GameObjectType.IndexOf('_')+1);
				enclosureType = enclosureType.Substring(0, enclosureType.IndexOf('_'));
			}
			else
			{
				enclosureType = enclosure.GameObjectType.Substring(enclosure.GameObjectType.IndexOf('_') + 1);
			}

			return Templates.GetTemplateByType("enclitem_" + enclosureType+ "_"+ objectType.TypeString);
		}
	}
}
