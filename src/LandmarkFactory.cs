/*
 * Builds landmark entities: it adds a placeable module, a pin module in the player's own park, and
 * finally the LandmarkDataProvider. The order matters, because the provider's constructor looks up
 * the PinModule on the entity.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Games.ZooMobile;

public class LandmarkFactory : GenericFactory<VOLandmarkTemplate, VOLandmark>
{
	private readonly IMessageBus messageBus;

	public LandmarkFactory(IMessageBus messageBus, ExecutionBatchManager executionBatchManager, ISoundManager soundManager)
		: base(messageBus, "landmark", executionBatchManager, soundManager)
	{
		this.messageBus = messageBus;
	}

	protected override void AddModules(GameEntity entity, VOLandmarkTemplate template, VOLandmark data, GameObjectDefinition gameObjectDefinition)
	{
		base.AddModules(entity, template, data, gameObjectDefinition);
		entity.AddModule(new GenericEntityPlacableModule(entity));
		if (ZooMobileParkManager.InOwnPark)
		{
			// Created with the definition's pin offset, and only in the player's own park,
			// matching the provider's own check.
			entity.AddModule(new PinModule(messageBus, gameObjectDefinition.PinOffset, "npcStar"));
		}
		LandmarkDataProvider module = new LandmarkDataProvider(entity, template, data, gameObjectDefinition, _executionBatchManager);
		entity.AddModule(module);
	}
}
