/// <summary>
/// Handles "placeholderSpritesheet" resources: the stand-in sheet shown until the real one loads.
/// </summary>
public class PlaceholderSpritesheetTypeHandler : SpriteArrayTypeHandler
{
	public PlaceholderSpritesheetTypeHandler( SpriteArrayRepository spriteArrayRepository ) : base( spriteArrayRepository )
	{
	}
}
