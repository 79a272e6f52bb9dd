/*
 * Builds animal entities from a template and per-animal data by adding animal-specific modules on
 * top of those of the generic factory.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Park.EntityModules;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Park.Factories
{
    public class AnimalFactory : GenericFactory<VOAnimalsTemplate, VOAnimal>
    {
        public AnimalFactory(IMessageBus messageBus, ExecutionBatchManager exectionBatchManager, ISoundManager soundManager)
            : base(messageBus, "animals", exectionBatchManager, soundManager)
        {
        }

        /// <summary>
        /// The base modules are added first, then the animal ones.
        /// </summary>
        protected override void AddModules(GameEntity entity, VOAnimalsTemplate template, VOAnimal data, GameObjectDefinition gameObjectDefinition)
        {
            base.AddModules(entity, template, data, gameObjectDefinition);
            // An animal carries AnimalPlacementModule, which is the marker that enclosure
            // placement checks skip.
            entity.AddModule(new AnimalPlacementModule(entity));
            entity.AddModule(new AnimalDataProvider(entity, template, data, _executionBatchManager));
            // The pin offset comes from the game object definition, and the standard pin base is
            // used by default.
            entity.AddModule(new PinModule(_messageBus, gameObjectDefinition.PinOffset ));
            entity.AddModule(new GameEntityWobbleModule(EntityEffectValues.ANIMAL_WOBBLE_MAGNITUDE, 0.1f));
            // Any gender other than FEMALE selects the "male" renderer state.
            entity.Renderer.State = (data.Gender == AnimalGender.FEMALE ? "female" : "male");

            // BabyModule is added only when the template has a parent_id.
            if (template.parent_id != null)
            {
                entity.AddModule(new BabyModule(data, entity, _messageBus, _executionBatchManager));
            }
        }
    }
}
