/// <summary>
/// A HUD button in the scrollable side column: ScrollButtonBehaviour sorts the enabled ones by
/// priority through their object names.
/// </summary>
public interface IScrollableButton
{
	bool IsEnabled { get; set; }

	int Priority { get; }

	void SetSortingName( string sorting );
}
