using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Tutorial
{
	/// <summary>
	/// Where the player is in one tutorial (Tutorial."getTutorialProgress"): the current Step, its
	/// step actions (TutorialStepAction name to value) and the buttons it leaves enabled (none
	/// listed: all).
	/// </summary>
	public class TutorialProgress
	{
		public string Id { get; set; }

		public int Step { get; set; }

		public bool Finished { get; set; }

		public Dictionary<string, string> Actions { get; set; }

		public string[] Buttons { get; set; }
	}
}
