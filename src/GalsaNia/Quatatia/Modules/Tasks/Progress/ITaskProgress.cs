namespace GalsaNia.Quatatia.Modules.Tasks.Progress
{
	/// <summary>
	/// The counter a counting task follows.
	/// </summary>
	public interface ITaskProgress
	{
		float GetCount();
	}
}
