/*
 * Serializable render settings for one sprite: its textures, its mesh kind (quad unless set), its
 * render box size and its UV offset.
 */
using GalsaNia.Core.Game.Entities.Modules;

[System.Serializable]
public class SpriteDefinition
{
    public UnityEngine.Texture2D[] Textures;

    public MeshType meshType = MeshType.QUAD;

    public float RenderBoxSizeX;
    public float RenderBoxSizeY; 
    public float RenderBoxSizeZ;

    public float uvOffsetX;
    public float uvOffsetY;
}
