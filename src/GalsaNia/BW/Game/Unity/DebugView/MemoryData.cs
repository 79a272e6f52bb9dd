using System;
using UnityEngine;

namespace GalsaNia.BW.Game.Unity.DebugView
{
	/// <summary>
	/// Shows the memory the game uses on the debug overlay: managed heap now and its peak so far.
	/// </summary>
	public class MemoryData
	{
		#region Private Members

		private long _peak;

		#endregion


		#region Public Members

		public void Print()
		{
			long used = GC.GetTotalMemory( false );
			_peak = Math.Max( _peak, used );
			GUILayout.Label( string.Format( "Memory: {0:f1} MB (peak {1:f1} MB)", used / 1048576f, _peak / 1048576f ) );
		}

		#endregion
	}
}
