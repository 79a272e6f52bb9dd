/*
 * Thin wrapper that plays a sound by name through the sound manager it was given, holding no other
 * state.
 */
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Sound;
using UnityEngine;

namespace Assets.Quatatia.Park.Factories
{
	internal class SoundModule
	{
		private ISoundManager _soundManager;

		public SoundModule(ISoundManager soundManager)
		{
			_soundManager = soundManager;
		}

		public void PlaySound(string soundName)
		{
			_soundManager.PlaySound(soundName);
		}
	}
}
