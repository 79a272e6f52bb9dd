using System.Linq;
using UnityEngine;

/// <summary>
/// Handles "sprite" resources: a single image, stored as a one-frame sheet.
/// </summary>
public class SpriteTypeHandler : SpriteArrayTypeHandler
{
	public SpriteTypeHandler( SpriteArrayRepository spriteArrayRepository ) : base( spriteArrayRepository )
	{
	}

	protected override Sprite[] SelectFrames( Sprite[] sprites )
	{
		return sprites.Take( 1 ).ToArray();
	}
}
