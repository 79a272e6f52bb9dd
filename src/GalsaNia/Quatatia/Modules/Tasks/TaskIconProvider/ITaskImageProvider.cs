namespace GalsaNia.Quatatia.Modules.Tasks.TaskIconProvider
{
	/// <summary>
	/// Names the image a task shows.
	/// </summary>
	public interface ITaskImageProvider
	{
		string ImageName { get; }
	}
}
