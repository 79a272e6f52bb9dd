using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Rewards;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.User
{
	/// <summary>
	/// XP the server granted for an action (granted_xp); a plain 0 from the server reads as null
	/// through XpReceivedConverter. It carries the player's level after the grant and whether
	/// that was a level-up.
	/// </summary>
	[JsonConverter(typeof(XpReceivedConverter))]
	public class ReceivedXp : ILevel
	{
		public int XpGranted { get; set; }

		public bool LevelUp { get; set; }

		/// <summary>
		/// Rewards of the level-up (cards, boosters, money ...).
		/// </summary>
		[JsonProperty(ItemConverterType = typeof(RewardConverter))]
		public List<VOReward> Rewards { get; set; }

		public List<int> NewStoryTasks { get; set; }

		#region ILevel

		public int Level { get; set; }

		public int Xp { get; set; }

		public int CurrentLevelXp { get; set; }

		public int NextLevelXp { get; set; }

		#endregion
	}
}
