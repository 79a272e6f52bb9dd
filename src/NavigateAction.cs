/// <summary>
/// What a Navigate message asks of the window it names.
/// </summary>
public enum NavigateAction
{
	Show,
	Close
}
