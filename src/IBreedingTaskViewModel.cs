/// <summary>
/// One page of the breeding task window (choose, current, successful, failed): Setup fills it from
/// the current task, Show turns it on or off.
/// </summary>
public interface IBreedingTaskViewModel
{
	void Setup(VOBreedingTask task);

	void Show(bool show);
}
