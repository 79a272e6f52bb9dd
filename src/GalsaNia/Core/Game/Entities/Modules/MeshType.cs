namespace GalsaNia.Core.Game.Entities.Modules
{
	/// <summary>
	/// How a texture of SpriteDefinition is drawn: a flat quad, or a voxel block with a render box.
	/// </summary>
	public enum MeshType
	{
		QUAD,
		VOXEL
	}
}
