using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects.Messages
{
	/// <summary>
	/// Asks for an effect (XP or money gain, smoke ...) at a park cell, at cells, on an entity or
	/// at a screen position.
	/// </summary>
	public class ShowEffectMessage : MessageBase
	{
		public ShowEffectMessage(object sender, EffectType effectType) : base(sender)
		{
			EffectType = effectType;
		}

		public EffectType EffectType { get; private set; }

		/// <summary>
		/// The amount shown (XP, money ...).
		/// </summary>
		public int Amount { get; set; }

		public string Text { get; set; }

		public Cell GameCell { get; set; }

		public IEnumerable<Cell> GameCells { get; set; }

		public GameEntity EffectTarget { get; set; }

		public Vector3 ScreenWorldPosition { get; set; }

		/// <summary>
		/// Seconds to wait before the effect starts.
		/// </summary>
		public float Delay { get; set; }
	}
}
