/// <summary>
/// Handles "spritesheet" resources: the sheet's sprites become the frames.
/// </summary>
public class SpritesheetTypeHandler : SpriteArrayTypeHandler
{
	public SpritesheetTypeHandler( SpriteArrayRepository spriteArrayRepository ) : base( spriteArrayRepository )
	{
	}
}
