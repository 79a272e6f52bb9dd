using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Sound
{
	/// <summary>
	/// Plays loaded clips of the SoundRepository on the effect sources of the scene. Music and sound
	/// are switched on or off for the whole game; the choice is kept in the player prefs.
	/// </summary>
	public class SoundManager : ISoundManager
	{
		#region Constants

		private const string MusicKey = "ZooMo_Music";
		private const string SoundKey = "ZooMo_Sound";

		#endregion


		#region Private Members

		private readonly SoundRepository _repository;
		private AudioSource[] _sources = new AudioSource[0];

		#endregion


		public SoundManager( SoundRepository repository )
		{
			_repository = repository;
		}


		#region Public Members

		public static bool MusicOn { get; private set; }

		public static bool SoundOn { get; private set; }

		/// <summary>
		/// Switches music on or off; without an argument the stored choice (on by default) applies.
		/// </summary>
		public static void SetMusic( bool? on = null )
		{
			MusicOn = on ?? PlayerPrefs.GetInt( MusicKey, 1 ) == 1;
			PlayerPrefs.SetInt( MusicKey, MusicOn ? 1 : 0 );
		}

		/// <summary>
		/// Switches sound effects on or off; without an argument the stored choice (on by default)
		/// applies.
		/// </summary>
		public static void SetSound( bool? on = null )
		{
			SoundOn = on ?? PlayerPrefs.GetInt( SoundKey, 1 ) == 1;
			PlayerPrefs.SetInt( SoundKey, SoundOn ? 1 : 0 );
		}

		public void SetAudioSource( AudioSource[] sources )
		{
			_sources = sources ?? new AudioSource[0];
		}

		/// <summary>
		/// A clip not loaded yet, or sound switched off, plays nothing. A free source is preferred.
		/// </summary>
		public void PlaySound( string soundName )
		{
			if ( !SoundOn || _sources.Length == 0 || !_repository.Contains( soundName ) )
			{
				return;
			}
			AudioSource source = _sources[0];
			foreach ( AudioSource each in _sources )
			{
				if ( !each.isPlaying )
				{
					source = each;
					break;
				}
			}
			source.PlayOneShot( _repository.GetEntry( soundName ) );
		}

		#endregion
	}
}
