namespace GalsaNia.Core.Facades
{
	/// <summary>
	/// What a Navigate message asks of its window: open it or close it.
	/// </summary>
	public enum NavigateAction
	{
		Show,
		Close
	}
}
