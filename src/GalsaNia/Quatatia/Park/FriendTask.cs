using System;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Effects;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// One job a visiting friend can do on a park entity: its name (the pin and server task name),
	/// the entity, the effect shown when it is done, and the sound to play.
	/// </summary>
	public class FriendTask
	{
		public FriendTask(string name, GameEntity entity, IMessageBus bus, EffectConfig effect, Action playSound)
		{
			Name = name;
			Entity = entity;
			Effect = effect;
			PlaySound = playSound;
		}

		#region Properties

		public string Name { get; private set; }

		public GameEntity Entity { get; private set; }

		public EffectConfig Effect { get; private set; }

		public Action PlaySound { get; private set; }

		#endregion
	}
}
