/// <summary>
/// How a window shares the screen: FullyModal blocks everything behind it, RessourcesUsable keeps
/// the HUD (balance, menu) usable, Regular is a plain window.
/// </summary>
public enum WindowMode
{
	Regular,
	FullyModal,
	RessourcesUsable
}
