namespace GalsaNia.Quatatia.Modules.Tasks
{
	/// <summary>
	/// A task of the catalog (Tasks."getTasks"): Action "type:param1:param2" names what to do,
	/// Target how often; Reward is "currency:amount" ("premium:50", "ingame:200").
	/// </summary>
	public class VOMiniTask
	{
		public int Id { get; set; }

		public string Action { get; set; }

		public float Target { get; set; }

		public string Reward { get; set; }
	}
}
