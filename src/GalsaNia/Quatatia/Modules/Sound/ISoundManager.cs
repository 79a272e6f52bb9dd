using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Sound
{
	/// <summary>
	/// Plays the game's sound effects by resource name on the scene's effect sources.
	/// </summary>
	public interface ISoundManager
	{
		#region Methods

		void SetAudioSource( AudioSource[] sources );

		void PlaySound( string soundName );

		#endregion
	}
}
