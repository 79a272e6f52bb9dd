/// <summary>
/// Handles "multispriteSpritesheet" resources: a texture cut into several sprites, all frames.
/// </summary>
public class MultispriteSpritesheetTypeHandler : SpriteArrayTypeHandler
{
	public MultispriteSpritesheetTypeHandler( SpriteArrayRepository spriteArrayRepository ) : base( spriteArrayRepository )
	{
	}
}
