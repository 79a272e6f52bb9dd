// Stand-in for the studio's OrientationHelper: a desktop screen is landscape and never turns.
public static class OrientationHelper
{
	public static bool IsLandscape => true;

	public static bool IsPortrait => false;

	public static bool HasOrientationChanged()
	{
		return false;
	}
}
