/*
 * Holds three optional effect settings, each null until assigned.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects
{
	public class EffectConfig
	{
		public Vector2? Position { get; set; }

		public Color? EffectColor { get; set; }

		public EffectType? EffectType { get; set; }
	}
}
