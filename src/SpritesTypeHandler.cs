/// <summary>
/// Handles "sprites" resources: every loaded sprite becomes a frame.
/// </summary>
public class SpritesTypeHandler : SpriteArrayTypeHandler
{
	public SpritesTypeHandler( SpriteArrayRepository spriteArrayRepository ) : base( spriteArrayRepository )
	{
	}
}
